/*
 * Builds the fee-collection statistics report pages and their data for a property-charge web
 * application. Each page action fills ViewData with drop-down lists or option markup and renders a
 * view. Its companion endpoints return either JSON stores built from business-layer tables or
 * fragments of HTML table rows, which a page assembles itself. The fee-collection list sums
 * per-room figures through Balance and formats each summed row with G_Data. Project_Report and
 * Operator_Fee_Report first call OutExcel, which sends posted table markup back as a spreadsheet
 * download when the form carries it.
 */
using System.Web.Mvc;
using System;
using System.Data;
using System.Web;
using System.IO;
using LANRANIA.App_Code;
using System.Collections;

namespace LANRANIA.Controllers
{
    /// <summary>
    /// MVC controller whose string-returning actions answer page requests directly, either as JSON
    /// text or as HTML row fragments, rather than through a view.
    /// </summary>
    public class StatisticsReportController : Controller
    {
        /// <summary>
        /// One log4net logger for the whole controller, named after its type; every catch block
        /// logs through it with the method name and the exception.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(StatisticsReportController));

        #region 费用收缴统计报表
        /// <summary>
        /// 费用收缴统计报表页面初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult Fee_Report()
        {
            try
            {
                // The company list gets no extra filter, so the drop-down offers every row
                // ParamRelevanceCompanysDDList returns for that table.
                ViewData["COMP_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_COMPANYS", "COMP_CODE", "COMP_NAME", ""), "Value", "Text");
                // The area list is limited to areas assigned to the logged-in operator. Single
                // quotes in the session user id are doubled before the id is placed inside the
                // quoted filter text. A missing UserID session value throws here, and the catch
                // sends the user to the error page.
                ViewData["AREA_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID='" + Session["UserID"].ToString().Replace("'", "''") + "')"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Fee_Report"), ex);
                // Any failure while building the lists redirects to the shared error page instead
                // of rendering a half-filled view.
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }
        /// <summary>
        /// Returns the fee-collection summary as a JSON store scoped to the session operator, an
        /// area, a building and a fee time range.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltFeeReportInfo(FormCollection collection)
        {
            try
            {
                // These four form values are passed on as posted, without URL-decoding, unlike the
                // other query actions in this controller. A missing field makes GetValue return
                // null, and the catch below handles the exception.
                string AREA_CODE = collection.GetValue("AREA_CODE").AttemptedValue.ToString();
                string BUIL_CODE = collection.GetValue("BUIL_CODE").AttemptedValue.ToString();
                string OPER_ID = Session["UserID"].ToString();
                string FEE_STARTTIME = collection.GetValue("FEE_STARTTIME").AttemptedValue.ToString();
                string FEE_ENDTIME = collection.GetValue("FEE_ENDTIME").AttemptedValue.ToString();

                return Common.Josn.TableToJosnStore(Bll.CommonBll.IStatisticsReport.SeltFeeReportInfo(OPER_ID, AREA_CODE, BUIL_CODE, FEE_STARTTIME, FEE_ENDTIME));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltFeeReportInfo"), ex);
                // The fallback is an empty store in the same shape TableToJosnStore produces, so
                // the grid shows no rows instead of an error.
                return "{totalProperty:0,root:[]}";
            }
        }
        #endregion

        #region 操作员统计报表
        /// <summary>
        /// 操作员统计报表查询
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string seltOperatorFeeReport(FormCollection collection)
        {
            try
            {
                string OPER_ID = Session["UserID"].ToString();
                // The time bounds are URL-decoded before use. The operator id comes from the
                // session, never from the form.
                string FEE_STARTTIME = HttpUtility.UrlDecode(collection.GetValue("FEE_STARTTIME").AttemptedValue.ToString());
                string FEE_ENDTIME = HttpUtility.UrlDecode(collection.GetValue("FEE_ENDTIME").AttemptedValue.ToString());

                return Common.Josn.TableToJosnStore(Bll.CommonBll.IStatisticsReport.seltOperatorFeeReport(OPER_ID, FEE_STARTTIME, FEE_ENDTIME));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "seltOperatorFeeReport"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        #endregion

        #region 费用收缴统计列表

        /// <summary>
        /// Returns HTML table rows, one per company, area, building, unit or room depending on
        /// TYPE, each holding that entity's name cell followed by the summed figures from Balance.
        /// Each row is opened here and closed by the trailing tr tag that G_Data writes. There is
        /// no try/catch, so a failure in Balance (for example an E_TIME without a dash) reaches the
        /// caller as an exception.
        /// </summary>
        public string Fee_Report_List(string TYPE, string S_TIME, string E_TIME)
        {

            DataTable dt = null;


            string Balance_List = "";

            // TYPE selects both the entity list to walk and, through Balance, the scope passed to
            // ROOMS for each entity. Any TYPE other than "0" to "4" falls through to the empty
            // string at the end.
            switch (TYPE)
            {
                // For "4" every room is its own row, labelled with OWNE_NAME and keyed by
                // ROOM_CODE; ROOMS is called with an empty code to get the full list.
                case "4":
                    dt = Bll.CommonBll.IStatisticsReport.ROOMS(TYPE, "");
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Balance_List += "<tr><td>" + HttpUtility.HtmlEncode(dr1["OWNE_NAME"].ToString()) + "</td>";

                        // Balance runs several business-layer queries per room and per charge
                        // account, so the cost of this loop grows with the rooms under each
                        // entity.
                        DataTable Balance_D = Balance(TYPE, dr1["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                        Balance_List += G_Data(Balance_D);
                    }
                    return Balance_List.ToString();
                case "0":
                    dt = Bll.CommonBll.IStatisticsReport.ROOM_COMPANYS();
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Balance_List += "<tr><td>" + HttpUtility.HtmlEncode(dr1["COMP_NAME"].ToString()) + "</td>";

                        DataTable Balance_D = Balance(TYPE, dr1["COMP_CODE"].ToString(), S_TIME, E_TIME);
                        Balance_List += G_Data(Balance_D);
                    }
                    return Balance_List.ToString();
                case "1":
                    dt = Bll.CommonBll.IStatisticsReport.ROOM_AREAS();
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Balance_List += "<tr><td>" + HttpUtility.HtmlEncode(dr1["AREA_NAME"].ToString()) + "</td>";

                        DataTable Balance_D = Balance(TYPE, dr1["AREA_CODE"].ToString(), S_TIME, E_TIME);
                        Balance_List += G_Data(Balance_D);
                    }
                    return Balance_List.ToString();
                case "2":
                    dt = Bll.CommonBll.IStatisticsReport.ROOM_BUILDINGS();
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Balance_List += "<tr><td>" + HttpUtility.HtmlEncode(dr1["BUIL_NAME"].ToString()) + "</td>";

                        DataTable Balance_D = Balance(TYPE, dr1["BUIL_CODE"].ToString(), S_TIME, E_TIME);
                        Balance_List += G_Data(Balance_D);
                    }
                    return Balance_List.ToString();
                case "3":
                    dt = Bll.CommonBll.IStatisticsReport.ROOM_UNITS();
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Balance_List += "<tr><td>" + HttpUtility.HtmlEncode(dr1["UNIT_NAME"].ToString()) + "</td>";

                        DataTable Balance_D = Balance(TYPE, dr1["UNIT_CODE"].ToString(), S_TIME, E_TIME);
                        Balance_List += G_Data(Balance_D);
                    }
                    return Balance_List.ToString();
            }

            // Reached only when TYPE matches no case.
            return "";
        }
        /// <summary>
        /// 费用统计 - 计算
        /// </summary>
        /// <param name="TYPE"></param>
        /// <param name="CODE"></param>
        /// <param name="S_TIME"></param>
        /// <param name="E_TIME"></param>
        /// <returns></returns>
        DataTable Balance(string TYPE, string CODE, string S_TIME, string E_TIME)
        {
            // Builds a single-row table that sums every room in scope. QC and QM collect account
            // balances, the S_, D_, Q_ and W_ groups collect Sum_Data results, and the rest are
            // derived after the loop. Columns are added without a type, so each holds strings, and
            // every arithmetic step converts to double and back.
            DataTable Balance_dt = new DataTable();
            Balance_dt.Columns.Add("QC");
            Balance_dt.Columns.Add("QM");

            Balance_dt.Columns.Add("S_SUM_NUM");
            Balance_dt.Columns.Add("S_NUM");
            Balance_dt.Columns.Add("S_SUM_FEE");
            Balance_dt.Columns.Add("S_FEE");
            Balance_dt.Columns.Add("S_W_FEE");

            Balance_dt.Columns.Add("D_SUM_NUM");
            Balance_dt.Columns.Add("D_NUM");
            Balance_dt.Columns.Add("D_SUM_FEE");
            Balance_dt.Columns.Add("D_FEE");
            Balance_dt.Columns.Add("D_W_FEE");

            Balance_dt.Columns.Add("Q_SUM_NUM");
            Balance_dt.Columns.Add("Q_NUM");
            Balance_dt.Columns.Add("Q_SUM_FEE");
            Balance_dt.Columns.Add("Q_FEE");
            Balance_dt.Columns.Add("Q_W_FEE");

            Balance_dt.Columns.Add("W_SUM_FEE");
            Balance_dt.Columns.Add("W_FEE");
            Balance_dt.Columns.Add("W_W_FEE");

            Balance_dt.Columns.Add("SUM_FEE");
            Balance_dt.Columns.Add("FEE");
            Balance_dt.Columns.Add("WJ_FEE");

            Balance_dt.Columns.Add("BL");

            Balance_dt.Rows.Add();
            for (int i = 0; i < Balance_dt.Columns.Count; i++)
            {
                Balance_dt.Rows[0][i] = "0";
            }
            DataTable dt = null;

            // Works out the month after E_TIME, which must look like year-month. A month part of
            // "12" rolls over: year Y becomes Y+1 and the month becomes "1". Any other month is
            // incremented without zero padding, so a month part of "05" becomes "6". An E_TIME
            // with no dash throws an IndexOutOfRangeException at nextMonth[1].
            char[] separator = { Convert.ToChar("-") };
            string[] nextMonth = E_TIME.Split(separator);
            if (nextMonth[1] == "12")
            {
                nextMonth[0] = (Convert.ToInt32(nextMonth[0].ToString()) + 1).ToString();
                nextMonth[1] = "1";
            }
            else
            {
                nextMonth[1] = (Convert.ToInt32(nextMonth[1].ToString()) + 1).ToString();
            }

            // ROOMS(TYPE, CODE) returns the rooms belonging to the chosen entity; all later sums
            // run over these rooms.
            DataTable dt_Room = Bll.CommonBll.IStatisticsReport.ROOMS(TYPE.ToString(), CODE.ToString());

            foreach (DataRow dr in dt_Room.Rows)
            {

                // Every charge account of the room adds to both balance totals.
                DataTable dt_AC = Bll.CommonBll.IStatisticsReport.CHARGE_ACCOUNTS(dr["ROOM_CODE"].ToString());
                foreach (DataRow dr_AC in dt_AC.Rows)
                {
                    // QC adds up each account's Beginning_Balance taken at S_TIME.
                    Balance_dt.Rows[0]["QC"] = (Convert.ToDouble(Balance_dt.Rows[0]["QC"].ToString()) + Convert.ToDouble(Bll.CommonBll.IStatisticsReport.Beginning_Balance(dr_AC["ACCO_CODE"].ToString(), S_TIME.ToString()).ToString())).ToString();
                    // QM adds the same balance taken at the month after E_TIME, using the unpadded
                    // year-month string built above. For example, an account with 200 at S_TIME
                    // and 50 at the following month adds 200 to QC and 50 to QM.
                    Balance_dt.Rows[0]["QM"] = (Convert.ToDouble(Balance_dt.Rows[0]["QM"].ToString()) + Convert.ToDouble(Bll.CommonBll.IStatisticsReport.Beginning_Balance(dr_AC["ACCO_CODE"].ToString(), nextMonth[0].ToString() + "-" + nextMonth[1].ToString()).ToString())).ToString();
                }

                // Each Sum_Data call reads only Rows[0], so it must return at least one row. The
                // first argument picks which group of columns the result feeds (0 to S_, 1 to D_,
                // 2 to Q_, 4 to W_). A second argument of "0" feeds the *_SUM_* columns and "1"
                // feeds the plain ones.
                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("0", "0", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                // An empty SUM_NUM or SUM_FEE, which is what a database NULL gives through
                // ToString, is counted as 0 so rooms with no charges add nothing. For example,
                // running total 3 plus SUM_NUM 2 stores "5".
                Balance_dt.Rows[0]["S_SUM_NUM"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_SUM_NUM"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_NUM"].ToString() == "" || dt.Rows[0]["SUM_NUM"].ToString() == null ? "0" : dt.Rows[0]["SUM_NUM"].ToString()).ToString())).ToString();
                Balance_dt.Rows[0]["S_SUM_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_SUM_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("0", "1", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["S_NUM"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_NUM"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_NUM"].ToString() == "" || dt.Rows[0]["SUM_NUM"].ToString() == null ? "0" : dt.Rows[0]["SUM_NUM"].ToString()).ToString())).ToString();
                Balance_dt.Rows[0]["S_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("1", "0", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["D_SUM_NUM"] = (Convert.ToDouble(Balance_dt.Rows[0]["D_SUM_NUM"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_NUM"].ToString() == "" || dt.Rows[0]["SUM_NUM"].ToString() == null ? "0" : dt.Rows[0]["SUM_NUM"].ToString()).ToString())).ToString();
                Balance_dt.Rows[0]["D_SUM_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["D_SUM_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("1", "1", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["D_NUM"] = (Convert.ToDouble(Balance_dt.Rows[0]["D_NUM"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_NUM"].ToString() == "" || dt.Rows[0]["SUM_NUM"].ToString() == null ? "0" : dt.Rows[0]["SUM_NUM"].ToString()).ToString())).ToString();
                Balance_dt.Rows[0]["D_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["D_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("2", "0", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["Q_SUM_NUM"] = (Convert.ToDouble(Balance_dt.Rows[0]["Q_SUM_NUM"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_NUM"].ToString() == "" || dt.Rows[0]["SUM_NUM"].ToString() == null ? "0" : dt.Rows[0]["SUM_NUM"].ToString()).ToString())).ToString();
                Balance_dt.Rows[0]["Q_SUM_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["Q_SUM_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("2", "1", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["Q_NUM"] = (Convert.ToDouble(Balance_dt.Rows[0]["Q_NUM"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_NUM"].ToString() == "" || dt.Rows[0]["SUM_NUM"].ToString() == null ? "0" : dt.Rows[0]["SUM_NUM"].ToString()).ToString())).ToString();
                Balance_dt.Rows[0]["Q_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["Q_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                // The W group reads only SUM_FEE, so it has no NUM columns.
                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("4", "0", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["W_SUM_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["W_SUM_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

                dt = Bll.CommonBll.IStatisticsReport.Sum_Data("4", "1", dr["ROOM_CODE"].ToString(), S_TIME, E_TIME);
                Balance_dt.Rows[0]["W_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["W_FEE"].ToString()) + Convert.ToDouble((dt.Rows[0]["SUM_FEE"].ToString() == "" || dt.Rows[0]["SUM_FEE"].ToString() == null ? "0" : dt.Rows[0]["SUM_FEE"].ToString()).ToString())).ToString();

            }
            // Each *_W_FEE is that group's *_SUM_FEE minus its plain *_FEE, taken from the
            // finished totals after all rooms are summed. For example, S_SUM_FEE 1000 and S_FEE
            // 750 give S_W_FEE 250.
            Balance_dt.Rows[0]["S_W_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_SUM_FEE"].ToString()) - Convert.ToDouble(Balance_dt.Rows[0]["S_FEE"].ToString())).ToString();
            Balance_dt.Rows[0]["D_W_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["D_SUM_FEE"].ToString()) - Convert.ToDouble(Balance_dt.Rows[0]["D_FEE"].ToString())).ToString();
            Balance_dt.Rows[0]["Q_W_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["Q_SUM_FEE"].ToString()) - Convert.ToDouble(Balance_dt.Rows[0]["Q_FEE"].ToString())).ToString();
            Balance_dt.Rows[0]["W_W_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["W_SUM_FEE"].ToString()) - Convert.ToDouble(Balance_dt.Rows[0]["W_FEE"].ToString())).ToString();

            // SUM_FEE, FEE and WJ_FEE add the four groups' matching columns. Because each *_W_FEE
            // is a difference, WJ_FEE always equals SUM_FEE minus FEE.
            Balance_dt.Rows[0]["SUM_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_SUM_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["D_SUM_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["Q_SUM_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["W_SUM_FEE"].ToString())).ToString();
            Balance_dt.Rows[0]["FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["D_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["Q_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["W_FEE"].ToString())).ToString();
            Balance_dt.Rows[0]["WJ_FEE"] = (Convert.ToDouble(Balance_dt.Rows[0]["S_W_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["D_W_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["Q_W_FEE"].ToString()) + Convert.ToDouble(Balance_dt.Rows[0]["W_W_FEE"].ToString())).ToString();
            // The ratio is only computed when SUM_FEE is positive, so there is never a division by
            // zero.
            if (Convert.ToDouble(Balance_dt.Rows[0]["SUM_FEE"].ToString()) > 0)
            {
                // BL is FEE divided by SUM_FEE, rounded to four decimals, times 100, with a
                // percent sign. For example, 750 and 1000 give 0.75, which is stored as "75%".
                Balance_dt.Rows[0]["BL"] = ((Math.Round(Convert.ToDouble(Balance_dt.Rows[0]["FEE"].ToString()) / Convert.ToDouble(Balance_dt.Rows[0]["SUM_FEE"].ToString()), 4) * 100).ToString() + "%").ToString();
            }
            else
            {
                // With no positive total the ratio cell is left empty; G_Data still writes a
                // non-breaking space so the cell renders.
                Balance_dt.Rows[0]["BL"] = ("").ToString();
            }

            return Balance_dt;
        }
        /// <summary>
        /// 得到每一行的数据
        /// </summary>
        /// <param name="Balance_D"></param>
        /// <returns></returns>
        string G_Data(DataTable Balance_D)
        {
            // Writes 24 cells in a fixed order: QC and QM, five S_ cells, five D_ cells, five Q_
            // cells, three W_ cells, then SUM_FEE, FEE, WJ_FEE and BL, and finally closes the row.
            // Any change to the order or count must match the page's header columns. The values
            // are the numeric strings Balance built, written without encoding.
            string Balance_List_C = "<td>" + Balance_D.Rows[0]["QC"].ToString() + "</td><td>" + Balance_D.Rows[0]["QM"].ToString() + "</td>\r\n                                        " +
                        "<td>" + Balance_D.Rows[0]["S_SUM_NUM"].ToString() + "</td><td>" + Balance_D.Rows[0]["S_NUM"].ToString() + "</td><td>" + Balance_D.Rows[0]["S_SUM_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["S_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["S_W_FEE"].ToString() + "</td>\r\n                                        " +
                        "<td>" + Balance_D.Rows[0]["D_SUM_NUM"].ToString() + "</td><td>" + Balance_D.Rows[0]["D_NUM"].ToString() + "</td><td>" + Balance_D.Rows[0]["D_SUM_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["D_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["D_W_FEE"].ToString() + "</td>\r\n                                        " +
                        "<td>" + Balance_D.Rows[0]["Q_SUM_NUM"].ToString() + "</td><td>" + Balance_D.Rows[0]["Q_NUM"].ToString() + "</td><td>" + Balance_D.Rows[0]["Q_SUM_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["Q_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["Q_W_FEE"].ToString() + "</td>\r\n                                        " +
                        "<td>" + Balance_D.Rows[0]["W_SUM_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["W_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["W_W_FEE"].ToString() + "</td>\r\n                                        " +
                        "<td>" + Balance_D.Rows[0]["SUM_FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["FEE"].ToString() + "</td><td>" + Balance_D.Rows[0]["WJ_FEE"].ToString() + "</td><td>&nbsp;" + Balance_D.Rows[0]["BL"].ToString() + "</td></tr>";

            return Balance_List_C.ToString();
        }
        #endregion
        #region 项目收款统计表
        public ActionResult Project_Report()
        {
            // OutExcel runs first. When the post carries FileName and TextData, it sends the
            // download and Response.End ends the request before the view. Otherwise the missing
            // form field throws inside OutExcel, its empty catch swallows the exception, and the
            // page builds normally.
            OutExcel();
            ViewData["YearList"] = "";
            ViewData["MonthList"] = "";
            ViewData["Type_Data"] = "";


            // The initial scope list is buildings, the same list Type_Data returns for "2" and for
            // unknown types.
            DataTable dt_BUILD = Bll.CommonBll.IStatisticsReport.ROOM_BUILDINGS();
            foreach (DataRow dr in dt_BUILD.Rows)
            {
                ViewData["Type_Data"] = ViewData["Type_Data"] + "<option value=\"" + dr["BUIL_CODE"].ToString() + "\">" + HttpUtility.HtmlEncode(dr["BUIL_NAME"].ToString()) + "</option>";
            }

            // Five year options run from the current year down to four years earlier, with the
            // current year selected.
            for (int i = 0; i < 5; i++)
            {
                ViewData["YearList"] = ViewData["YearList"] + "<option value=\"" + (Convert.ToInt32(DateTime.Now.Year.ToString()) - i).ToString() + "\" " + (i == 0 ? "selected=\"selected\"" : "").ToString() + ">" + (Convert.ToInt32(DateTime.Now.Year.ToString()) - i).ToString() + "</option>";
            }
            // Month values and labels are zero-padded ("01" to "12"). The selected check compares
            // the unpadded i with DateTime.Now.Month, so month 3 matches i = 3.
            for (int i = 1; i <= 12; i++)
            {
                ViewData["MonthList"] = ViewData["MonthList"] + "<option value=\"" + i.ToString("00") + "\" " + (i.ToString() == DateTime.Now.Month.ToString() ? "selected=\"selected\"" : "").ToString() + ">" + i.ToString("00") + "</option>";
            }

            return View();
        }
        /// <summary>
        /// 项目收款统计 类型 数据查询
        /// </summary>
        /// <param name="TYPE"></param>
        /// <returns></returns>
        public string Type_Data(string TYPE)
        {
            string TYPE_DATA = "";

            DataTable dt_BUILD = null;

            // Returns option markup for the chosen scope: "0" gives companies, "1" areas, and "2"
            // or any other value buildings. Names are HTML-encoded; codes are written as they
            // stand.
            switch (TYPE.ToString())
            {
                case "0":
                    dt_BUILD = Bll.CommonBll.IStatisticsReport.ROOM_COMPANYS();
                    foreach (DataRow dr in dt_BUILD.Rows)
                    {
                        TYPE_DATA = TYPE_DATA + "<option value=\"" + dr["COMP_CODE"].ToString() + "\">" + HttpUtility.HtmlEncode(dr["COMP_NAME"].ToString()) + "</option>";
                    }
                    break;
                case "1":
                    dt_BUILD = Bll.CommonBll.IStatisticsReport.ROOM_AREAS();
                    foreach (DataRow dr in dt_BUILD.Rows)
                    {
                        TYPE_DATA = TYPE_DATA + "<option value=\"" + dr["AREA_CODE"].ToString() + "\">" + HttpUtility.HtmlEncode(dr["AREA_NAME"].ToString()) + "</option>";
                    }
                    break;
                case "2":
                    dt_BUILD = Bll.CommonBll.IStatisticsReport.ROOM_BUILDINGS();
                    foreach (DataRow dr in dt_BUILD.Rows)
                    {
                        TYPE_DATA = TYPE_DATA + "<option value=\"" + dr["BUIL_CODE"].ToString() + "\">" + HttpUtility.HtmlEncode(dr["BUIL_NAME"].ToString()) + "</option>";
                    }
                    break;
                // Any unknown type falls back to the building list, matching what Project_Report
                // shows first.
                default:
                    dt_BUILD = Bll.CommonBll.IStatisticsReport.ROOM_BUILDINGS();
                    foreach (DataRow dr in dt_BUILD.Rows)
                    {
                        TYPE_DATA = TYPE_DATA + "<option value=\"" + dr["BUIL_CODE"].ToString() + "\">" + HttpUtility.HtmlEncode(dr["BUIL_NAME"].ToString()) + "</option>";
                    }
                    break;
            }

            return TYPE_DATA;
        }

        /// <summary>
        /// Returns one HTML row per charge item in the chosen scope and period, 13 cells each:
        /// name, opening and following-month balances, charged, collected and outstanding amounts,
        /// charged and collected counts with their difference, total and paid rooms with their
        /// difference, and the collection ratio.
        /// </summary>
        public string Project_Report_List(string Type_D, string Type_List, string S_TIME, string E_TIME)
        {
            string Project_Report_List = "";
            // Builds the same unpadded following-month year-month as Balance, with the same
            // rollover from month 12 to month 1 of the next year.
            char[] separator = { Convert.ToChar("-") };
            string[] nextMonth = E_TIME.Split(separator);
            if (nextMonth[1] == "12")
            {
                nextMonth[0] = (Convert.ToInt32(nextMonth[0].ToString()) + 1).ToString();
                nextMonth[1] = "1";
            }
            else
            {
                nextMonth[1] = (Convert.ToInt32(nextMonth[1].ToString()) + 1).ToString();
            }
            // CHARGE_ITEM returns per-item totals for the scope (Type_D with the selected
            // Type_List code) and the S_TIME to E_TIME range; this loop only formats them.
            DataTable CHARGE_ITEM = Bll.CommonBll.IStatisticsReport.CHARGE_ITEM(Type_D, Type_List, S_TIME, E_TIME);
            foreach (DataRow dr in CHARGE_ITEM.Rows)
            {
                Project_Report_List = Project_Report_List + "<tr><td>" + dr["CHIT_NAME"].ToString() + "</td>";
                // This Beginning_Balance overload takes the scope and the item code and is called
                // at S_TIME and at the following month, giving the start and end balances for the
                // period.
                Project_Report_List = Project_Report_List + "<td>" + Bll.CommonBll.IStatisticsReport.Beginning_Balance(Type_D, Type_List, dr["CHIT_CODE"].ToString(), S_TIME.ToString()).ToString() + "</td><td>" + Bll.CommonBll.IStatisticsReport.Beginning_Balance(Type_D, Type_List, dr["CHIT_CODE"].ToString(), nextMonth[0].ToString() + "-" + nextMonth[1].ToString()).ToString() + "</td>";

                // The raw cells show the values as returned, which may be blank, while the
                // difference treats a blank as 0. For example, CHFE_TOTAL 1000 and an empty
                // CHFE_FACT_TOTAL print 1000, a blank cell, and 1000.
                Project_Report_List = Project_Report_List + "<td>" + dr["CHFE_TOTAL"].ToString() + "</td><td>" + dr["CHFE_FACT_TOTAL"].ToString() + "</td><td>" + (Convert.ToDouble((dr["CHFE_TOTAL"].ToString() != "" ? dr["CHFE_TOTAL"].ToString() : "0").ToString()) - Convert.ToDouble((dr["CHFE_FACT_TOTAL"].ToString() != "" ? dr["CHFE_FACT_TOTAL"].ToString() : "0").ToString())).ToString() + "</td>";

                // Same pattern for counts: CHFE_NUM minus YJ_CHFE_NUM, with blanks counted as 0.
                Project_Report_List = Project_Report_List + "<td>" + dr["CHFE_NUM"].ToString() + "</td><td>" + dr["YJ_CHFE_NUM"].ToString() + "</td><td>" + (Convert.ToDouble((dr["CHFE_NUM"].ToString() != "" ? dr["CHFE_NUM"].ToString() : "0").ToString()) - Convert.ToDouble((dr["YJ_CHFE_NUM"].ToString() != "" ? dr["YJ_CHFE_NUM"].ToString() : "0").ToString())).ToString() + "</td>";

                // Room counts are parsed with Convert.ToInt32, so a non-integer value throws. The
                // ratio is CHFE_FACT_TOTAL over CHFE_TOTAL, rounded to four decimals and times
                // 100, shown only when CHFE_TOTAL is non-empty and non-zero; for example, 800 over
                // 1000 shows "80%".
                Project_Report_List = Project_Report_List + "<td>" + dr["Z_ROOM"].ToString() + "</td><td>" + dr["YJ_ROOM"].ToString() + "</td><td>" + (Convert.ToInt32((dr["Z_ROOM"].ToString() != "" ? dr["Z_ROOM"].ToString() : "0").ToString()) - Convert.ToInt32((dr["YJ_ROOM"].ToString() != "" ? dr["YJ_ROOM"].ToString() : "0").ToString())).ToString() + "</td><td>" + ((dr["CHFE_TOTAL"].ToString() != "" && Convert.ToDouble(dr["CHFE_TOTAL"].ToString()) != 0 ? (Math.Round(Convert.ToDouble((dr["CHFE_FACT_TOTAL"].ToString() != "" ? dr["CHFE_FACT_TOTAL"].ToString() : "0").ToString()) / Convert.ToDouble(dr["CHFE_TOTAL"].ToString()), 4) * 100).ToString() + "%" : "").ToString()) + "</td></tr>";

            }
            return Project_Report_List;
        }
        #endregion
        #region 操作员收款统计表
        public ActionResult Operator_Fee_Report()
        {
            // Same export-first behaviour as Project_Report: a posted export ends the request, and
            // otherwise the swallowed exception lets the page render.
            OutExcel();
            ViewData["YearList"] = "";
            ViewData["MonthList"] = "";

            for (int i = 0; i < 5; i++)
            {
                ViewData["YearList"] = ViewData["YearList"] + "<option value=\"" + (Convert.ToInt32(DateTime.Now.Year.ToString()) - i).ToString() + "\" " + (i == 0 ? "selected=\"selected\"" : "").ToString() + ">" + (Convert.ToInt32(DateTime.Now.Year.ToString()) - i).ToString() + "</option>";
            }
            for (int i = 1; i <= 12; i++)
            {
                ViewData["MonthList"] = ViewData["MonthList"] + "<option value=\"" + i.ToString("00") + "\" " + (i.ToString() == DateTime.Now.Month.ToString() ? "selected=\"selected\"" : "").ToString() + ">" + i.ToString("00") + "</option>";
            }

            return View();
        }
        /// <summary>
        /// Returns one HTML row per operator, 10 cells each, for whole months from S_TIME through
        /// E_TIME, both given as year-month.
        /// </summary>
        public string Operator_Fee_Report_List(string S_TIME, string E_TIME)
        {
            string Operator_Report_List = "";
            char[] separator = { Convert.ToChar("-") };
            string[] nextMonth = E_TIME.Split(separator);
            if (nextMonth[1] == "12")
            {
                nextMonth[0] = (Convert.ToInt32(nextMonth[0].ToString()) + 1).ToString();
                nextMonth[1] = "1";
            }
            else
            {
                nextMonth[1] = (Convert.ToInt32(nextMonth[1].ToString()) + 1).ToString();
            }
            // The range is half-open by month: S_TIME "Y-05" becomes "Y-05-01", and an E_TIME of
            // "Y-05" becomes the unpadded "Y-6-01", the first day after the last selected month.
            DataTable OPERATOR_FEE = Bll.CommonBll.IStatisticsReport.Operator_Fee_Report(S_TIME.ToString() + "-01", nextMonth[0].ToString() + "-" + nextMonth[1].ToString() + "-01");
            foreach (DataRow dr in OPERATOR_FEE.Rows)
            {
                // Every amount cell shows "0" when the value is blank. The last cell is
                // J_CHIN_FACT_TOTAL minus the sum of CHFE_USE_ACCOUNT_TOTAL and CHFE_FACT_TOTAL;
                // for example, 500 - (120 + 300) gives 80.
                Operator_Report_List = Operator_Report_List + "<tr><td>" + (dr["OPER_NAME"].ToString() != "" ? dr["OPER_NAME"].ToString() : "").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["CHFE_TOTAL"].ToString() != "" ? dr["CHFE_TOTAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["CHFE_FACT_TOTAL"].ToString() != "" ? dr["CHFE_FACT_TOTAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["CHFE_USE_ACCOUNT_TOTAL"].ToString() != "" ? dr["CHFE_USE_ACCOUNT_TOTAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["J_CHIN_FACT_TOTAL"].ToString() != "" ? dr["J_CHIN_FACT_TOTAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["J_CHIN_SEIRAL"].ToString() != "" ? dr["J_CHIN_SEIRAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["T_CHIN_FACT_TOTAL"].ToString() != "" ? dr["T_CHIN_FACT_TOTAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (dr["T_CHIN_SEIRAL"].ToString() != "" ? dr["T_CHIN_SEIRAL"].ToString() : "0").ToString() + "</td>\r\n                                                        " +
                                                        "<td>" + (Convert.ToDouble((dr["J_CHIN_FACT_TOTAL"].ToString() != "" ? dr["J_CHIN_FACT_TOTAL"].ToString() : "0").ToString()) - (Convert.ToDouble((dr["CHFE_USE_ACCOUNT_TOTAL"].ToString() != "" ? dr["CHFE_USE_ACCOUNT_TOTAL"].ToString() : "0").ToString()) + Convert.ToDouble((dr["CHFE_FACT_TOTAL"].ToString() != "" ? dr["CHFE_FACT_TOTAL"].ToString() : "0").ToString()))).ToString() + "</td></tr>";

            }
            return Operator_Report_List;
        }
        #endregion

        #region 不同业主缴费情况统计
        /// <summary>
        /// 不同业主缴费情况统计初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult Owners_Pay_Check_Page()
        {
            try
            {
                // The payment-status choices come from ActionCommon.SelectFromXml using the given
                // section and key names; a failure redirects to the error page.
                ViewData["HANDIN_FEE_STATUS"] = new SelectList(ActionCommon.SelectFromXml("STATISTICSREPORT", "HANDIN_FEE", "HANDIN_FEE_STATUS"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Owners_Pay_Check_Page"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 查询（不同业主缴费情况统计）
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltOwnerPayCheckPageInfo(FormCollection collection)
        {
            try
            {
                // The business layer reads these parameters by key name, so the keys must stay
                // exactly as written. Every value except the session operator id and the flag is
                // URL-decoded from the form.
                Hashtable param = new Hashtable();
                param.Add("nodeType", HttpUtility.UrlDecode(collection.GetValue("nodeType").AttemptedValue.ToString()));
                param.Add("nodeId", HttpUtility.UrlDecode(collection.GetValue("nodeId").AttemptedValue.ToString()));
                param.Add("ownerName", HttpUtility.UrlDecode(collection.GetValue("OWNER_NAME").AttemptedValue.ToString()));
                param.Add("accountingStartTime", HttpUtility.UrlDecode(collection.GetValue("FEE_STARTTIME").AttemptedValue.ToString()));
                param.Add("accountingEndTime", HttpUtility.UrlDecode(collection.GetValue("FEE_ENDTIME").AttemptedValue.ToString()));
                param.Add("handinFeeStatus", HttpUtility.UrlDecode(collection.GetValue("HANDIN_FEE_STATUS").AttemptedValue.ToString()));
                param.Add("operId", Session["UserID"].ToString());
                // seltFlag "1" marks this per-owner query; SeltDatePayCheckPageInfo sends "2" to
                // the same seltOwnerHandinFee method.
                param.Add("seltFlag", "1");

                // A missing or non-numeric page size or page index makes int.Parse throw, and the
                // catch returns the empty store.
                int pagesize = int.Parse(collection.GetValue("pagesize").AttemptedValue.ToString());
                int indexPage = int.Parse(collection.GetValue("indexPage").AttemptedValue.ToString());

                // TableToJosnForPage builds the paged JSON form rather than the plain store used
                // by the fee-summary queries.
                return Common.Josn.TableToJosnForPage(Bll.CommonBll.IStatisticsReport.seltOwnerHandinFee(param, indexPage, pagesize));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltOwnerPayCheckPageInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        #endregion

        #region 不同日期缴费情况统计
        /// <summary>
        /// 不同日期缴费情况统计
        /// </summary>
        /// <returns></returns>
        public ActionResult Date_Pay_Check_Page()
        {
            try
            {
                // Uses the same payment-status list as the per-owner page.
                ViewData["HANDIN_FEE_STATUS"] = new SelectList(ActionCommon.SelectFromXml("STATISTICSREPORT", "HANDIN_FEE", "HANDIN_FEE_STATUS"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Date_Pay_Check_Page"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 查询（不同日期缴费情况统计）
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltDatePayCheckPageInfo(FormCollection collection)
        {
            try
            {
                Hashtable param = new Hashtable();
                param.Add("nodeType", HttpUtility.UrlDecode(collection.GetValue("nodeType").AttemptedValue.ToString()));
                param.Add("nodeId", HttpUtility.UrlDecode(collection.GetValue("nodeId").AttemptedValue.ToString()));
                param.Add("ownerName", HttpUtility.UrlDecode(collection.GetValue("OWNER_NAME").AttemptedValue.ToString()));
                // The single FEE_TIME field fills both the start and the end, so this query covers
                // one point or period, not a range.
                param.Add("accountingStartTime", HttpUtility.UrlDecode(collection.GetValue("FEE_TIME").AttemptedValue.ToString()));
                param.Add("accountingEndTime", HttpUtility.UrlDecode(collection.GetValue("FEE_TIME").AttemptedValue.ToString()));
                param.Add("handinFeeStatus", HttpUtility.UrlDecode(collection.GetValue("HANDIN_FEE_STATUS").AttemptedValue.ToString()));
                param.Add("operId", Session["UserID"].ToString());
                // seltFlag "2" tells seltOwnerHandinFee to treat the request as the per-date
                // query.
                param.Add("seltFlag", "2");

                int pagesize = int.Parse(collection.GetValue("pagesize").AttemptedValue.ToString());
                int indexPage = int.Parse(collection.GetValue("indexPage").AttemptedValue.ToString());

                return Common.Josn.TableToJosnForPage(Bll.CommonBll.IStatisticsReport.seltOwnerHandinFee(param, indexPage, pagesize));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltDatePayCheckPageInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        #endregion
        /// <summary>
        /// 导出excel
        /// </summary>
        public void OutExcel()
        {
            // Sends the posted TextData back as a downloadable .xls file named after FileName. Any
            // exception, including a missing form or query value, is swallowed, so callers carry
            // on as if nothing happened.
            try
            {
                string FileName = Request.Form["FileName"].ToString() + ".xls";
                string TextData = Request.Form["TextData"].ToString();
                // The client sends the table markup with full-width 《 》 and curly quotes in place
                // of angle brackets and straight quotes; these replacements turn it back into
                // HTML.
                TextData = TextData.Replace("《", "<");
                TextData = TextData.Replace("》", ">");
                TextData = TextData.Replace("”", "\"");
                TextData = TextData.Replace("’", "'");
                // The buffered output is cleared so only the exported markup is sent.
                Response.Clear();
                // The file name is URL-path-encoded only when "ie" appears after the first
                // character of browserType. "msie" matches at index 2, but a value that starts
                // with "ie" gives index 0 and is not encoded. A missing browserType throws here,
                // after the response has been cleared.
                if (Request.QueryString["browserType"].ToString().ToLower().IndexOf("ie") > 0)
                {
                    Response.AddHeader("content-disposition", "attachment;filename=" + HttpUtility.UrlPathEncode(HeaderFileName(HttpUtility.UrlDecode(FileName))));
                }
                else
                {
                    Response.AddHeader("content-disposition", "attachment;filename=" + HeaderFileName(HttpUtility.UrlDecode(FileName)));
                }
                // nosniff asks the browser to keep to the declared content type instead of
                // guessing one from the body.
                Response.AddHeader("X-Content-Type-Options", "nosniff");
                // The body and its declared charset are both set to gb2312, so spreadsheet
                // programs read the Chinese text correctly.
                Response.Charset = "gb2312";
                Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");
                // The content type marks the HTML body as an Excel file, so it opens in a
                // spreadsheet program.
                Response.ContentType = "application/vnd.xls";
                // The HtmlTextWriter adds only a line ending; the text is written as received
                // after the replacements above.
                System.IO.StringWriter stringWrite = new System.IO.StringWriter();
                System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
                htmlWrite.WriteLine(TextData);
                Response.Write(stringWrite.ToString());
                // Response.End sends the output and stops the request, which is why the calling
                // page action never reaches its view when an export is posted.
                Response.End();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes carriage returns, line feeds, semicolons and double quotes, so the name stays
        /// one value of the filename parameter on a single header line.
        /// </summary>
        private static string HeaderFileName(string name)
        {
            return name.Replace("\r", "").Replace("\n", "").Replace(";", "").Replace("\"", "");
        }
    }
}
