using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using System.Web;
using System.Web.Mvc;

namespace LANRANIA.Controllers
{
    public class PaymentManagementController : Controller
    {
        #region ***************************计费确认界面相关*********************************

        /// <summary>
        /// Renders the charge page shell with no ViewData of its own.
        /// </summary>
        public ActionResult Charge_Payment()
        {
            return View();
        }

        /// <summary>
        /// Builds the per-period fee summary rows for one room. A period counts as settled when its
        /// late fee plus fee total equals the amount already taken from accounts. Settled periods
        /// are listed only when Page_CHFE_STATUS is "1"; unsettled ones are always listed, each
        /// with a selection checkbox. Both parameters are trimmed and echoed to the view at the
        /// end, so neither may be null.
        /// </summary>
        public ActionResult Charge_Fee_Chfe_Time(string CHFE_ROOM_CODE, string Page_CHFE_STATUS)
        {
            //计费信心
            DataTable dt_CHARGE_FEE_CHFE_TIME = Bll.CommonBll.IPaymentManagement.CHARGE_FEE_CHFE_TIME(CHFE_ROOM_CODE);
            //显示接口数得到的缴费信息
            int TR_Count = 0;
            //无数据行
            if (dt_CHARGE_FEE_CHFE_TIME.Rows.Count > 0)
            {
                // Reset for every row. Only two fixed labels are ever assigned: settled or
                // unsettled.
                string Show_CHFE_STATUS;
                // TR_Count rises only for rows that are actually rendered, so the #DEF0F3/#FFFFFF
                // striping keeps alternating even when settled periods are skipped.
                foreach (DataRow dr in dt_CHARGE_FEE_CHFE_TIME.Rows)
                {
                    Show_CHFE_STATUS = "";
                    // Both sides are rounded to three decimals so that floating-point error cannot
                    // separate equal amounts. For example, a late fee of 0.1 plus a total of 0.2
                    // is 0.30000000000000004 as a double; it rounds to 0.3 and matches a
                    // used-account total of 0.3, so the period counts as settled.
                    if (Math.Round(Convert.ToDouble(dr["CHFE_LATE_FEE"].ToString())+Convert.ToDouble(dr["CHFE_TOTAL"].ToString()), 3) == Math.Round(Convert.ToDouble(dr["CHFE_USE_ACCOUNT_TOTAL"].ToString()), 3))
                    {
                        // Settled rows appear only in history mode. They get no checkbox, so they
                        // cannot be picked for a new charge, but they get a receipt link to
                        // Receipt_Page as well as the detail link.
                        if (Page_CHFE_STATUS == "1")
                        {
                            Show_CHFE_STATUS = "已结清";
                            // ViewData["ThisList"] starts as null, and string concatenation treats
                            // null as empty, so the first row needs no initial value. The room
                            // code goes through UrlParamForScript because it sits inside a quoted
                            // JavaScript argument within an HTML attribute. The owner name is
                            // HTML-encoded for the cell text.
                            ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td  class=\"gray_border_left\">&nbsp;</td><td class=\"gray_border_left\"><lable>" + HttpUtility.HtmlEncode(dr["OWNE_NAME"].ToString()) + "</lable></td><td ><lable>" + dr["CHFE_TIME"].ToString() + "</lable></td><td><lable>" + dr["CHFE_LATE_FEE"].ToString() + "</lable></td><td><lable>" + dr["CHFE_TOTAL"].ToString() + "</lable></td><td><lable>" + Show_CHFE_STATUS.ToString() + "</lable></td><td><a href=\"javascript:\" onclick=\"DataSend_Page('" + "Charge_Payment_Page?CHFE_TIME=" + dr["CHFE_TIME"].ToString() + "&CHFE_ROOM_CODE="+UrlParamForScript(CHFE_ROOM_CODE.ToString()) +"')\">详细信息</a>&nbsp;&nbsp;<a href=\"javascript:\" onclick=\"Receipt_Page_Show('Receipt_Page?ROOM_CODE=" + UrlParamForScript(CHFE_ROOM_CODE.ToString()) + "&CHFE_TIME=" + dr["CHFE_TIME"].ToString() + "')\">回单</a></td></tr>";
                            TR_Count++;
                        }
                    }
                    else
                    {
                        // Unsettled rows are shown whatever Page_CHFE_STATUS holds.
                        Show_CHFE_STATUS = "未结清";
                        // The checkbox value is the billing period itself. This is the kind of
                        // value Charge_Fee_Count and Charge_Fee_Run split out of their
                        // comma-separated CHFE_TIME_List.
                        ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td  class=\"gray_border_left\"><lable><input name=\"CHARGE_FEE_DATA\" type=\"checkbox\" value=\"" + dr["CHFE_TIME"].ToString() + "\" onclick=\"CHARGE_FEE_checked()\" /></lable></td><td><lable>" + HttpUtility.HtmlEncode(dr["OWNE_NAME"].ToString()) + "</lable></td><td><lable>" + dr["CHFE_TIME"].ToString() + "</lable></td><td><lable>" + dr["CHFE_LATE_FEE"].ToString() + "</lable></td><td><lable>" + dr["CHFE_TOTAL"].ToString() + "</lable></td><td><lable>" + Show_CHFE_STATUS.ToString() + "</lable></td><td><a href=\"javascript:\" onclick=\"DataSend_Page('" + "Charge_Payment_Page?CHFE_TIME=" + dr["CHFE_TIME"].ToString() + "&CHFE_ROOM_CODE=" + UrlParamForScript(CHFE_ROOM_CODE.ToString()) + "')\">详细信息</a></td></tr>";
                        TR_Count++;
                    }
                }
            }
            else
            {
                // The no-data row is written only when the query returns nothing. If every row is
                // settled and settled rows are hidden, ThisList stays unset and the table body is
                // empty.
                ViewData["ThisList"] = "<tr><td colspan=\"7\">无数据</td></tr>";
            }
            ViewData["CHFE_ROOM_CODE"] = CHFE_ROOM_CODE.Trim();
            ViewData["Page_CHFE_STATUS"] = Page_CHFE_STATUS.Trim();
            return View();
        }

        /// <summary>
        /// Lists every fee record of one room for one billing period, one table row each. The owner
        /// and the period for the page heading come from the first record. The type column depends
        /// on CHIT_TYPE: "1" uses the tier label that Oppr_Price_Type gives for OPPR_PRICE_TYPE,
        /// and any other value uses the item-type label from CHARGE_ITEM_CHIT_TYPE.
        /// </summary>
        public ActionResult Charge_Payment_Page(string CHFE_TIME, string CHFE_ROOM_CODE)
        {
            //读取计费明细
            DataTable dt_CHARGE_FEE_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_FEE_DATA(CHFE_TIME, CHFE_ROOM_CODE);
            //显示表格中TR的数目
            int TR_Count = 0;
            if (dt_CHARGE_FEE_DATA.Rows.Count > 0)
            {
                // Read from row 0 only after the count check. All rows are fetched for the same
                // period and room, so the heading values are taken once.
                ViewData["OWNE_NAME"] = dt_CHARGE_FEE_DATA.Rows[0]["OWNE_NAME"].ToString();
                ViewData["CHFE_TIME"] = dt_CHARGE_FEE_DATA.Rows[0]["CHFE_TIME"].ToString();
                string Show_Type;
                string Show_Type_CHFE_STATUS;
                foreach (DataRow dr in dt_CHARGE_FEE_DATA.Rows)
                {
                    Show_Type = "";
                    if (dr["CHIT_TYPE"].ToString() == "1")
                    {
                        // An unmapped tier code yields an empty string, so the cell is blank
                        // rather than causing a failure.
                        Show_Type = Oppr_Price_Type(dr["OPPR_PRICE_TYPE"].ToString()).ToString();
                    }
                    else
                    {
                        Show_Type = CHARGE_ITEM_CHIT_TYPE(dr["CHIT_TYPE"].ToString()).ToString();
                    }

                    // CHFE_STATUS codes 0 to 4 map to invalid, unaudited, audited, charged and
                    // refunded. Charge_Fee_Run sets "3" and Charge_Refund_Run sets "4". Any other
                    // code leaves the cell empty, because each test only overwrites the empty
                    // default.
                    Show_Type_CHFE_STATUS = "";
                    if (dr["CHFE_STATUS"].ToString() == "0")
                    {
                        Show_Type_CHFE_STATUS = "无效";
                    }
                    if (dr["CHFE_STATUS"].ToString() == "1")
                    {
                        Show_Type_CHFE_STATUS = "未审核";
                    }
                    if (dr["CHFE_STATUS"].ToString() == "2")
                    {
                        Show_Type_CHFE_STATUS = "已审核";
                    }
                    if (dr["CHFE_STATUS"].ToString() == "3")
                    {
                        Show_Type_CHFE_STATUS = "已收费";
                    }
                    if (dr["CHFE_STATUS"].ToString() == "4")
                    {
                        Show_Type_CHFE_STATUS = "已退费";
                    }
                    // A blank MEMD_NAME, the meter name, is shown as "--". The row has eight
                    // cells: item, meter, type, price, quantity, late fee, total and status.
                    ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td class=\"gray_border_left\"><lable>" + dr["CHIT_NAME"].ToString() + "</lable>&nbsp;</td><td><lable>" + (dr["MEMD_NAME"].ToString() != "" ? dr["MEMD_NAME"].ToString() : "--") + "</lable></td><td><lable>" + Show_Type + "</lable></td><td><lable>" + dr["CHFE_PRICE"].ToString() + "</lable></td><td><lable>" + dr["CHFE_NUM"].ToString() + "</lable></td><td><lable>" + dr["CHFE_LATE_FEE"].ToString() + "</lable></td><td><lable>" + dr["CHFE_TOTAL"].ToString() + "</lable></td><td><lable>" + Show_Type_CHFE_STATUS + "</lable></td></tr>";
                    TR_Count++;
                }
            }
            else
            {
                // Colspan 8 matches the eight cells of a data row.
                ViewData["ThisList"] = "<tr><td colspan=\"8\">无数据</td></tr>";
            }
            return View();
        }

        /// <summary>
        /// Lists every account of a room with its item name, kind, balance and enabled state, and
        /// totals the balances. ACCO_TYPE "1" is labelled an item account and any other value the
        /// base account. Charge_Fee_Count and Charge_Fee_Run look up the base account as ACCO_TYPE
        /// "0".
        /// </summary>
        public ActionResult Charge_Accounts_Page(string ROOM_CODE)
        {
            //读取账户信息单
            DataTable dt_CHARGE_ACCOUNTS_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA(ROOM_CODE);
            //显示表格中TR的数目
            int TR_Count = 0;
            // Running sum of balances, rounded to three decimals after each addition. Balances of
            // 12.5 and 7.25 give 12.5, then 19.75.
            double ACCO_BALANCE_Count = 0;
            if (dt_CHARGE_ACCOUNTS_DATA.Rows.Count > 0)
            {
                foreach (DataRow dr in dt_CHARGE_ACCOUNTS_DATA.Rows)
                {
                    ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td><lable>" + dr["CHIT_NAME"].ToString() + "</lable></td><td><lable>" + (dr["ACCO_TYPE"].ToString() == "1" ? "项目帐户" : "基本帐户") + "</lable></td><td><lable>" + dr["ACCO_BALANCE"].ToString() + "</lable></td><td><lable>" + (dr["ACCO_STAU"].ToString() == "1" ? "启用" : "未启用") + "</lable></td></tr>";
                    TR_Count++;
                    ACCO_BALANCE_Count = Math.Round(ACCO_BALANCE_Count + Convert.ToDouble(dr["ACCO_BALANCE"].ToString()), 3);
                    // Rewritten on every pass, so after the loop it holds the full total. It is
                    // assigned only inside the loop or in the no-data branch.
                    ViewData["ACCO_BALANCE_Count"] = ACCO_BALANCE_Count.ToString();
                }
            }
            else
            {
                // With no accounts, the total shows the no-data text instead of 0, and the list
                // gets a single spanning row.
                ViewData["ACCO_BALANCE_Count"] = "无数据";
                ViewData["ThisList"] = "<tr><td colspan=\"5\">无数据</td></tr>";
            }
            return View();
        }

        //统计金额
        public string Charge_Fee_Count(string CHFE_TIME_List, string CHFE_ROOM_CODE)
        {
            // Previews how a charge over the selected periods would be paid, without writing
            // anything. It returns three comma-separated figures: first the outstanding total over
            // every record (late fee plus fee total minus the amount already taken from accounts),
            // then the part the room's accounts would cover, then the part left to pay in cash.
            // The balances are loaded once and debited in the local DataTable record by record, so
            // a later record sees only what earlier records left behind. The item and base
            // accounts are tried in the same two orders that Charge_Fee_Run uses.
            double CHIN_TOTAL = 0;
            // Sum of what the accounts would pay across all records.
            double USE_ACCOUNT_TOTAL = 0;
            // Sum of what remains after the account draws, which is the amount still owed in cash.
            double CHARGE_UNIT_TOTAL = 0;
            //读取账户信息单
            DataTable dt_CHARGE_ACCOUNTS_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA(CHFE_ROOM_CODE);

            //CHFE_TIME_List合法计费期列表
            char[] Chr_cHFE_time_List = new char[] { Convert.ToChar(",") };//将字符串作为数组
            // Splitting on commas yields an empty entry for a trailing or doubled comma. For
            // example, "P1,P2," gives P1, P2 and an empty string, and the empty entry is skipped
            // below.
            string[] Str_cHFE_time_List = CHFE_TIME_List.Split(Chr_cHFE_time_List);
            DataTable dt_CHARGE_FEE_DATA;
            // Per-record remainder. It starts as the record's outstanding sum, shrinks with each
            // account draw, and whatever is left goes into CHARGE_UNIT_TOTAL.
            double CHFE_LATE_FEE_TOTAL;
            foreach (string Str_cHFE_time_List_S in Str_cHFE_time_List)
            {
                if (Str_cHFE_time_List_S.ToString() != "")
                {
                    //读取计费记录单
                    dt_CHARGE_FEE_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_FEE_DATA(Str_cHFE_time_List_S.ToString(), CHFE_ROOM_CODE.ToString());
                    // Every record of each selected period is processed; CHIN_TOTAL counts its
                    // full outstanding amount whether or not accounts cover it.
                    foreach (DataRow dr in dt_CHARGE_FEE_DATA.Rows)
                    {
                        //合计所有计费期的计费记录合计
                        CHIN_TOTAL = Math.Round(CHIN_TOTAL + (Convert.ToDouble(dr["CHFE_LATE_FEE"].ToString()) + Convert.ToDouble(dr["CHFE_TOTAL"].ToString()) - Convert.ToDouble(dr["CHFE_USE_ACCOUNT_TOTAL"].ToString())), 3);
                        CHFE_LATE_FEE_TOTAL = Math.Round(Convert.ToDouble(dr["CHFE_LATE_FEE"].ToString()) + Convert.ToDouble(dr["CHFE_TOTAL"].ToString()) - Convert.ToDouble(dr["CHFE_USE_ACCOUNT_TOTAL"].ToString()), 3); //每条计费记录
                        // CHIT_ACCOUNT_USE_TYPE "0" draws first from accounts whose CHIT_CODE
                        // matches the record's item, then from base accounts (ACCO_TYPE "0"). Any
                        // other value reverses that order.
                        if (dr["CHIT_ACCOUNT_USE_TYPE"].ToString() == "0")
                        {
                            //无论是否有余额表中必须条件归一个节点，以便DataTable.Rows[0]处理(账户可用方式为指定账户扣)
                            for (int i = 0; i < dt_CHARGE_ACCOUNTS_DATA.Rows.Count; i++)
                            {
                                // Every matching account row is visited. Once the remainder
                                // reaches 0, later matches still pass the >= test and subtract 0,
                                // so nothing more changes.
                                if (dt_CHARGE_ACCOUNTS_DATA.Rows[i]["CHIT_CODE"].ToString() == dr["CHIT_CODE"].ToString())
                                {
                                    // A balance that covers the remainder pays it in full;
                                    // otherwise the whole balance is used and set to zero.
                                    // Example: a remainder of 30 against an item balance of 20
                                    // takes the else branch, adds 20 to USE_ACCOUNT_TOTAL, and
                                    // leaves a remainder of 10 and a balance of 0.
                                    if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) >= (CHFE_LATE_FEE_TOTAL))
                                    {
                                        USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + (CHFE_LATE_FEE_TOTAL), 3);
                                        // Written back into the local table only, so the next
                                        // record in this call sees the reduced balance while the
                                        // database stays as it was.
                                        dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) - (CHFE_LATE_FEE_TOTAL), 3).ToString();
                                        CHFE_LATE_FEE_TOTAL = 0;
                                    }
                                    else
                                    {
                                        USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                        CHFE_LATE_FEE_TOTAL = Math.Round(CHFE_LATE_FEE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                        dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = 0;
                                    }
                                }
                            }
                            // Only a leftover amount goes on to the base accounts. Continuing the
                            // example with USE_ACCOUNT_TOTAL starting at 0: a base balance of 50
                            // covers the remaining 10, USE_ACCOUNT_TOTAL becomes 30, that balance
                            // becomes 40, and the remainder becomes 0.
                            if (CHFE_LATE_FEE_TOTAL > 0)
                            {

                                for (int i = 0; i < dt_CHARGE_ACCOUNTS_DATA.Rows.Count; i++)
                                {
                                    if (dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_TYPE"].ToString() == "0")
                                    {
                                        if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) >= (CHFE_LATE_FEE_TOTAL))
                                        {
                                            USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + (CHFE_LATE_FEE_TOTAL), 3);
                                            dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) - (CHFE_LATE_FEE_TOTAL), 3).ToString();
                                            CHFE_LATE_FEE_TOTAL = 0;
                                        }
                                        else
                                        {
                                            USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                            CHFE_LATE_FEE_TOTAL = Math.Round(CHFE_LATE_FEE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                            dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = 0;
                                        }
                                    }
                                }
                            }
                        }
                        else//小区账户可用方式为基本帐户扣
                        {
                            // Same full-or-partial draw as above, but base accounts are tried
                            // first.
                            for (int i = 0; i < dt_CHARGE_ACCOUNTS_DATA.Rows.Count; i++)
                            {
                                if (dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_TYPE"].ToString() == "0")
                                {
                                    if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) >= (CHFE_LATE_FEE_TOTAL))
                                    {
                                        USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + (CHFE_LATE_FEE_TOTAL), 3);
                                        dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) - (CHFE_LATE_FEE_TOTAL), 3).ToString();
                                        CHFE_LATE_FEE_TOTAL = 0;
                                    }
                                    else
                                    {
                                        USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                        CHFE_LATE_FEE_TOTAL = Math.Round(CHFE_LATE_FEE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                        dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = 0;
                                    }
                                }
                            }
                            // Whatever the base accounts could not cover is then drawn from the
                            // accounts tied to the record's item.
                            if (CHFE_LATE_FEE_TOTAL > 0)
                            {
                                //无论是否有余额表中必须条件归一个节点，以便DataTable.Rows[0]处理(账户可用方式为指定账户扣)
                                for (int i = 0; i < dt_CHARGE_ACCOUNTS_DATA.Rows.Count; i++)
                                {
                                    if (dt_CHARGE_ACCOUNTS_DATA.Rows[i]["CHIT_CODE"].ToString() == dr["CHIT_CODE"].ToString())
                                    {
                                        if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) >= (CHFE_LATE_FEE_TOTAL))
                                        {
                                            USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + (CHFE_LATE_FEE_TOTAL), 3);
                                            dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()) - (CHFE_LATE_FEE_TOTAL), 3).ToString();
                                            CHFE_LATE_FEE_TOTAL = 0;
                                        }
                                        else
                                        {
                                            USE_ACCOUNT_TOTAL = Math.Round(USE_ACCOUNT_TOTAL + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                            CHFE_LATE_FEE_TOTAL = Math.Round(CHFE_LATE_FEE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"].ToString()), 3);
                                            dt_CHARGE_ACCOUNTS_DATA.Rows[i]["ACCO_BALANCE"] = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // Runs for every record, so a record fully covered by accounts adds 0
                        // here.
                        CHARGE_UNIT_TOTAL = Math.Round(CHARGE_UNIT_TOTAL + CHFE_LATE_FEE_TOTAL, 3);
                    }
                }
            }
            // For the single record of 30 in the example, the result is "30,30,0". With no
            // non-empty periods it is "0,0,0".
            return CHIN_TOTAL.ToString() + "," + USE_ACCOUNT_TOTAL.ToString() + "," + CHARGE_UNIT_TOTAL.ToString();
        }

        //将参数编码后放入onclick中的URL
        private static string UrlParamForScript(string value)
        {
            // Encodes from the inside out, in the reverse of the order the browser decodes: the
            // attribute value is HTML-decoded first, then read as a JavaScript string, then used
            // as a URL query value. An ampersand becomes %26, so it cannot start a new query
            // parameter. An apostrophe, which URL encoding leaves alone, is escaped by
            // JavaScriptStringEncode, so it cannot close the quoted argument passed to the onclick
            // function.
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value)));
        }

        //得到收费项目的表称
        private string CHARGE_ITEM_CHIT_TYPE(string Type)
        {
            // Maps item type codes 0 to 4 to the labels property, meter, shared, temporary and
            // basic. Any other code, including an empty one, gives an empty string.
            string Show_Str = "";
            if (Type.ToString() == "0")
            {
                Show_Str = "物业";
            }
            if (Type.ToString() == "1")
            {
                Show_Str = "表计";
            }
            if (Type.ToString() == "2")
            {
                Show_Str = "公摊";
            }
            if (Type.ToString() == "3")
            {
                Show_Str = "临时";
            }
            if (Type.ToString() == "4")
            {
                Show_Str = "基本";
            }
            return Show_Str.ToString();
        }

        //得到峰谷平尖类型
        private string Oppr_Price_Type(string Type)
        {
            // Maps price tier codes to sharp peak, peak, flat and valley for 0 to 3, and to tiered
            // for "10". Every other code gives an empty string. Callers use it only when CHIT_TYPE
            // is "1", the code CHARGE_ITEM_CHIT_TYPE labels as meter.
            string Show_Str = "";
            if (Type.ToString() == "0")
            {
                Show_Str = "尖";
            }
            if (Type.ToString() == "1")
            {
                Show_Str = "峰";
            }
            if (Type.ToString() == "2")
            {
                Show_Str = "平";
            }
            if (Type.ToString() == "3")
            {
                Show_Str = "谷";
            }
            if (Type.ToString() == "10")
            {
                Show_Str = "阶梯";
            }
            return Show_Str.ToString();
        }

        //得到账户明细表中类别
        private string Acud_Type(string Type)
        {
            // Maps account detail codes 0 to 4 to subsidy, prepayment, consumption, transfer in
            // and transfer out. In this controller, Charge_Fee_Run writes "1" for the cash credit
            // and "2" for each draw; Charge_Refund_Run writes "3" for each draw given back and "4"
            // for cash taken back.
            string Show_Str = "";
            if (Type.ToString() == "0")
            {
                Show_Str = "补贴";
            }
            if (Type.ToString() == "1")
            {
                Show_Str = "预交";
            }
            if (Type.ToString() == "2")
            {
                Show_Str = "消费";
            }
            if (Type.ToString() == "3")
            {
                Show_Str = "转入";
            }
            if (Type.ToString() == "4")
            {
                Show_Str = "转出";
            }
            return Show_Str.ToString();
        }

        //执行收费操作
        public string Charge_Fee_Run(string CHFE_TIME_List, string CHFE_ROOM_CODE, string CHIN_FACT_TOTAL, string USE_ACCOUNT_TOTAL, string CHFE_TOTAL_COUNT)
        {
            // Carries out the charge. It writes the charge header, credits the cash received
            // (CHIN_FACT_TOTAL) to the room's base account, then pays every outstanding record of
            // the listed periods from the accounts and marks it charged. The order matters: the
            // draws read balances fresh through the BLL, so the base account can pay records out
            // of the cash just added. It returns "OK,room,periods" on success and a message text
            // otherwise; an empty period list returns at once without writing.
            if (CHFE_TIME_List != "")
            {
                // 收费全部写入或全部不写：中途出错时已记的账单与已扣的账户都不留下
                using TransactionScope scope = new TransactionScope();
                // The serial ties together the header, every account detail row and the fee detail
                // links, and Receipt_Page and the refund methods look rows up by it.
                // Convert.ToString turns a missing UserID into an empty string here instead of
                // throwing.
                string CHIN_SEIRAL = LANRANIA.App_Code.SystemConstSet.CHARGEFLAG + LANRANIA.App_Code.ActionCommon.CreateSerialNumber(Convert.ToString(Session["UserID"]));
                DataTable dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE;

                //计费信息
                try
                {
                    // A missing session value throws NullReferenceException on ToString. The first
                    // catch reports that as a login timeout, the same message as an empty UserID.
                    if (Session["UserID"].ToString() != "")
                    {
                        Bll.CommonBll.IPaymentManagement.CHARGE_INFO_INSERT(CHIN_SEIRAL.Trim(), CHFE_ROOM_CODE.Trim(), CHFE_TIME_List, Session["UserID"].ToString(), CHIN_FACT_TOTAL.Trim(), CHFE_TOTAL_COUNT.Trim());

                        //向账户中插入金额
                        //获取基本账户账户编码
                        dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA_ACCO_TYPE(CHFE_ROOM_CODE.ToString());
                        // Only the first base-account row is credited. If the room has no base
                        // account, the header is still written but no cash credit is made.
                        if (dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows.Count > 0)
                        {
                            // The new balance is the old balance plus the cash, rounded to three
                            // decimals: 5 plus 100 gives 105. The same sum is computed again for
                            // the detail row, so the row records the balance after the credit.
                            Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_CODE"].ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()) + Convert.ToDouble(CHIN_FACT_TOTAL.ToString()), 3).ToString());
                            // Detail type "1" marks the cash credit, with the fixed description
                            // cash. Receipt_Page reads its ACUD_MONEY back as the prepaid cash
                            // figure, and Charge_Refund_Run subtracts it when Refund_Type is "0".
                            Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "1", CHIN_FACT_TOTAL.ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()) + Convert.ToDouble(CHIN_FACT_TOTAL.ToString()), 3).ToString(), Session["UserID"].ToString(), "现金");
                        }
                    }
                    else
                    {
                        return "登陆超时，请重新登陆";
                    }
                }
                catch (NullReferenceException)
                {
                    return "登陆超时，请重新登陆";
                }
                catch
                {
                    // Any return before scope.Complete leaves the scope uncompleted. When the
                    // using declaration disposes it, the transaction is rolled back, together with
                    // everything written through it in this call.
                    return "收费出现异常";
                }


                try
                {
                    //统计当前的预存现金
                    double CHIN_TOTAL_S = 0;
                    //CHFE_TIME_List合法计费期列表
                    char[] Chr_cHFE_time_List = new char[] { Convert.ToChar(",") };//将字符串作为数组
                    // Same split as in Charge_Fee_Count; empty entries are skipped.
                    string[] Str_cHFE_time_List = CHFE_TIME_List.Split(Chr_cHFE_time_List);

                    foreach (string Str_cHFE_time_List_S in Str_cHFE_time_List)
                    {
                        if (Str_cHFE_time_List_S.ToString() != "")
                        {
                            DataTable dt_CHARGE_FEE_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_FEE_DATA(Str_cHFE_time_List_S.ToString(), CHFE_ROOM_CODE.ToString());
                            foreach (DataRow dr in dt_CHARGE_FEE_DATA.Rows)
                            {
                                //计费项目名称，优先显示记费单对应的表计，但是如果没有，则查询计费项目设置表中显示对应的项目名称
                                String ACUD_MARKET = (dr["MEMD_NAME"].ToString() != "" ? dr["MEMD_NAME"].ToString() : dr["CHIT_NAME"].ToString()).ToString();

                                // Reset for each record. CHIN_TOTAL_S is what this record actually
                                // drew from accounts, and it is the amount stored on the record
                                // below. ACUD_MARKET, the meter name or else the item name, is the
                                // description on each draw entry and is copied onto refund entries
                                // later.
                                CHIN_TOTAL_S = 0;
                                // Outstanding amount of the record. A record with 0 outstanding is
                                // skipped entirely, so its status, fee detail link and meter usage
                                // are left unchanged.
                                double SHOW_CHFE_TOTAL = Math.Round(Convert.ToDouble(dr["CHFE_LATE_FEE"].ToString()) + Convert.ToDouble(dr["CHFE_TOTAL"].ToString()) - Convert.ToDouble(dr["CHFE_USE_ACCOUNT_TOTAL"].ToString()), 3);
                                //向账户中扣金额

                                if (SHOW_CHFE_TOTAL != 0)
                                {
                                    // Use type "0" draws from the item account first and the base
                                    // account second. Other values reverse the order, as in
                                    // Charge_Fee_Count.
                                    if (dr["CHIT_ACCOUNT_USE_TYPE"].ToString() == "0")
                                    {


                                        //有余额账户执行账户消费退费
                                        DataTable dt_CHARGE_ACCOUNTS_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA(CHFE_ROOM_CODE.ToString(), dr["CHIT_CODE"].ToString());

                                        // Only the first account row returned is used, and an
                                        // account with a zero or negative balance is passed over.
                                        if (dt_CHARGE_ACCOUNTS_DATA.Rows.Count > 0 && Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString()) > 0)
                                        {
                                            // Full cover: the balance minus the amount is written,
                                            // a type "2" draw is logged, and the remainder becomes
                                            // 0. Partial cover: the whole balance is logged as the
                                            // draw with a resulting balance of "0", and the
                                            // account is set to 0. Example: a remainder of 30
                                            // against an item balance of 20 logs 20, leaves 10,
                                            // and sets CHIN_TOTAL_S to 20.
                                            if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString()) >= SHOW_CHFE_TOTAL)
                                            {
                                                CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(SHOW_CHFE_TOTAL.ToString()), 3);
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_CODE"].ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString());
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", SHOW_CHFE_TOTAL.ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString(), Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                SHOW_CHFE_TOTAL = 0;
                                            }
                                            else
                                            {
                                                SHOW_CHFE_TOTAL = Math.Round(SHOW_CHFE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_BALANCE"].ToString(), "0", Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA.Rows[0]["ACCO_CODE"].ToString(), "0");
                                            }
                                        }
                                        //继续扣小区账户中的钱
                                        if (SHOW_CHFE_TOTAL > 0)
                                        {
                                            // The base account is read again here for each record
                                            // instead of being kept from the credit step.
                                            // Continuing the example, a base balance of 105 covers
                                            // the remaining 10, drops to 95, and CHIN_TOTAL_S
                                            // reaches 30.
                                            dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA_ACCO_TYPE(CHFE_ROOM_CODE.ToString());
                                            if (dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows.Count > 0 && Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()) > 0)
                                            {
                                                if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()) >= SHOW_CHFE_TOTAL)
                                                {
                                                    CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(SHOW_CHFE_TOTAL.ToString()), 3);
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_CODE"].ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString());
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", SHOW_CHFE_TOTAL.ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString(), Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                    SHOW_CHFE_TOTAL = 0;
                                                }
                                                else
                                                {
                                                    SHOW_CHFE_TOTAL = Math.Round(SHOW_CHFE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                    CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_BALANCE"].ToString(), "0", Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_ACCO_TYPE.Rows[0]["ACCO_CODE"].ToString(), "0");
                                                }
                                            }
                                        }
                                    }
                                    else//小区账户可用方式为基本帐户扣
                                    {
                                        //有余额账户执行账户消费退费
                                        DataTable dt_CHARGE_ACCOUNTS_DATA_ACCO_Type = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA_ACCO_TYPE(CHFE_ROOM_CODE.ToString());

                                        // Base-first path: the same full-or-partial draw as above,
                                        // against the room's base account.
                                        if (dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows.Count > 0 && Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString()) > 0)
                                        {
                                            if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString()) >= SHOW_CHFE_TOTAL)
                                            {
                                                CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(SHOW_CHFE_TOTAL.ToString()), 3);
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_CODE"].ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString());
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", SHOW_CHFE_TOTAL.ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString(), Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                SHOW_CHFE_TOTAL = 0;
                                            }
                                            else
                                            {
                                                SHOW_CHFE_TOTAL = Math.Round(SHOW_CHFE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_BALANCE"].ToString(), "0", Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_ACCO_Type.Rows[0]["ACCO_CODE"].ToString(), "0");
                                            }
                                        }
                                        // Any remainder then falls to the account tied to the
                                        // record's item, using the same draw rule.
                                        if (SHOW_CHFE_TOTAL > 0)
                                        {
                                            DataTable dt_CHARGE_ACCOUNTS_DATA_Type = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA(CHFE_ROOM_CODE.ToString(), dr["CHIT_CODE"].ToString());

                                            if (dt_CHARGE_ACCOUNTS_DATA_Type.Rows.Count > 0 && Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString()) > 0)
                                            {
                                                if (Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString()) >= SHOW_CHFE_TOTAL)
                                                {
                                                    CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(SHOW_CHFE_TOTAL.ToString()), 3);
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_CODE"].ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString());
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", SHOW_CHFE_TOTAL.ToString(), Math.Round(Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString()) - SHOW_CHFE_TOTAL, 3).ToString(), Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                    SHOW_CHFE_TOTAL = 0;
                                                }
                                                else
                                                {
                                                    SHOW_CHFE_TOTAL = Math.Round(SHOW_CHFE_TOTAL - Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                    CHIN_TOTAL_S = Math.Round(CHIN_TOTAL_S + Convert.ToDouble(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString()), 3);
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.Trim(), "2", dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_BALANCE"].ToString(), "0", Session["UserID"].ToString(), ACUD_MARKET.ToString());
                                                    Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_DATA_Type.Rows[0]["ACCO_CODE"].ToString(), "0");
                                                }
                                            }
                                        }
                                    }
                                    //记费合计变计费，并修改计费状态
                                    //-已收费
                                    Bll.CommonBll.IPaymentManagement.CHARGE_FEE_UPDATE(dr["CHFE_ID"].ToString(), CHIN_TOTAL_S.ToString(), CHIN_TOTAL_S.ToString(), "3");
                                    //将修改表计计费的状态设置为已计费
                                    Bll.CommonBll.IPaymentManagement.CHARGE_FEE_DETAIL_UPDATE(dr["CHFE_ID"].ToString(), CHIN_SEIRAL.ToString());
                                    // By this point the fee record holds CHIN_TOTAL_S with status
                                    // "3" and its fee detail is linked to the serial, so
                                    // Receipt_Page and the refund can find it. The meter usage row
                                    // also gets status "3". Charge_Refund_Run later sets these to
                                    // "4" and "1".
                                    Bll.CommonBll.IPaymentManagement.METER_DOSAGE_MEOD_STATUS_UPDATE(dr["MEDO_ID"].ToString(),"3");
                                }
                            }
                        }
                    }
                    // Commit point. It is reached only after every period and every record has
                    // been processed without an exception.
                    scope.Complete();
                    return "OK" + "," + CHFE_ROOM_CODE.ToString() + "," + CHFE_TIME_List.ToString();
                }
                catch
                {
                    // An exception in the draw loop lands here before Complete. Every write of
                    // this call, including the header and the cash credit, is therefore rolled
                    // back.
                    return "收费出现异常";

                }
            }
            else
            {
                return "没有选择有效计费期";
            }
        }

        /// <summary>
        /// Builds the receipt for a room's charge in a given period: fee detail lines with column
        /// totals, then a heading with the owner, cash, account deduction, periods, serial and
        /// time. Only charge rows whose CHIN_TYPE is "0", which Charge_Info labels as not refunded,
        /// produce output. Refunded charges use Receipt_Page_Refund instead.
        /// </summary>
        public ActionResult Receipt_Page(string ROOM_CODE, string CHFE_TIME)
        {
            DataTable dt_CHARGE_INFO_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_INFO_DATA(ROOM_CODE.ToString(), CHFE_TIME.ToString());
            //只有一条记录
            foreach (DataRow dr in dt_CHARGE_INFO_DATA.Rows)
            {
                //首先判断是否为收费的单据，带分录字样，
                if (dr["CHIN_TYPE"].ToString() == "0")
                {
                    ViewData["CHFE_LATE_FEE_Count"] = "0";
                    ViewData["CHFE_TOTAL_Count"] = "0";
                    ViewData["CHFE_USE_ACCOUNT_TOTAL_Count"] = "0";
                    //读取票单项内容
                    //读取计费记录单
                    DataTable dt_CHARGE_FEE_DETAIL_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_FEE_DETAIL_DATA(dr["CHIN_SEIRAL"].ToString());
                    foreach (DataRow dr_S in dt_CHARGE_FEE_DETAIL_DATA.Rows)
                    {
                        String Show_Type = "";
                        // Same type-label rule as in Charge_Payment_Page.
                        if (dr_S["CHIT_TYPE"].ToString() == "1")
                        {
                            Show_Type = Oppr_Price_Type(dr_S["OPPR_PRICE_TYPE"].ToString()).ToString();
                        }
                        else
                        {
                            Show_Type = CHARGE_ITEM_CHIT_TYPE(dr_S["CHIT_TYPE"].ToString()).ToString();
                        }

                        ViewData["CHARGE_FEE_DETAIL_LIST"] = ViewData["CHARGE_FEE_DETAIL_LIST"] + "<tr style=\"background-color:#FFFFFF\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='#FFFFFF';\"><td>" + dr_S["CHFE_TIME"].ToString() + "</td><td>" + dr_S["CHIT_NAME"].ToString() + "</td><td>" + (dr_S["MEMD_NAME"].ToString() != "" ? dr_S["MEMD_NAME"].ToString() : "--") + "</td><td>" + Show_Type + "</td><td>" + dr_S["CHFE_PRICE"].ToString() + "</td><td>" + dr_S["CHFE_NUM"].ToString() + "</td><td>" + dr_S["CHFE_LATE_FEE"].ToString() + "</td><td>" + dr_S["CHFE_TOTAL"].ToString() + "</td><td>" + dr_S["CHFE_USE_ACCOUNT_TOTAL"].ToString() + "</td></tr>";

                        // Each running total is rounded to three decimals after every addition;
                        // for example, late fees of 1.25 and 0.5 give 1.75.
                        ViewData["CHFE_LATE_FEE_Count"] = Math.Round(Convert.ToDouble(ViewData["CHFE_LATE_FEE_Count"].ToString()) + Convert.ToDouble(dr_S["CHFE_LATE_FEE"].ToString()), 3).ToString();
                        ViewData["CHFE_TOTAL_Count"] = Math.Round(Convert.ToDouble(ViewData["CHFE_TOTAL_Count"].ToString()) + Convert.ToDouble(dr_S["CHFE_TOTAL"].ToString()), 3).ToString();
                        ViewData["CHFE_USE_ACCOUNT_TOTAL_Count"] = Math.Round(Convert.ToDouble(ViewData["CHFE_USE_ACCOUNT_TOTAL_Count"].ToString()) + Convert.ToDouble(dr_S["CHFE_USE_ACCOUNT_TOTAL"].ToString()), 3).ToString();
                    }
                    //合计
                    ViewData["CHARGE_FEE_DETAIL_LIST"] = ViewData["CHARGE_FEE_DETAIL_LIST"] + "<tr style=\"background-color:#DEF0F3\"><td>合计：</td><td></td><td></td><td></td><td></td><td></td><td>" + ViewData["CHFE_LATE_FEE_Count"].ToString() + "</td><td>" + ViewData["CHFE_TOTAL_Count"].ToString() + "</td><td>" + ViewData["CHFE_USE_ACCOUNT_TOTAL_Count"].ToString() + "</td></tr>";

                    //读取账单头的内容、
                    ViewData["CHFE_FACT_TOTAL_COUNT"] = "0";
                    // Cash and deductions come from the serial's account detail rows, not from the
                    // fee records. The type "1" row gives the cash, with the last one winning if
                    // there are several; the type "2" rows are summed as the account deduction.
                    ViewData["CHIN_FACT_TOTAL"] = "0";
                    DataTable dt_CHARGE_ACCOUNT_DETAIL_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_DATA(dr["CHIN_SEIRAL"].ToString());
                    foreach (DataRow dr_S in dt_CHARGE_ACCOUNT_DETAIL_DATA.Rows)
                    {
                        if (dr_S["ACUD_TYPE"].ToString() == "1")
                        {
                            ViewData["CHFE_FACT_TOTAL_COUNT"] = dr_S["ACUD_MONEY"].ToString();
                        }
                        if (dr_S["ACUD_TYPE"].ToString() == "2")
                        {
                            ViewData["CHIN_FACT_TOTAL"] = Math.Round(Convert.ToDouble(ViewData["CHIN_FACT_TOTAL"].ToString()) + Convert.ToDouble(dr_S["ACUD_MONEY"].ToString()), 3).ToString();
                        }
                    }

                    ViewData["HEAD_LIST"] = ViewData["HEAD_LIST"] + "<tr style=\"background-color:#DEF0F3\"><td>业主：" + HttpUtility.HtmlEncode(dr["OWNE_NAME"].ToString()) + "</td><td>预存现金：" + ViewData["CHFE_FACT_TOTAL_COUNT"].ToString() + "元</td><td>账户扣除：" + ViewData["CHIN_FACT_TOTAL"].ToString() + "元</td>";
                    // Remove drops the final character of CHFE_TIME_S, so a stored list ending in
                    // a separator, such as "P1,P2,", prints as "P1,P2".
                    ViewData["HEAD_LIST"] = ViewData["HEAD_LIST"] + "<td>计费期：" + dr["CHFE_TIME_S"].ToString().Remove(dr["CHFE_TIME_S"].ToString().Length - 1) + "</td></tr>";
                    // HEAD_LIST is appended once per qualifying charge row, so several rows would
                    // stack several headings.
                    ViewData["HEAD_LIST"] = ViewData["HEAD_LIST"] + "<tr style=\"background-color:#DEF0F3\"><td colspan=\"4\">缴费流水号：" + dr["CHIN_SEIRAL"].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;时间：" + dr["CHIN_TIME"].ToString() + "</td></tr><tr><td style=\"height:10px\" colspan=\"4\"></td></tr>";


                }
            }
            return View();
        }
        #endregion

        #region ***************************退费界面相关*********************************

        public ActionResult Charge_Refund()
        {
            return View();
        }

        public ActionResult Charge_Info(string ROOM_CODE)
        {
            //缴费信息
            DataTable dt_CHARGE_INFO_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_INFO_DATA(ROOM_CODE);
            //显示接口数得到的信息
            int TR_Count = 0;
            // Lists every charge record of a room with serial, periods, cash, account total, time,
            // refund state and refund time, and picks the action for each row. For CHIN_TYPE "0"
            // (not refunded), a refund link is offered unless CHARGE_INFO_DATA_NUM for the room
            // and the record's CHIN_TIME is above 0, in which case refund is shown as forbidden.
            // Refunded rows get the refund receipt link in either branch.
            foreach (DataRow dr in dt_CHARGE_INFO_DATA.Rows)
            {
                if (Bll.CommonBll.IPaymentManagement.CHARGE_INFO_DATA_NUM(ROOM_CODE, dr["CHIN_TIME"].ToString())>0)
                {
                    // TR_Count rises in both branches, so the striping follows every record.
                    ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td><lable>" + dr["CHIN_SEIRAL"].ToString() + "</lable></td><td><lable>" + dr["CHFE_TIME_S"].ToString().Remove(dr["CHFE_TIME_S"].ToString().Length - 1).ToString() + "</lable></td><td><lable>" + dr["CHIN_FACT_TOTAL"].ToString() + "</lable></td><td><lable>" + dr["CHIN_ACCO_TOTAL"].ToString() + "</lable></td><td><lable>" + dr["CHIN_TIME"].ToString() + "</lable></td><td><lable>" + (dr["CHIN_TYPE"].ToString() == "0" ? "未退费" : "已退费") + "</lable></td><td><lable>" + dr["BACK_TIME"].ToString() + "</lable>&nbsp;</td><td>" + (dr["CHIN_TYPE"].ToString() == "0" ? "禁止退费" : "<a href=\"javascript:\" onclick=\"Receipt_Page_Show('" + "Receipt_Page_Refund?CHIN_SEIRAL=" + dr["CHIN_SEIRAL"].ToString() + "')\">回单</a>") + "</td></tr>";
                    TR_Count++;
                }
                else
                {
                    // The refund link passes the serial and the encoded room code to
                    // Charge_Refund_Run through Data_Run.
                    ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td><lable>" + dr["CHIN_SEIRAL"].ToString() + "</lable></td><td><lable>" + dr["CHFE_TIME_S"].ToString().Remove(dr["CHFE_TIME_S"].ToString().Length - 1).ToString() + "</lable></td><td><lable>" + dr["CHIN_FACT_TOTAL"].ToString() + "</lable></td><td><lable>" + dr["CHIN_ACCO_TOTAL"].ToString() + "</lable></td><td><lable>" + dr["CHIN_TIME"].ToString() + "</lable></td><td><lable>" + (dr["CHIN_TYPE"].ToString() == "0" ? "未退费" : "已退费") + "</lable></td><td><lable>" + dr["BACK_TIME"].ToString() + "</lable>&nbsp;</td><td>" + (dr["CHIN_TYPE"].ToString() == "0" ? "<a href=\"javascript:\" onclick=\"Data_Run('" + "Charge_Refund_Run?CHIN_SEIRAL=" + dr["CHIN_SEIRAL"].ToString() + "&ROOM_CODE=" + UrlParamForScript(ROOM_CODE.ToString()) + "')\">退费</a>" : "<a href=\"javascript:\" onclick=\"Receipt_Page_Show('" + "Receipt_Page_Refund?CHIN_SEIRAL=" + dr["CHIN_SEIRAL"].ToString() + "')\">回单</a>") + "</td></tr>";
                    TR_Count++;
                }
            }
            return View();
        }

        //执行退费操作
        public string Charge_Refund_Run(string CHIN_SEIRAL, string ROOM_CODE, string Refund_Type)
        {
            // Undoes a charge identified by its serial. Each account draw is given back, the cash
            // credit is taken back when Refund_Type is "0", fee records and meter usage are reset,
            // and the charge is marked refunded. The session check runs first and outside the
            // transaction; a missing session throws on ToString and is reported as a login
            // timeout.
            try
            {
                if (Session["UserID"].ToString() == "")
                {
                    return "登陆超时，请重新登陆";
                }
            }
            catch
            {
                return "登陆超时，请重新登陆";
            }


            try
            {
                // 退费全部写入或全部不写：中途出错时已退的账户不留下，再退一次也不会多退
                using TransactionScope scope = new TransactionScope();
                // A refund runs only while CHIN_TYPE is "0". It is set to "1" at the end in the
                // same transaction, so a second call for the same serial stops here. An unknown
                // serial has no Rows[0], and the resulting exception goes to the catch below.
                if (Bll.CommonBll.IPaymentManagement.CHARGE_INFO_DATA_SEIRAL(CHIN_SEIRAL.ToString()).Rows[0]["CHIN_TYPE"].ToString() != "0")
                {
                    return "退费失败，该账单已退费";
                }
                //首先退小区账户，再退基本账户，再向账户明细中加入记录
                DataTable dt_CHARGE_ACCOUNT_DETAIL_DATA_Return = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_DATA(CHIN_SEIRAL.ToString());
                // Every type "2" draw recorded under the serial is given back to the account it
                // came from, with a type "3" entry that records the new balance.
                foreach (DataRow dr_Return in dt_CHARGE_ACCOUNT_DETAIL_DATA_Return.Rows)
                {
                    if (dr_Return["ACUD_TYPE"].ToString() == "2")
                    {
                        DataTable dt_CHARGE_ACCOUNTS_ACCO_BALANCE = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_ACCO_BALANCE(dr_Return["ACCO_CODE"].ToString());
                        // If the source account returns no row, the amount goes to the room's base
                        // account instead.
                        if (dt_CHARGE_ACCOUNTS_ACCO_BALANCE.Rows.Count <= 0)
                        {
                            //获取基本账户账户编码
                            dt_CHARGE_ACCOUNTS_ACCO_BALANCE = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_DATA_ACCO_TYPE(ROOM_CODE.ToString());                        
                        }
                        double ACCO_BALANCE_S = Convert.ToDouble(dt_CHARGE_ACCOUNTS_ACCO_BALANCE.Rows[0]["ACCO_BALANCE"].ToString());

                        // Example: an item account now at 0 that paid 20 goes back to 20, and a
                        // base account at 95 that paid 10 goes to 105.
                        ACCO_BALANCE_S = Math.Round(ACCO_BALANCE_S + Convert.ToDouble(dr_Return["ACUD_MONEY"].ToString()), 3);
                        Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dt_CHARGE_ACCOUNTS_ACCO_BALANCE.Rows[0]["ACCO_CODE"].ToString(), ACCO_BALANCE_S.ToString());
                        Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dt_CHARGE_ACCOUNTS_ACCO_BALANCE.Rows[0]["ACCO_CODE"].ToString(), CHIN_SEIRAL.ToString(), "3", dr_Return["ACUD_MONEY"].ToString(), ACCO_BALANCE_S.ToString(), Session["UserID"].ToString(), dr_Return["ACUD_MARKET"].ToString());
                    }
                }

                //首先退小区账户，再退基本账户，再向账户明细中加入记录
                foreach (DataRow dr_Return in dt_CHARGE_ACCOUNT_DETAIL_DATA_Return.Rows)
                {
                    // This second pass runs after all draws are restored. With Refund_Type "0",
                    // the type "1" cash credit is subtracted from its account and logged as type
                    // "4"; any other Refund_Type leaves the cash in the account. Continuing the
                    // example, 105 minus cash of 100 leaves 5, the balance before the charge.
                    if (dr_Return["ACUD_TYPE"].ToString() == "1" && Refund_Type.Trim() == "0")
                    {
                        DataTable dt_CHARGE_ACCOUNTS_ACCO_BALANCE = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_ACCO_BALANCE(dr_Return["ACCO_CODE"].ToString());
                        double ACCO_BALANCE_S = Convert.ToDouble(dt_CHARGE_ACCOUNTS_ACCO_BALANCE.Rows[0]["ACCO_BALANCE"].ToString());
                        ACCO_BALANCE_S = Math.Round(ACCO_BALANCE_S - Convert.ToDouble(dr_Return["ACUD_MONEY"].ToString()), 3);
                        Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(dr_Return["ACCO_CODE"].ToString(), ACCO_BALANCE_S.ToString());
                        Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_INST(dr_Return["ACCO_CODE"].ToString(), CHIN_SEIRAL.ToString(), "4", dr_Return["ACUD_MONEY"].ToString(), ACCO_BALANCE_S.ToString(), Session["UserID"].ToString(), dr_Return["ACUD_MARKET"].ToString());
                    }
                }

                //退费操作执行时将收费状态设置成退费状态
                DataTable dt_CHARGE_FEE_DETAIL_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_FEE_DETAIL_DATA(CHIN_SEIRAL.ToString());
                foreach (DataRow dr_FEE_DETAIL in dt_CHARGE_FEE_DETAIL_DATA.Rows)
                {
                    // Fee records go to status "4" with both amounts set to 0, and meter usage
                    // returns to status "1". This reverses the "3" values that Charge_Fee_Run set.
                    Bll.CommonBll.IPaymentManagement.CHARGE_FEE_UPDATE(dr_FEE_DETAIL["CHFE_ID"].ToString(), "0", "0", "4");
                    Bll.CommonBll.IPaymentManagement.METER_DOSAGE_MEOD_STATUS_UPDATE(dr_FEE_DETAIL["MEDO_ID"].ToString(),"1");
                }
                //将账单设置为退费状态
                Bll.CommonBll.IPaymentManagement.CHARGE_INFO_CHIN_TYPE("1", CHIN_SEIRAL.ToString());
                // Commits only after every step. The early already-refunded return and any
                // exception leave the scope uncompleted, so none of the writes are kept.
                scope.Complete();
                return "退费成功" + "," + CHIN_SEIRAL.ToString();
            }
            catch
            {
                return "退费失败，发生异常";
            }
        }

        public ActionResult CHARGE_ACCOUNT_DETAIL_LIST(string CHIN_SEIRAL)
        {
            // Lists every account detail row of a serial, with its item name, its type label from
            // Acud_Type and its amount.
            DataTable dt_CHARGE_ACCOUNT_DETAIL_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_DATA(CHIN_SEIRAL.ToString());
            int TR_Count = 0;
            foreach (DataRow dr in dt_CHARGE_ACCOUNT_DETAIL_DATA.Rows)
            {
                ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (TR_Count % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\"><td><lable>" + dr["CHIT_NAME"].ToString() + "</lable></td><td><lable>" + Acud_Type(dr["ACUD_TYPE"].ToString()).ToString() + "</lable></td><td><lable>" + dr["ACUD_MONEY"].ToString() + "</lable></td></tr>";
                TR_Count++;
            }
            return View();
        }

        public ActionResult Receipt_Page_Refund(string CHIN_SEIRAL)
        {
            // Builds the refund receipt from the serial's charge record and its account detail
            // rows. Only type "3" rows (draws given back to accounts) and type "4" rows (cash
            // taken back) with a positive amount are listed. Each goes in its own column, with its
            // description in brackets.
            DataTable dt_CHARGE_INFO_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_INFO_DATA_SEIRAL(CHIN_SEIRAL.ToString());
            ViewData["CHIN_SEIRAL"] = dt_CHARGE_INFO_DATA.Rows[0]["CHIN_SEIRAL"].ToString();
            ViewData["OWNE_NAME"] = dt_CHARGE_INFO_DATA.Rows[0]["OWNE_NAME"].ToString();
            ViewData["CHFE_TIME_S"] = dt_CHARGE_INFO_DATA.Rows[0]["CHFE_TIME_S"].ToString();
            ViewData["BACK_TIME"] = dt_CHARGE_INFO_DATA.Rows[0]["BACK_TIME"].ToString(); 
            ViewData["CHIN_ACCO_TOTAL"] = dt_CHARGE_INFO_DATA.Rows[0]["CHIN_ACCO_TOTAL"].ToString();

            //读取账户明细表
            DataTable dt_CHARGE_ACCOUNT_DETAIL_DATA = Bll.CommonBll.IPaymentManagement.CHARGE_ACCOUNT_DETAIL_DATA(CHIN_SEIRAL.ToString());
            // Example: type "3" rows of 20 and 10 and a type "4" row of 100 give totals of 30 and
            // 100, and the 100 is also exposed as CHIN_FACT_TOTAL.
            double TOTAL_CHIN_TOTAL = 0;
            double TOTAL_TUIFEI_TOTAL = 0;
            foreach (DataRow dr in dt_CHARGE_ACCOUNT_DETAIL_DATA.Rows)
            {
                if (dr["ACUD_TYPE"].ToString() == "3")
                {
                    if (Convert.ToDouble(dr["ACUD_MONEY"].ToString()) > 0)
                    {
                        ViewData["Page_Data"] = ViewData["Page_Data"] + "<tr style=\"background-color:#FFFFFF\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='#FFFFFF';\"><td>" + dr["CHIT_NAME"].ToString() + "</td><td>" + dr["ACUD_MONEY"].ToString() + "(" + dr["ACUD_MARKET"].ToString() + ")" + "</td><td>--</td></tr>";
                        TOTAL_CHIN_TOTAL = Math.Round(TOTAL_CHIN_TOTAL + Convert.ToDouble(dr["ACUD_MONEY"].ToString()), 3);
                    }
                }
                if (dr["ACUD_TYPE"].ToString() == "4")
                {
                    if (Convert.ToDouble(dr["ACUD_MONEY"].ToString()) > 0)
                    {
                        ViewData["Page_Data"] = ViewData["Page_Data"] + "<tr style=\"background-color:#FFFFFF\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='#FFFFFF';\"><td>" + dr["CHIT_NAME"].ToString() + "</td><td>--</td><td>" + dr["ACUD_MONEY"].ToString() + "(" + dr["ACUD_MARKET"].ToString() + ")" + "</td></tr>";
                        TOTAL_TUIFEI_TOTAL = Math.Round(TOTAL_TUIFEI_TOTAL + Convert.ToDouble(dr["ACUD_MONEY"].ToString()), 3);
                    }
                }
            }
            //现金
            ViewData["CHIN_FACT_TOTAL"] = TOTAL_TUIFEI_TOTAL.ToString();
            // The totals row is appended even when no row qualified, and then shows 0 and 0.
            ViewData["Page_Data"] = ViewData["Page_Data"] + "<tr style=\"background-color:#DEF0F3;\"><td>合计：</td><td>" + TOTAL_CHIN_TOTAL.ToString() + "</td><td>" + TOTAL_TUIFEI_TOTAL.ToString() + "</td></tr>";
            return View();
        }
        #endregion
    }
}
