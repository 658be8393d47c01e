/*
 * Serves the meter administration screens: assigning meters to rooms, maintaining meter types,
 * meter objects, per-area templates and template details, and recording meter readings. Most
 * actions read query or form values and pack them into Meter_Assign, Meter_Type, Meter_Objects or
 * Meter_Dosage entities. They hand these to Bll.CommonBll.IBllMeter and return a view, a JSON
 * Result, a plain string or an HTML fragment. Listing pages build their tables and option lists as
 * HTML strings in ViewData, so the views render markup prepared here. The session value UserID
 * supplies the operator id, and every action except Quick_Meter_Dosage logs failures with its
 * method name and returns a fallback instead of throwing.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Common;
using BDU;
using log4net;
using System.Web.Security;
using BDU.Meter;
using static Bll.CommonBll;


namespace LANRANIA.Controllers
{
    /// <summary>
    /// Holds no instance state of its own: the static logger is its only field, and everything else
    /// comes per request from Request, Session, route or form binding, with results handed to views
    /// through ViewData.
    /// </summary>
    public class MeterController : Controller
    {
         /// <summary>
         /// One logger shared by every controller instance, categorised under this class. Each
         /// catch block passes the method name as a string literal, so renaming an action does not
         /// change the name that appears in its log entries.
         /// </summary>
         private static readonly ILog _logger =
           LogManager.GetLogger(typeof(MeterController));
        /// <summary>
        /// 表计分配
        /// </summary>
        /// <returns></returns>
        //meter/Meter_Assign
     # region 表计分配
        public ActionResult Meter_Assign()
        {
            // Fills two dropdown sources for the assignment page. Meter types come from
            // ParamRelevanceCompanysDDList with the arguments METER_TYPE, METY_CODE and METY_NAME.
            // The remote-reading options come from the SYSTEM_METER / METER_ASSIGN /
            // MEAS_IS_REMOTE entry read by SelectFromXml. Both are wrapped as SelectList on the
            // Value and Text members; any failure redirects to the Error controller's ErrorPage
            // action.
            try
            {
                ViewData["METY_CODE"] = new SelectList(LANRANIA.App_Code.ActionCommon.ParamRelevanceCompanysDDList("METER_TYPE", "METY_CODE", "METY_NAME", ""), "Value", "Text");
                ViewData["MEAS_IS_REMOTE"] = new SelectList(LANRANIA.App_Code.ActionCommon.SelectFromXml("SYSTEM_METER", "METER_ASSIGN", "MEAS_IS_REMOTE"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 树形目录
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        public string Meter_Assign_MD(FormCollection collection)
        {
            // Returns one page of assignment rows as JSON for a POST. Every posted field is copied
            // into a Hashtable, the operator id is added, and the table from GetMeterAssignInfo is
            // converted by Josn.TableToJosnForPage using the page number from indexPage and the
            // fixed SystemConstSet.PAGESIZE.
            try
            {
                Hashtable htFormValue = new Hashtable();
                for (int i = 0; i < collection.AllKeys.Count(); i++)
                {
                    // Each value is URL-decoded here after MVC has already bound it, so it is
                    // decoded a second time. A value that arrives as "a+b" is stored as "a b", and
                    // an encoded percent sequence in the text is expanded again.
                    htFormValue.Add(collection.AllKeys[i], HttpUtility.UrlDecode(collection.GetValue(collection.AllKeys[i]).AttemptedValue.ToString()));
                }

                // Added after the loop with Hashtable.Add, which rejects an existing key. If the
                // form itself posts a field named OPERID, this call throws and the request ends in
                // the empty-page fallback. A session without UserID throws a
                // NullReferenceException and reaches the same fallback.
                htFormValue.Add("OPERID", Session["UserID"].ToString());

                // indexPage is read raw, without the URL-decoding applied to the hashtable copy.
                // int.Parse throws on a missing, empty or non-numeric value, for example "abc",
                // and the catch then returns the empty page.
                string indexPage = collection.GetValue("indexPage").AttemptedValue.ToString();
                return Josn.TableToJosnForPage(Bll.CommonBll.IBllMeter.GetMeterAssignInfo(htFormValue, int.Parse(indexPage), LANRANIA.App_Code.SystemConstSet.PAGESIZE));

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_MD"), ex);
                // Fallback text with a zero total and an empty root list, so the caller receives
                // an empty page in the same paging shape instead of an error.
                return "{totalProperty:0,root:[]}";
            }
        }


        /// <summary>
        /// 批量增加表计
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Assign_All_Add()
        {
            // Prepares the batch-add form in the shared Meter_Assign_Page view. It needs
            // PAGE_TYPE, ROOM_CODE and AREA_CODE in the post; a missing one gives null from
            // Request.Form, and ToString then throws.
            try
            {
                string PAGE_TYPE = Request.Form["PAGE_TYPE"].ToString();

                // 当前房屋编号
                char[] split = { System.Convert.ToChar(",") };
                ViewData["ROOM_CODE_ALL"] = Request.Form["ROOM_CODE"].ToString();
                // The count is the number of comma-separated parts of ROOM_CODE. "R1,R2,R3" gives
                // "3", "R1,R2," gives "3" because the trailing empty part counts, and an empty
                // string gives "1" because Split returns one empty element.
                ViewData["ROM_CODE_COUNT"] = Request.Form["ROOM_CODE"].ToString().Split(split).Length.ToString();


                // 表计模板
                DataTable Meter_Moulds_Data = Bll.CommonBll.IBllMeter.Meter_Moulds_Data(Request.Form["AREA_CODE"].ToString());
                // The option list starts with a preselected placeholder, then one option per
                // template row with MEMO_CODE as value and MEMO_NAME as text. ViewData holds
                // object, so each + concatenates the stored string with the new markup.
                ViewData["METER_MOULDS"] = "<option value=\"\" selected=\"selected\">== 请选择类别 ==</option>";
                foreach (DataRow D_ROW in Meter_Moulds_Data.Rows)
                {
                    // The loop appends into ViewData directly. After N template rows the entry
                    // holds the placeholder plus N options, in the order the business layer
                    // returned them.
                    ViewData["METER_MOULDS"] = ViewData["METER_MOULDS"] +
                        "<option value=\"" + D_ROW["MEMO_CODE"].ToString() + "\">" + D_ROW["MEMO_NAME"].ToString() + "</option>";
                }

                // 表计安装位置
                DataTable Param_Site_Type_Data = Bll.CommonBll.IBllMeter.Param_Site_Type_Data();
                ViewData["PARAM_SITE_TYPE"] = "<option value=\"\" selected=\"selected\">== 请选择类别 ==</option>";
                foreach (DataRow D_ROW in Param_Site_Type_Data.Rows)
                {
                    ViewData["PARAM_SITE_TYPE"] = ViewData["PARAM_SITE_TYPE"] +
                        "<option value=\"" + D_ROW["SITY_CODE"].ToString() + "\">" + D_ROW["SITY_NAME"].ToString() + "</option>";
                }
                // Page_Name is assigned last, so if any lookup above throws, the view is rendered
                // without it.
                ViewData["Page_Name"] = PAGE_TYPE;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_All_Add"), ex);
                // On failure the same view is returned rather than a redirect, so the page renders
                // with whichever ViewData entries were set before the exception.
                return View("Meter_Assign_Page");
            }
            return View("Meter_Assign_Page");
        }

        /// <summary>
        /// 批量增加表计运行
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Assign_All_Add_Run()
        {
            // Adds one meter from the *_D form fields and answers with the Result as JSON. Its
            // MEAS_ID comes from OLD_MEAS_ID, and its failure message speaks of replacing a meter.
            // Change_Meter_Page places OLD_MEAS_ID and ROOM_CODE_D in ViewData under the same
            // names this action reads from the form.
            Result RESULT_INFO = new Result();
            try
            {
                // Every field read in this block must be present in the post. A missing one makes
                // Request.Form return null, Trim throws, and the catch answers with Flag false and
                // the failure message.
                string OLD_MEAS_ID = Request.Form["OLD_MEAS_ID"].Trim();
                string MEMO_CODE = Request.Form["MEMO_CODE_D"].Trim();
                string DETAIL_CODE = Request.Form["DETAIL_CODE_D"].Trim();
                string SITY_CODE = Request.Form["SITY_CODE_D"].Trim();
                string MEAS_INIT_READ_NUM = Request.Form["MEAS_INIT_READ_NUM_D"].Trim();
                string MEAS_METER_STATUS = Request.Form["MEAS_METER_STATUS_D"].Trim();
                string MEAS_TIME = Request.Form["MEAS_TIME_D"].Trim();
                string MEAS_IS_REMOTE = Request.Form["MEAS_IS_REMOTE_D"].Trim();
                string MEAS_REMOTE_TYPE = Request.Form["MEAS_REMOTE_TYPE_D"].Trim();
                string MEAS_COLLECTOR_CODE = Request.Form["MEAS_COLLECTOR_CODE_D"].Trim();
                string MEAS_CHANNEL_NO = Request.Form["MEAS_CHANNEL_NO_D"].Trim();
                string MEAS_CODE = Request.Form["MEAS_CODE_D"].Trim();
                string END_MEAS_CODE = Request.Form["End_MEAS_CODE_D"].Trim();
                string MEAS_PASSWORD = Request.Form["MEAS_PASSWORD_D"].Trim();
                string MEAS_MARKET = Request.Form["MEAS_MARKET_D"].Trim();
                string ROOM_CODE_ALL = Request.Form["ROOM_CODE_D"].Trim();

                Meter_Assign MASSIGN = new Meter_Assign();
                MASSIGN.MEAS_ID = OLD_MEAS_ID;
                MASSIGN.ROOM_CODE = ROOM_CODE_ALL;
                // METY_CODE and MEOB_CODE are taken from the chosen template detail, not from the
                // form. The detail list is queried twice, once per column. If DETAIL_CODE matches
                // no row, Rows[0] throws IndexOutOfRangeException and the catch path answers with
                // the failure message.
                MASSIGN.METY_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["METY_CODE"].ToString();
                MASSIGN.MEOB_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["MEOB_CODE"].ToString();
                MASSIGN.SITY_CODE = SITY_CODE;
                MASSIGN.MEAS_INIT_READ_NUM = MEAS_INIT_READ_NUM;
                MASSIGN.MEAS_METER_STATUS = MEAS_METER_STATUS;
                MASSIGN.MEAS_TIME = MEAS_TIME;
                MASSIGN.MEAS_IS_REMOTE = MEAS_IS_REMOTE;
                MASSIGN.MEAS_REMOTE_TYPE = MEAS_REMOTE_TYPE;
                MASSIGN.MEAS_COLLECTOR_CODE = MEAS_COLLECTOR_CODE;
                MASSIGN.MEAS_CHANNEL_NO = MEAS_CHANNEL_NO;
                MASSIGN.MEAS_CODE = MEAS_CODE;
                MASSIGN.MEAS_PASSWORD = MEAS_PASSWORD;
                MASSIGN.MEAS_MARKET = MEAS_MARKET;
                MASSIGN.DETAIL_CODE = DETAIL_CODE;

                // RESULT_INFO is replaced by the business layer's Result. Because this is the last
                // step in the try, an exception anywhere earlier leaves the fresh instance from
                // the top of the method, which the catch then marks as failed.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Add(MASSIGN);
            }

            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_All_Add_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择的表具换表失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 批量增加表计（树形）
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult MeterAssignAllAddRun()
        {
            // POST-only batch add from the tree page. It reads the same *_D fields as
            // Meter_Assign_All_Add_Run except that OBJ_FLAG replaces OLD_MEAS_ID. MEAS_ID is left
            // unset on the entity, and OBJ_FLAG is passed alongside it to
            // IBllMeter.MeterAssignAllAddRun.
            Result RESULT_INFO = new Result();
            try
            {
                string OBJ_FLAG = Request.Form["OBJ_FLAG"].Trim();
                string MEMO_CODE = Request.Form["MEMO_CODE_D"].Trim();
                string DETAIL_CODE = Request.Form["DETAIL_CODE_D"].Trim();
                string SITY_CODE = Request.Form["SITY_CODE_D"].Trim();
                string MEAS_INIT_READ_NUM = Request.Form["MEAS_INIT_READ_NUM_D"].Trim();
                string MEAS_METER_STATUS = Request.Form["MEAS_METER_STATUS_D"].Trim();
                string MEAS_TIME = Request.Form["MEAS_TIME_D"].Trim();
                string MEAS_IS_REMOTE = Request.Form["MEAS_IS_REMOTE_D"].Trim();
                string MEAS_REMOTE_TYPE = Request.Form["MEAS_REMOTE_TYPE_D"].Trim();
                string MEAS_COLLECTOR_CODE = Request.Form["MEAS_COLLECTOR_CODE_D"].Trim();
                string MEAS_CHANNEL_NO = Request.Form["MEAS_CHANNEL_NO_D"].Trim();
                string MEAS_CODE = Request.Form["MEAS_CODE_D"].Trim();
                string END_MEAS_CODE = Request.Form["End_MEAS_CODE_D"].Trim();
                string MEAS_PASSWORD = Request.Form["MEAS_PASSWORD_D"].Trim();
                string MEAS_MARKET = Request.Form["MEAS_MARKET_D"].Trim();
                string ROOM_CODE_ALL = Request.Form["ROOM_CODE_D"].Trim();

                Meter_Assign MASSIGN = new Meter_Assign();

                MASSIGN.ROOM_CODE = ROOM_CODE_ALL;
                // Same derivation as the single add: type and object codes come from the first row
                // of the template detail. An unknown DETAIL_CODE throws here, before anything is
                // sent to the business layer.
                MASSIGN.METY_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["METY_CODE"].ToString();
                MASSIGN.MEOB_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["MEOB_CODE"].ToString();
                MASSIGN.SITY_CODE = SITY_CODE;
                MASSIGN.MEAS_INIT_READ_NUM = MEAS_INIT_READ_NUM;
                MASSIGN.MEAS_METER_STATUS = MEAS_METER_STATUS;
                MASSIGN.MEAS_TIME = MEAS_TIME;
                MASSIGN.MEAS_IS_REMOTE = MEAS_IS_REMOTE;
                MASSIGN.MEAS_REMOTE_TYPE = MEAS_REMOTE_TYPE;
                MASSIGN.MEAS_COLLECTOR_CODE = MEAS_COLLECTOR_CODE;
                MASSIGN.MEAS_CHANNEL_NO = MEAS_CHANNEL_NO;
                MASSIGN.MEAS_CODE = MEAS_CODE;
                MASSIGN.MEAS_PASSWORD = MEAS_PASSWORD;
                MASSIGN.MEAS_MARKET = MEAS_MARKET;
                MASSIGN.DETAIL_CODE = DETAIL_CODE;

                // The business layer receives OBJ_FLAG and the entity separately. How the flag and
                // ROOM_CODE select the target rooms is decided there, not in this action.
                RESULT_INFO = Bll.CommonBll.IBllMeter.MeterAssignAllAddRun(OBJ_FLAG, MASSIGN);
            }

            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "MeterAssignAllAddRun"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择的节点的批量增加表具失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }



        /// <summary>
        /// 批量删除表计
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Assign_All_Del_Run()
        {
            Result RESULT_INFO = new Result();
            try
            {
                // Batch delete by room list and template detail: the two-argument Meter_Assign_Del
                // overload receives the room codes first and the detail code second. Both fields
                // must be posted, or Trim throws and the JSON reports failure.
                string DETAIL_CODE = Request.Form["DETAIL_CODE_D"].Trim();
                string ROOM_CODE_ALL = Request.Form["ROOM_CODE_D"].Trim();
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Del(ROOM_CODE_ALL, DETAIL_CODE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_All_Del_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择套户的表具批量删除失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 删除表计
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Assign_Del_Run(string MEAS_ID)
        {
            Result RESULT_INFO = new Result();
            try
            {
                // Single delete through the one-argument overload. MEAS_ID is filled by MVC
                // binding from the route, query or form; an absent value is passed through as
                // null.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Del(MEAS_ID);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_Del_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择的表具删除失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }


        /// <summary>
        /// 表计批量修改
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Assign_All_Edit_Run()
        {
            Result RESULT_INFO = new Result();
            try
            {
                // Batch edit. The new detail determines the type and object codes, as in the add
                // actions. The rows to change are described by the ROOM_CODE and OLD_DETAIL_CODE
                // arguments of the three-argument Meter_Assign_Edit, while MEAS_ID and ROOM_CODE
                // on the entity stay unset.
                string OLD_MEMO_CODE = Request.Form["OLD_MEMO_CODE_D"].Trim();
                string OLD_DETAIL_CODE = Request.Form["OLD_DETAIL_CODE_D"].Trim();
                string MEMO_CODE = Request.Form["MEMO_CODE_D"].Trim();
                string DETAIL_CODE = Request.Form["DETAIL_CODE_D"].Trim();
                string SITY_CODE = Request.Form["SITY_CODE_D"].Trim();
                string MEAS_INIT_READ_NUM = Request.Form["MEAS_INIT_READ_NUM_D"].Trim();
                string MEAS_METER_STATUS = Request.Form["MEAS_METER_STATUS_D"].Trim();
                string MEAS_TIME = Request.Form["MEAS_TIME_D"].Trim();
                string MEAS_IS_REMOTE = Request.Form["MEAS_IS_REMOTE_D"].Trim();
                string MEAS_REMOTE_TYPE = Request.Form["MEAS_REMOTE_TYPE_D"].Trim();
                string MEAS_PASSWORD = Request.Form["MEAS_PASSWORD_D"].Trim();
                string MEAS_COLLECTOR_CODE = Request.Form["MEAS_COLLECTOR_CODE_D"].Trim();
                string MEAS_CHANNEL_NO = Request.Form["MEAS_CHANNEL_NO_D"].Trim();
                string MEAS_MARKET = Request.Form["MEAS_MARKET_D"].Trim();
                string ROOM_CODE = Request.Form["ROOM_CODE_D"].Trim();

                Meter_Assign MASSIGN = new Meter_Assign();
                // The detail list is queried twice here too. An unknown DETAIL_CODE throws
                // IndexOutOfRangeException, which yields Flag false with the edit failure message.
                MASSIGN.METY_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["METY_CODE"].ToString();
                MASSIGN.MEOB_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["MEOB_CODE"].ToString();
                MASSIGN.SITY_CODE = SITY_CODE;
                MASSIGN.MEAS_INIT_READ_NUM = MEAS_INIT_READ_NUM;
                MASSIGN.MEAS_METER_STATUS = MEAS_METER_STATUS;
                MASSIGN.MEAS_TIME = MEAS_TIME;
                MASSIGN.MEAS_IS_REMOTE = MEAS_IS_REMOTE;
                MASSIGN.MEAS_REMOTE_TYPE = MEAS_REMOTE_TYPE;
                MASSIGN.MEAS_PASSWORD = MEAS_PASSWORD;
                MASSIGN.MEAS_COLLECTOR_CODE = MEAS_COLLECTOR_CODE;
                MASSIGN.MEAS_CHANNEL_NO = MEAS_CHANNEL_NO;
                MASSIGN.MEAS_MARKET = MEAS_MARKET;
                MASSIGN.DETAIL_CODE = DETAIL_CODE;

                // The argument order matters for this overload: entity first, then the room codes,
                // then the old detail code.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Edit(MASSIGN, ROOM_CODE.ToString(), OLD_DETAIL_CODE.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_All_Edit_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择的表具修改失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 表计修改
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Assign_Edit_Run()
        {
            Result RESULT_INFO = new Result();
            try
            {
                // Single edit. Unlike the batch actions, METY_CODE and MEOB_CODE are copied
                // straight from the form rather than derived from DETAIL_CODE, so whatever the
                // page posts is stored even when it differs from the detail's own codes.
                Meter_Assign Edit_Info = new Meter_Assign();
                Edit_Info.MEAS_ID = Request.Form["MEAS_ID_D"].Trim();
                Edit_Info.DETAIL_CODE = Request.Form["DETAIL_CODE_D"].Trim();
                Edit_Info.SITY_CODE = Request.Form["SITY_CODE_D"].Trim();
                Edit_Info.METY_CODE = Request.Form["METY_CODE_D"].Trim();
                Edit_Info.MEOB_CODE = Request.Form["MEOB_CODE_D"].Trim();
                Edit_Info.MEAS_INIT_READ_NUM = Request.Form["MEAS_INIT_READ_NUM_D"].Trim();
                Edit_Info.MEAS_METER_STATUS = Request.Form["MEAS_METER_STATUS_D"].Trim();
                Edit_Info.MEAS_TIME = Request.Form["MEAS_TIME_D"].Trim();
                Edit_Info.MEAS_IS_REMOTE = Request.Form["MEAS_IS_REMOTE_D"].Trim();
                Edit_Info.MEAS_REMOTE_TYPE = Request.Form["MEAS_REMOTE_TYPE_D"].Trim();
                Edit_Info.MEAS_COLLECTOR_CODE = Request.Form["MEAS_COLLECTOR_CODE_D"].Trim();
                Edit_Info.MEAS_CHANNEL_NO = Request.Form["MEAS_CHANNEL_NO_D"].Trim();
                Edit_Info.MEAS_PASSWORD = Request.Form["MEAS_PASSWORD_D"].Trim();
                Edit_Info.MEAS_MARKET = Request.Form["MEAS_MARKET_D"].Trim();
                // The one-argument Meter_Assign_Edit overload identifies the meter by
                // Edit_Info.MEAS_ID, which comes from the MEAS_ID_D field.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Edit(Edit_Info);
            }

            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_Edit_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择的表具修改失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 查询表底码是否存在
        /// </summary>
        /// <returns></returns>
        public string Find_Meas_Code()
        {
            try
            {
                // Checks whether a start/end meter code range is free. The answer is one of three
                // plain strings: "OK", the occupied message, or the invalid-input message.
                string MEAS_CODE = Request.Form["MEAS_CODE_D"].Trim();
                string END_MEAS_CODE = Request.Form["End_MEAS_CODE_D"].Trim();


                // Both bounds go through Convert.ToInt32. For example, "100" and "120" call
                // FIND_MEAS_CODE(100, 120), and a reply whose text is "ERROR" gives the occupied
                // message while any other reply gives "OK". An empty or non-numeric bound throws
                // FormatException, and a bound beyond Int32, such as "3000000000", throws
                // OverflowException.
                if (Bll.CommonBll.IBllMeter.FIND_MEAS_CODE(Convert.ToInt32(MEAS_CODE), Convert.ToInt32(END_MEAS_CODE)).ToString() == "ERROR")
                {
                    return "起止范围内已被占用";
                }
                else
                {
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Find_Meas_Code"), ex);
                // Every exception ends here, including a missing form field, a conversion failure
                // or a business-layer error, so the caller cannot tell these apart from the reply.
                return "输入内容不合法";
            }
        }

        /// <summary>
        /// 旧表修改表计类型 明细
        /// </summary>
        /// <returns></returns>
        public string Old_Meter_Mould_Detail_Data(string MEMO_CODE)
        {
            try
            {
                // Returns option markup for the details of one template, for insertion by the
                // calling page. MEMO_CODE.Trim throws on a null code, and any exception returns an
                // empty string rather than markup.
                DataTable Mould_Detail_Info = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Data(MEMO_CODE.Trim());
                // 表类型
                if (Mould_Detail_Info.Rows.Count > 0)
                {
                    // This variant marks the placeholder as selected. Meter_Mould_Detail_Data and
                    // Meter_Mould_Detail_Show_Data build the same list without that attribute.
                    // Each detail becomes an option with DETAIL_CODE as value and MEMD_NAME as
                    // text.
                    string Mould_Detail = "<option value=\"\" selected=\"selected\">== 请选择类别 ==</option>";
                    foreach (DataRow DRow in Mould_Detail_Info.Rows)
                    {
                        Mould_Detail = Mould_Detail + "<option value=\"" + DRow["DETAIL_CODE"].ToString() + "\">" + DRow["MEMD_NAME"].ToString() + "</option>";
                    }
                    return Mould_Detail;
                }
                else
                {
                    // With no details, the reply is the placeholder alone and it is not marked
                    // selected, unlike the non-empty branch.
                    return "<option value=\"\">== 请选择类别 ==</option>";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Old_Meter_Mould_Detail_Data"), ex);
                return string.Empty;
            }
        }


        /// <summary>
        /// 表计修改表计类型 明细
        /// </summary>
        /// <returns></returns>
        public string Meter_Mould_Detail_Data(string MEMO_CODE)
        {
            try
            {
                DataTable Mould_Detail_Info = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Data(MEMO_CODE.Trim());
                // 表类型
                if (Mould_Detail_Info.Rows.Count > 0)
                {
                    // Same lookup and markup as Old_Meter_Mould_Detail_Data, except that the
                    // placeholder is not preselected. A template with two details yields three
                    // options: the placeholder followed by the two details in returned order.
                    string Mould_Detail = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow DRow in Mould_Detail_Info.Rows)
                    {
                        Mould_Detail = Mould_Detail + "<option value=\"" + DRow["DETAIL_CODE"].ToString() + "\">" + DRow["MEMD_NAME"].ToString() + "</option>";
                    }
                    return Mould_Detail;
                }
                else
                {
                    return "<option value=\"\">== 请选择类别 ==</option>";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Mould_Detail_Data"), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 修改 表计类型
        /// </summary>
        /// <returns></returns>
        public string Meter_Mould_Detail_Show_Data(string MEMO_CODE)
        {
            try
            {
                DataTable Mould_Detail_Info = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Data(MEMO_CODE.Trim());
                // 表类型
                if (Mould_Detail_Info.Rows.Count > 0)
                {
                    // Produces output identical to Meter_Mould_Detail_Data, in both the non-empty
                    // and the empty case; only the name written to the log differs.
                    string Mould_Detail = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow DRow in Mould_Detail_Info.Rows)
                    {
                        Mould_Detail = Mould_Detail + "<option value=\"" + DRow["DETAIL_CODE"].ToString() + "\">" + DRow["MEMD_NAME"].ToString() + "</option>";
                    }
                    return Mould_Detail;
                }
                else
                {
                    return "<option value=\"\">== 请选择类别 ==</option>";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Mould_Detail_Show_Data"), ex);
                return string.Empty;
            }
        }


        /// <summary>
        /// 修改 表计类型
        /// </summary>
        /// <returns></returns>
        public string R_METER_TYPE(string DETAIL_CODE)
        {
            try
            {
                // Resolves the detail to its METY_CODE, then looks that type up to build one
                // preselected option with the HTML-encoded type name. That means three queries,
                // because Meter_Type_Data is called once for the code and once for the name. A
                // missing detail or type row throws, and the reply is an empty string.
                string METY_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["METY_CODE"].ToString();
                // 表类型
                return "<option value=\"" + Bll.CommonBll.IBllMeter.Meter_Type_Data(METY_CODE).Rows[0]["METY_CODE"].ToString() + "\" selected=\"selected\">" +
                            HttpUtility.HtmlEncode(Bll.CommonBll.IBllMeter.Meter_Type_Data(METY_CODE).Rows[0]["METY_NAME"].ToString()) + "</option>";
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "R_METER_TYPE"), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 修改 表计类型
        /// </summary>
        /// <returns></returns>
        public string R_METER_OBJECTS(string DETAIL_CODE)
        {
            try
            {
                // Same two-step resolution as R_METER_TYPE, but for the object: the detail gives
                // MEOB_CODE, and Meter_Objects_Data, called twice, supplies the code and name of
                // the single preselected option.
                string MEOB_CODE = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_List(DETAIL_CODE).Rows[0]["MEOB_CODE"].ToString();

                // 表类型
                return "<option value=\"" + Bll.CommonBll.IBllMeter.Meter_Objects_Data(MEOB_CODE).Rows[0]["MEOB_CODE"].ToString() + "\" selected=\"selected\">" +
                            Bll.CommonBll.IBllMeter.Meter_Objects_Data(MEOB_CODE).Rows[0]["MEOB_NAME"].ToString() + "</option>";
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "R_METER_OBJECTS"), ex);
                return string.Empty;
            }
        }


        #endregion
        #region 表计类型

        public ActionResult Meter_Type()
        {

            try
            {
                // The add form's dropdown is filled from ParamRelevanceCompanysDDList with
                // METER_OBJECTS, MEOB_CODE and MEOB_NAME, although it is stored under the
                // METY_TYPE key.
                ViewData["METY_TYPE"] = new SelectList(LANRANIA.App_Code.ActionCommon.ParamRelevanceCompanysDDList("METER_OBJECTS", "MEOB_CODE", "MEOB_NAME", ""), "Value", "Text");
                DataTable e_Info = Bll.CommonBll.IBllMeter.Meter_Type_Data();
                // RowCount drives the zebra colouring. Even rows use #DEF0F3 and odd rows #FFFFFF,
                // the hover colour is #A8DEEA, and mouseout restores the row's own colour. The
                // third type, with RowCount 2, is therefore #DEF0F3.
                int RowCount = 0;
                // Each type produces two table rows: a visible display row with id
                // Meter_Type_Data_TR_<code> and a hidden edit row with id
                // Meter_Type_Edit_TR_<code>. ThisList starts as null, and object + string treats
                // null as empty, so the first append needs no initialisation.
                foreach (DataRow turnRow in e_Info.Rows)
                {
                    // 查询明细
                    ViewData["ThisList"] = ViewData["ThisList"] +
                        "<tr id=\"Meter_Type_Data_TR_" + turnRow["METY_CODE"].ToString() + "\" style=\"background-color:" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "';\">" +
                        "<td>" +
                            "<label>" + turnRow["METY_CODE"].ToString() + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + HttpUtility.HtmlEncode(turnRow["METY_NAME"].ToString()) + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + HttpUtility.HtmlEncode(turnRow["MEOB_NAME"].ToString()) + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + HttpUtility.HtmlEncode(turnRow["METY_MODEL"].ToString()) + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + HttpUtility.HtmlEncode(turnRow["METY_SPECS"].ToString()) + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + turnRow["METY_MULTIPLYING_FACTOR"].ToString() + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + turnRow["METY_INT_RANGE"].ToString() + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + turnRow["METY_DEC_RANGE"].ToString() + "</label>" +
                        "</td>" +
                        //每行添加编辑按钮
                        "<td>" +
                        "<a id=\"Meter_Type_Edit\" href=\"javascript:\"  class=\"link_x\"" +

                        "  onclick=\"display_edit('" + HttpUtility.UrlEncode(turnRow["METY_CODE"].ToString()).ToString() + "')\">编 辑</a>" +
                        "&nbsp;&nbsp;&nbsp;&nbsp" +

                        //每行添加删除按钮
                        "<a id=\"Meter_Type_Del\"  class=\"link_redx\"" +
                        "  href=\"javascript:\" onclick=\"display_del('" + HttpUtility.UrlEncode(turnRow["METY_CODE"].ToString()).ToString() + "')\">删 除</a>" +
                        "</td>";
                    // The display row's closing tag is appended separately from its cells. Any
                    // cell added later must go before this append.
                    ViewData["ThisList"] = ViewData["ThisList"] +
                    "</tr>";


                    // The edit row carries code, name and object as hidden inputs beside plain
                    // text, so they are shown but not editable. The input ids and names are
                    // suffixed with METY_CODE so that each type's fields are distinct on one page.
                    ViewData["ThisList"] = ViewData["ThisList"] +
                        "<tr id=\"Meter_Type_Edit_TR_" + turnRow["METY_CODE"].ToString() + "\" style=\"display:none\">" +
                        //编辑部分开始
                        "<td><input id=\"METY_CODE_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_CODE_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + turnRow["METY_CODE"].ToString() + "\"" +
                        " readonly=\"readonly\" type=\"hidden\" class=\"input_150\" style=\"width: 100px\" />" + turnRow["METY_CODE"].ToString() + "</td>";

                    ViewData["ThisList"] = ViewData["ThisList"] +

                        "<td><input id=\"METY_NAME_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_NAME_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + HttpUtility.HtmlEncode(turnRow["METY_NAME"].ToString()) + "\"" +
                        " readonly=\"readonly\" type=\"hidden\" class=\"input_150\" style=\"width: 100px\" />" + HttpUtility.HtmlEncode(turnRow["METY_NAME"].ToString()) + "</td>" +

                        "<td><input id=\"METY_TYPE_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_TYPE_E_" + turnRow["METY_CODE"].ToString() + "\" readonly=\"readonly\" value=\"" + HttpUtility.HtmlEncode(turnRow["MEOB_NAME"].ToString()) + "\"" +
                        " type=\"hidden\" class=\"input_150\" style=\"width: 100px\">" + HttpUtility.HtmlEncode(turnRow["MEOB_NAME"].ToString()) + "</td>" +

                        "<td><input id=\"METY_MODEL_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_MODEL_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + HttpUtility.HtmlEncode(turnRow["METY_MODEL"].ToString()) + "\"" +
                        " type=\"text\" class=\"input_150\" style=\"width: 100px\" /></td>";

                    // Specs, multiplying factor and the integer and decimal ranges are editable
                    // text inputs. The last three are flagged with the needinput asterisk, and the
                    // model input appended just before is also editable.
                    ViewData["ThisList"] = ViewData["ThisList"] +

                        "<td><input id=\"METY_SPECS_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_SPECS_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + HttpUtility.HtmlEncode(turnRow["METY_SPECS"].ToString()) + "\"" +
                        " type=\"text\" class=\"input_150\" style=\"width: 100px\" /></td>" +

                        "<td><input id=\"METY_MULTIPLYING_FACTOR_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_MULTIPLYING_FACTOR_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + turnRow["METY_MULTIPLYING_FACTOR"].ToString() + "\"" +
                        " type=\"text\" class=\"input_150\" style=\"width: 100px\" /><span class=\"needinput\">*</span></td>" +

                        "<td><input id=\"METY_INT_RANGE_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + turnRow["METY_INT_RANGE"].ToString() + "\"" +
                        " class=\"input_150\" name=\"METY_INT_RANGE_E_" + turnRow["METY_CODE"].ToString() + "\" type=\"text\" style=\"width: 100px\" /><span class=\"needinput\">*</span></td>" +

                        "<td><input id=\"METY_DEC_RANGE_E_" + turnRow["METY_CODE"].ToString() + "\" name=\"METY_DEC_RANGE_E_" + turnRow["METY_CODE"].ToString() + "\" value=\"" + turnRow["METY_DEC_RANGE"].ToString() + "\"" +
                        " type=\"text\" class=\"input_150\" style=\"width: 100px\" /><span class=\"needinput\">*</span></td>";
                    // The save and cancel links call edit_run and display_edit_clear with the
                    // URL-encoded code. HttpUtility.UrlEncode turns a space into "+", so a code "A
                    // 1" is passed as "A+1".
                    ViewData["ThisList"] = ViewData["ThisList"] +

                        "<td><a href=\"javascript:\" class=\"link_x\" id=\"Meter_Type_Edit_Save\" name=\"Edit_Save\" onclick=\"edit_run('" + HttpUtility.UrlEncode(turnRow["METY_CODE"].ToString()).ToString() + "')\">保 存</a>" +
                        "&nbsp;&nbsp;" +
                        "<a href=\"javascript:\" class=\"link_redx\"  id=\"Meter_Type_Edit_Clear\" name=\"Edit_Clear\" onclick=\"display_edit_clear('" + HttpUtility.UrlEncode(turnRow["METY_CODE"].ToString()).ToString() + "')\">取 消</a>" +
                        "</td>" +
                        "</tr>";
                    // The counter advances once per type, not once per tr, so a display row and
                    // its hidden edit row share the same parity.
                    RowCount += 1;
                }
                // ListCount is the number of types. With zero rows the loop never runs and
                // ThisList stays unset.
                ViewData["ListCount"] = e_Info.Rows.Count.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Type"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <returns></returns>
        public string Meter_Type_Add_Run()
        {
            try
            {
                // Returns the business layer's reply text unchanged. Meter_Type_Submit returns
                // null when a form field is missing, and that null is what gets passed to
                // Meter_Type_Add.
                return Bll.CommonBll.IBllMeter.Meter_Type_Add(Meter_Type_Submit());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Type_Add_Run"), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <returns></returns>
        public string Meter_Type_Edit_Run()
        {
            try
            {
                // Editing builds its entity with the same Meter_Type_Submit as adding, so it reads
                // the unsuffixed field names METY_CODE, METY_NAME and so on, not the suffixed ids
                // in the edit row.
                return Bll.CommonBll.IBllMeter.Meter_Type_Edit(Meter_Type_Submit());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Type_Edit_Run"), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public string Meter_Type_Del_Run(string METY_CODE)
        {
            try
            {
                // Deletes by the bound METY_CODE and returns the business reply. A thrown
                // exception yields an empty string instead.
                return Bll.CommonBll.IBllMeter.Meter_Type_Del(METY_CODE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Type_Del_Run"), ex);
                return string.Empty;
            }
        }

        public void Meter_Type_PageData(string METY_CODE)
        {
            try
            {
                // Copies the first row for one type into ViewData. A code with no row throws at
                // Rows[0], which is only logged, and the method returns nothing either way.
                DataTable e_info = Bll.CommonBll.IBllMeter.Meter_Type_Data(METY_CODE.ToString());
                ViewData["METY_CODE"] = e_info.Rows[0]["METY_CODE"].ToString();
                ViewData["METY_NAME"] = e_info.Rows[0]["METY_NAME"].ToString();
                // METY_TYPE codes "0" to "3" are mapped to display labels by separate ifs. Any
                // other value, including empty, leaves ViewData["METY_TYPE"] unset.
                if (e_info.Rows[0]["METY_TYPE"].ToString() == "0")
                {
                    ViewData["METY_TYPE"] = "水";
                }
                if (e_info.Rows[0]["METY_TYPE"].ToString() == "1")
                {
                    ViewData["METY_TYPE"] = "电";
                }
                if (e_info.Rows[0]["METY_TYPE"].ToString() == "2")
                {
                    ViewData["METY_TYPE"] = "气";
                }
                if (e_info.Rows[0]["METY_TYPE"].ToString() == "3")
                {
                    ViewData["METY_TYPE"] = "热";
                }
                ViewData["METY_MODEL"] = e_info.Rows[0]["METY_MODEL"].ToString();
                ViewData["METY_SPECS"] = e_info.Rows[0]["METY_SPECS"].ToString();
                ViewData["METY_MULTIPLYING_FACTOR"] = e_info.Rows[0]["METY_MULTIPLYING_FACTOR"].ToString();
                ViewData["METY_INT_RANGE"] = e_info.Rows[0]["METY_INT_RANGE"].ToString();
                ViewData["METY_DEC_RANGE"] = e_info.Rows[0]["METY_DEC_RANGE"].ToString();

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Type_PageData"), ex);
            }
        }

        /// <summary>
        /// 提交实体类
        /// </summary>
        /// <returns></returns>
        public Meter_Type Meter_Type_Submit()
        {
            try
            {
                // Builds the entity from eight trimmed form fields. A missing field makes
                // Request.Form return null and Trim throw, and the catch then returns null after
                // logging.
                Meter_Type e_info = new Meter_Type();
                e_info.METY_CODE = Request.Form["METY_CODE"].Trim();
                e_info.METY_NAME = Request.Form["METY_NAME"].Trim();
                e_info.METY_TYPE = Request.Form["METY_TYPE"].Trim();
                e_info.METY_MODEL = Request.Form["METY_MODEL"].Trim();
                e_info.METY_SPECS = Request.Form["METY_SPECS"].Trim();
                e_info.METY_MULTIPLYING_FACTOR = Request.Form["METY_MULTIPLYING_FACTOR"].Trim();
                e_info.METY_INT_RANGE = Request.Form["METY_INT_RANGE"].Trim();
                e_info.METY_DEC_RANGE = Request.Form["METY_DEC_RANGE"].Trim();
                return e_info;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Type_Submit"), ex);
                return null;
            }
        }

        #endregion
        #region 表计对象

        public ActionResult Meter_Objects()
        {
            try
            {
                // The same table pattern as Meter_Type, with one zebra row per object, its code
                // and name, and a delete link. No edit row is built here.
                DataTable e_Info = Bll.CommonBll.IBllMeter.Meter_Objects_Data();
                int RowCount = 0;
                foreach (DataRow turnRow in e_Info.Rows)
                {
                    // 查询明细
                    ViewData["ThisList"] = ViewData["ThisList"] +
                        "<tr style=\"background-color:" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "';\">" +
                        "<td>" +
                            "<label>" + turnRow["MEOB_CODE"].ToString() + "</label>" +
                        "</td>" +
                        "<td>" +
                            "<label>" + turnRow["MEOB_NAME"].ToString() + "</label>" +
                        "</td>" +
                        "<td>" +
                        //每行添加删除按钮
                        "<a id=\"Meter_Objects_Del\" href=\"javascript:\"  class=\"link_redx\"" +
                        " onclick=\"display_del('" + HttpUtility.UrlEncode(turnRow["MEOB_CODE"].ToString()).ToString() + "')\">删 除</a>" +
                        "</td>";
                    ViewData["ThisList"] = ViewData["ThisList"] +
                    "</tr>";
                    RowCount += 1;
                }
                ViewData["ListCount"] = e_Info.Rows.Count.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Objects"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <returns></returns>
        public string Meter_Objects_Add_Run()
        {
            try
            {
                // Adds the object built by Meter_Objects_Submit and returns the business reply; an
                // exception returns an empty string.
                return Bll.CommonBll.IBllMeter.Meter_Objects_Add(Meter_Objects_Submit());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Objects_Add_Run"), ex);
                return string.Empty;
            }
        }

        public string Meter_Objects_Del_Run(string MEOB_CODE)
        {
            try
            {
                // Deletes by the bound MEOB_CODE; an exception returns an empty string instead of
                // the business reply.
                return Bll.CommonBll.IBllMeter.Meter_Objects_Del(MEOB_CODE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Objects_Del_Run"), ex);
                return string.Empty;
            }
        }

        public void Meter_Objects_PageData(string MEOB_CODE)
        {
            try
            {
                // Copies code and name of the first matching object into ViewData.
                // MEOB_CODE.ToString throws on null, and an empty table throws at Rows[0]; both
                // are only logged.
                DataTable e_info = Bll.CommonBll.IBllMeter.Meter_Objects_Data(MEOB_CODE.ToString());
                ViewData["MEOB_CODE"] = e_info.Rows[0]["MEOB_CODE"].ToString();
                ViewData["MEOB_NAME"] = e_info.Rows[0]["MEOB_NAME"].ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Objects_PageData"), ex);
            }
        }

        /// <summary>
        /// 提交实体类
        /// </summary>
        /// <returns></returns>
        public Meter_Objects Meter_Objects_Submit()
        {
            try
            {
                Meter_Objects e_info = new Meter_Objects();
                // Reads MEOB_CODE and MEOB_NAME from the form. Either missing gives a null return
                // after logging.
                e_info.MEOB_CODE = Request.Form["MEOB_CODE"].Trim();
                e_info.MEOB_NAME = Request.Form["MEOB_NAME"].Trim();
                return e_info;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Objects_Submit"), ex);
                return null;
            }
        }

        #endregion

        #region 表计分配显示
        /// <summary>
        /// 表具分配显示
        /// </summary>
        /// <param name="Meas_ID">表计编号</param>
        /// <returns>页面</returns>
        public ActionResult Meter_Show_Data(string Meas_ID)
        {
            try
            {
                // Loads one assignment row by id, then uses its AREA_CODE for the template list
                // and its MEMO_CODE for the detail list, and loads all site types. The three
                // option lists are built with the assignment's current values preselected. A null
                // Meas_ID or an id with no row throws, and the action redirects to the Error
                // controller's Error action.
                DataTable MEA_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Meas_ID(Meas_ID.ToString());

                // 表计模板&房屋地点
                DataTable Meter_Moulds_Info = Bll.CommonBll.IBllMeter.Meter_Moulds_Data(MEA_INFO.Rows[0]["AREA_CODE"].ToString());

                // 表类型
                DataTable Meter_Detail_Info = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Data(MEA_INFO.Rows[0]["MEMO_CODE"].ToString());
                // 表计安装位置
                DataTable Sitys_Type_Info = Bll.CommonBll.IBllMeter.Param_Site_Type_Data();


                // MEAS_ID is copied from the loaded row rather than from the argument, so the view
                // shows the stored id.
                ViewData["MEAS_ID"] = MEA_INFO.Rows[0]["MEAS_ID"].ToString();

                // The location label joins area, building, unit and room names with " - ". Areas
                // "A" and "B1", unit "U2" and room "301" give "A - B1 - U2 - 301".
                ViewData["ROOM_CODE"] = MEA_INFO.Rows[0]["AREA_NAME"].ToString() + " - " +
                                               MEA_INFO.Rows[0]["BUIL_NAME"].ToString() + " - " +
                                               MEA_INFO.Rows[0]["UNIT_NAME"].ToString() + " - " +
                                               MEA_INFO.Rows[0]["ROOM_NAME"].ToString();

                // 表计模板
                if (Meter_Moulds_Info.Rows.Count > 0)
                {
                    // When templates exist, the placeholder is not preselected. The option whose
                    // MEMO_CODE equals the assignment's MEMO_CODE by exact string comparison gets
                    // selected="selected"; if none matches, the browser shows the first option,
                    // which is the placeholder.
                    ViewData["MEMO_CODE"] = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow D_ROW in Meter_Moulds_Info.Rows)
                    {
                        ViewData["MEMO_CODE"] = ViewData["MEMO_CODE"] +
                            "<option value=\"" + D_ROW["MEMO_CODE"].ToString() + "\" " +
                            ((D_ROW["MEMO_CODE"].ToString() == MEA_INFO.Rows[0]["MEMO_CODE"].ToString()) ? "selected=\"selected\"" : "") + ">" +
                            D_ROW["MEMO_NAME"].ToString() +
                            "</option>";
                    }
                }
                else
                {
                    ViewData["MEMO_CODE"] = "<option value=\"\" selected=\"selected\">== 请选择类别 ==</option>";
                }


                // 表计明细
                if (Meter_Detail_Info.Rows.Count > 0)
                {
                    // The same preselect rule applies to details, matched on DETAIL_CODE. "D01"
                    // selects the option "D01" but not " D01", because the values are compared
                    // untrimmed.
                    ViewData["DETAIL_CODE"] = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow D_ROW in Meter_Detail_Info.Rows)
                    {
                        ViewData["DETAIL_CODE"] = ViewData["DETAIL_CODE"] +
                            "<option value=\"" + D_ROW["DETAIL_CODE"].ToString() + "\" " +
                            ((D_ROW["DETAIL_CODE"].ToString() == MEA_INFO.Rows[0]["DETAIL_CODE"].ToString()) ? "selected=\"selected\"" : "") + ">" +
                            D_ROW["MEMD_NAME"].ToString() +
                            "</option>";
                    }
                }
                else
                {
                    // With no details, the placeholder's value is "error" rather than the empty
                    // value the other two lists use in their empty case.
                    ViewData["DETAIL_CODE"] = "<option value=\"error\" selected=\"selected\">== 请选择类别 ==</option>";
                }


                // 表计安装位置
                if (Sitys_Type_Info.Rows.Count > 0)
                {
                    // Site types use the same rule, matched on SITY_CODE against the assignment
                    // row.
                    ViewData["SITY_CODE"] = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow D_ROW in Sitys_Type_Info.Rows)
                    {
                        ViewData["SITY_CODE"] = ViewData["SITY_CODE"] +
                            "<option value=\"" + D_ROW["SITY_CODE"].ToString() + "\" " +
                            ((D_ROW["SITY_CODE"].ToString() == MEA_INFO.Rows[0]["SITY_CODE"].ToString()) ? "selected=\"selected\"" : "") + ">" +
                            D_ROW["SITY_NAME"].ToString() +
                            "</option>";
                    }
                }
                else
                {
                    ViewData["SITY_CODE"] = "<option value=\"\" selected=\"selected\">== 请选择类别 ==</option>";
                }


                // 表计类型
                ViewData["METY_CODE"] = "<option value=\"" + MEA_INFO.Rows[0]["METY_CODE"].ToString() + "\" selected=\"selected\">" + HttpUtility.HtmlEncode(MEA_INFO.Rows[0]["METY_NAME"].ToString()) + "</option>";

                // 表计对象
                ViewData["MEOB_CODE"] = "<option value=\"" + MEA_INFO.Rows[0]["MEOB_CODE"].ToString() + "\" selected=\"selected\">" + MEA_INFO.Rows[0]["MEOB_NAME"].ToString() + "</option>";
                // The remaining fields are copied as strings. A database null converts through
                // DBNull.ToString to an empty string, so those view fields show blank.
                ViewData["MEAS_INIT_READ_NUM"] = MEA_INFO.Rows[0]["MEAS_INIT_READ_NUM"].ToString();
                ViewData["MEAS_METER_STATUS"] = MEA_INFO.Rows[0]["MEAS_METER_STATUS"].ToString();
                ViewData["MEAS_TIME"] = MEA_INFO.Rows[0]["MEAS_TIME"].ToString();
                ViewData["MEAS_IS_REMOTE"] = MEA_INFO.Rows[0]["MEAS_IS_REMOTE"].ToString();
                ViewData["MEAS_REMOTE_TYPE"] = MEA_INFO.Rows[0]["MEAS_REMOTE_TYPE"].ToString();
                ViewData["MEAS_COLLECTOR_CODE"] = MEA_INFO.Rows[0]["MEAS_COLLECTOR_CODE"].ToString();
                ViewData["MEAS_CHANNEL_NO"] = MEA_INFO.Rows[0]["MEAS_CHANNEL_NO"].ToString();
                ViewData["MEAS_CODE"] = MEA_INFO.Rows[0]["MEAS_CODE"].ToString();
                ViewData["MEAS_PASSWORD"] = MEA_INFO.Rows[0]["MEAS_PASSWORD"].ToString();
                ViewData["MEAS_MARKET"] = MEA_INFO.Rows[0]["MEAS_MARKET"].ToString();

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Show_Data"), ex);
                return RedirectToAction("Error", "Error");
            }
            return View();
        }

        #endregion
        #region 表计分配模板管理
        /// <summary>
        /// 表计模板 明细
        /// </summary>
        /// <returns></returns>

        public ActionResult Meter_Moulds()
        {
            try
            {
                // Builds the nested area / template / detail table for the areas returned for the
                // session user. Each area becomes a header row with a rowspan, followed by its
                // template and detail rows and a spacer row.
                DataTable Room_Moulds_Info = Bll.CommonBll.IBllMeter.Room_Areas_Data_New(Session["UserID"].ToString());
                foreach (DataRow D_ROW in Room_Moulds_Info.Rows)
                {
                    // AREA_CODE is used here as the HTML accumulator for one area's inner rows,
                    // and it is reset for each area.
                    string AREA_CODE = "";
                    int Row_Span = 1;
                    DataTable Meter_Moulds_Info = Bll.CommonBll.IBllMeter.Meter_Moulds_Data(D_ROW["AREA_CODE"].ToString());
                    // Row_Span counts the area header row, one row per template and one row per
                    // detail. An area with two templates holding 3 and 1 details gives 1 + 2 + 3 +
                    // 1 = 7.
                    Row_Span = Row_Span + Meter_Moulds_Info.Rows.Count;
                    foreach (DataRow M_ROW in Meter_Moulds_Info.Rows)
                    {
                        DataTable Meter_Mould_Detail_Info = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Data(M_ROW["MEMO_CODE"].ToString());
                        // A template row holds only the template cell, whose rowspan is its detail
                        // count plus one so that it covers its own row and each detail row. Three
                        // details give rowspan 4.
                        AREA_CODE = AREA_CODE + "<tr align=\"center\">" +
                                    "<td class=\"gray_border_right gray_border_bottom\" rowspan=\"" + (Meter_Mould_Detail_Info.Rows.Count + 1).ToString() + "\">" + M_ROW["MEMO_NAME"].ToString() +
                                    "&nbsp;<a href=\"javascript:\" onclick=\"Mould_Detail_Add('" + M_ROW["MEMO_CODE"].ToString() + "')\">[添加明细]</a>" +
                                    "&nbsp;<a href=\"javascript:\" class=\"link_redx\" onclick=\"Meter_Moulds_Del('" + M_ROW["MEMO_CODE"].ToString() + "')\">[删除]</a></td>" +
                                    "</tr>";

                        // The detail count is added after the template row is built. This
                        // completes the area's Row_Span before the area header is written below.
                        Row_Span = Row_Span + Meter_Mould_Detail_Info.Rows.Count;
                        foreach (DataRow X_ROW in Meter_Mould_Detail_Info.Rows)
                        {
                            AREA_CODE = AREA_CODE + "<tr align=\"center\">" +
                                        "<td class=\"gray_border_right gray_border_bottom\">";
                            AREA_CODE = AREA_CODE + X_ROW["MEMD_NAME"].ToString();
                            // Each detail triggers two further lookups, one by METY_CODE and one
                            // by MEOB_CODE. If either finds no row, Rows[0] throws and the whole
                            // page redirects to ErrorPage rather than skipping that detail.
                            AREA_CODE = AREA_CODE + "(表类型：" + HttpUtility.HtmlEncode(Bll.CommonBll.IBllMeter.Meter_Type_Data(X_ROW["METY_CODE"].ToString()).Rows[0]["METY_NAME"].ToString()) + ")";
                            AREA_CODE = AREA_CODE + "(表计对象：" + Bll.CommonBll.IBllMeter.Meter_Objects_Data(X_ROW["MEOB_CODE"].ToString()).Rows[0]["MEOB_NAME"].ToString() + ")";
                            AREA_CODE = AREA_CODE + "</td>" +
                                         "<td class=\"gray_border_right gray_border_bottom\">&nbsp;" +
                                         "<a href=\"javascript:\"  class=\"link_redx\" onclick=\"Mould_Detail_Del('" + X_ROW["DETAIL_CODE"].ToString() + "')\">[删除]</a></td>" +
                                         "</tr>";
                        }
                    }

                    // The area block is appended only after its inner rows are complete, because
                    // the header's rowspan needs the final Row_Span. The block ends with a spacer
                    // row spanning four columns.
                    ViewData["Page_List"] = ViewData["Page_List"] +
                        "<tr align=\"center\">" +
                        "<td  class=\"gray_border_right gray_border_bottom gray_border_left\" rowspan=\"" + Row_Span.ToString() + "\">" + D_ROW["AREA_NAME"].ToString() +
                        "&nbsp;<a href=\"javascript:\" onclick=\"Meter_Moulds_Add('" + D_ROW["AREA_CODE"].ToString() + "')\">[添加模板]</a></td>" +
                        "</tr>" +
                        AREA_CODE +
                        "<tr align=\"center\" style=\"background:#FFFFFF; line-height:5px;\">" +
                        "<td colspan=\"4\"  class=\"gray_border_bottom\">&nbsp;</td>" +
                        "</tr>";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Moulds"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 添加模板
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Moulds_Add(string AREA_CODE)
        {
            try
            {
                ViewData["Page_Name"] = "Meter_Moulds_Add";
                // Page_Name tells the shared Meter_Moulds_Page view which form to show;
                // Mould_Detail_Add uses the same view with a different name. The single
                // preselected area option comes from Room_Areas_Data, queried once for the code
                // and once for the name.
                ViewData["AREA_CODE_LIST"] = "<option value=\"" + Bll.CommonBll.IBllMeter.Room_Areas_Data(AREA_CODE).Rows[0]["AREA_CODE"].ToString() + "\" selected=\"selected\">" +
                    Bll.CommonBll.IBllMeter.Room_Areas_Data(AREA_CODE).Rows[0]["AREA_NAME"].ToString() + "</option>";
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Moulds_Add"), ex);
                return RedirectToAction("Error", "Error");
            }
            return View("Meter_Moulds_Page");
        }

        /// <summary>
        /// 添加模板 运行方法
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Moulds_Add_Run()
        {
            Result RESULT_INFO = new Result();
            try
            {
                string AREA_CODE = Request.Form["AREA_CODE_D"].Trim();
                string MEMO_NAME = Request.Form["MEMO_NAME_D"].Trim();
                // The business call takes the template name first and the area code second.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Moulds_Add(MEMO_NAME, AREA_CODE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Moulds_Add_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所填写的表模板保存失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 删除表计模板
        /// </summary>
        /// <param name="MEMO_CODE"></param>
        /// <returns></returns>
        public ActionResult Meter_Moulds_Del_Run(string MEMO_CODE)
        {
            Result RESULT_INFO = new Result();
            try
            {
                // Deletes one template by MEMO_CODE and returns the Result as JSON; an exception
                // yields Flag false with the deletion message.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Moulds_Del(MEMO_CODE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Moulds_Del_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所填写的表模板删除失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 添加模板明细
        /// </summary>
        /// <returns></returns>
        public ActionResult Mould_Detail_Add(string MEMO_CODE)
        {
            try
            {
                // 表计模板名称
                ViewData["Page_Name"] = "Mould_Detail_Add";
                // Shows the template's name above dropdowns for meter type and meter object. A
                // code with no template throws at Rows[0] and redirects to ErrorPage.
                ViewData["MEMO_NAME"] = Bll.CommonBll.IBllMeter.Meter_Moulds_List(MEMO_CODE).Rows[0]["MEMO_NAME"].ToString();
                ViewData["METY_CODE"] = new SelectList(LANRANIA.App_Code.ActionCommon.ParamRelevanceCompanysDDList("METER_TYPE", "METY_CODE", "METY_NAME", ""), "Value", "Text");
                ViewData["MEOB_CODE"] = new SelectList(LANRANIA.App_Code.ActionCommon.ParamRelevanceCompanysDDList("METER_OBJECTS", "MEOB_CODE", "MEOB_NAME", ""), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Mould_Detail_Add"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View("Meter_Moulds_Page");
        }

        /// <summary>
        /// 添加模板明细 运行方法
        /// </summary>
        /// <returns></returns>
        public ActionResult Mould_Detail_Add_Run()
        {
            Result RESULT_INFO = new Result();
            try
            {
                string MEMO_CODE = Request.Form["MEMO_CODE_D"].Trim();
                string METY_CODE = Request.Form["METY_CODE_D"].Trim();
                string MEOB_CODE = Request.Form["MEOB_CODE_D"].Trim();
                string MEMD_NAME = Request.Form["MEMD_NAME_D"].Trim();
                // The new detail is defined by its template, type, object and name, passed in that
                // order.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Add(MEMO_CODE, METY_CODE, MEOB_CODE, MEMD_NAME);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Mould_Detail_Add_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所填写的表模板明细,保存失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        /// <summary>
        /// 删除模板 明细
        /// </summary>
        /// <param name="DETAIL_CODE"></param>
        /// <returns></returns>
        public ActionResult Mould_Detail_Del_Run(string DETAIL_CODE)
        {
            Result RESULT_INFO = new Result();
            try
            {
                // Deletes one template detail by DETAIL_CODE; an exception yields Flag false with
                // the detail deletion message.
                RESULT_INFO = Bll.CommonBll.IBllMeter.Meter_Mould_Detail_Del(DETAIL_CODE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Mould_Detail_Del_Run"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = "您所选择的表模板明细删除失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }

        #endregion
        #region 表计用量登记
        /// <summary>
        /// 表计用量登记
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Dosage()
        {
            try
            {
                // Prepares the reading page's filters: meter types as on the assignment page, and
                // reading statuses from the SYSTEM_METER / METER_DOSAGE / MEOD_STATUS entry.
                ViewData["METY_CODE"] = new SelectList(LANRANIA.App_Code.ActionCommon.ParamRelevanceCompanysDDList("METER_TYPE", "METY_CODE", "METY_NAME", ""), "Value", "Text");
                ViewData["MEOD_STATUS"] = new SelectList(LANRANIA.App_Code.ActionCommon.SelectFromXml("SYSTEM_METER", "METER_DOSAGE", "MEOD_STATUS"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Dosage"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 树形目录
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltMeterDesageData(FormCollection collection)
        {
            try
            {
                // Reads the selected tree node, its type and the owner, type and status filters,
                // each URL-decoded, plus the operator from the session. The business layer's table
                // is returned as paging JSON, or the empty-page text on any error.
                string nodeId = HttpUtility.UrlDecode(collection.GetValue("nodeId").AttemptedValue.ToString());
                string nodeType = HttpUtility.UrlDecode(collection.GetValue("nodeType").AttemptedValue.ToString());
                string OWNE_NAME = HttpUtility.UrlDecode(collection.GetValue("OWNE_NAME").AttemptedValue.ToString());
                string METY_CODE = HttpUtility.UrlDecode(collection.GetValue("METY_CODE").AttemptedValue.ToString());
                string MEOD_STATUS = HttpUtility.UrlDecode(collection.GetValue("MEOD_STATUS").AttemptedValue.ToString());
                string OPERID = Session["UserID"].ToString();

                string indexPage = collection.GetValue("pagesize").AttemptedValue.ToString();
                string pagesize = collection.GetValue("indexPage").AttemptedValue.ToString();
                return Josn.TableToJosnForPage(Bll.CommonBll.IBllMeter.SeltMeterDesageData(nodeId, nodeType, OWNE_NAME, METY_CODE, MEOD_STATUS, OPERID, int.Parse(pagesize), int.Parse(indexPage)));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltMeterDesageData"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 保存用量
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult MeterDosagePageSave(FormCollection collection)
        {
            Result RESULT_INFO = new Result();
            try
            {
                Meter_Dosage MDOSAGE = new Meter_Dosage();
                // The record and meter ids come from the camel-case keys measId and medoId, and
                // the other values from upper-case keys. GetValue returns null for a missing key,
                // so AttemptedValue throws and the JSON reports failure.
                MDOSAGE.MEAS_ID = HttpUtility.UrlDecode(collection.GetValue("measId").AttemptedValue.ToString());
                MDOSAGE.MEDO_ID = HttpUtility.UrlDecode(collection.GetValue("medoId").AttemptedValue.ToString());
                MDOSAGE.MEDO_START_NUM = HttpUtility.UrlDecode(collection.GetValue("MEDO_START_NUM").AttemptedValue.ToString());
                MDOSAGE.MEOD_END_NUM = HttpUtility.UrlDecode(collection.GetValue("MEOD_END_NUM").AttemptedValue.ToString());
                MDOSAGE.MEOD_TOP_DOSAGE = HttpUtility.UrlDecode(collection.GetValue("MEOD_TOP_DOSAGE").AttemptedValue.ToString());
                MDOSAGE.MEOD_PEAK_DOSAGE = HttpUtility.UrlDecode(collection.GetValue("MEOD_PEAK_DOSAGE").AttemptedValue.ToString());
                MDOSAGE.MEOD_FLAT_DOSAGE = HttpUtility.UrlDecode(collection.GetValue("MEOD_FLAT_DOSAGE").AttemptedValue.ToString());
                MDOSAGE.MEOD_VALLEY_DOSAGE = HttpUtility.UrlDecode(collection.GetValue("MEOD_VALLEY_DOSAGE").AttemptedValue.ToString());
                MDOSAGE.MEOD_INPUT_OPER_ID = Session["UserID"].ToString();
                MDOSAGE.MEOD_INPUT_TIME = DateTime.Now.ToString();
                // The status is always set to "1" here, whatever the page holds. The operator
                // comes from the session and the input time is the server's current time,
                // formatted by DateTime.ToString in the current culture.
                MDOSAGE.MEOD_STATUS = "1";
                MDOSAGE.MEOD_SOURCE_TYPE = HttpUtility.UrlDecode(collection.GetValue("MEOD_SOURCE_TYPE").AttemptedValue.ToString());
                MDOSAGE.MEOD_MARKET = HttpUtility.UrlDecode(collection.GetValue("MEOD_MARKET").AttemptedValue.ToString());
                
                RESULT_INFO = Bll.CommonBll.IBllMeter.MeterDosagePageSave(MDOSAGE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "MeterDosagePageSave"), ex);
                RESULT_INFO.Flag = false;
                RESULT_INFO.ErrorMsg = " 表用量信息维护保存失败，请与管理员联系！";
            }
            return Json(RESULT_INFO);
        }


        /// <summary>
        /// 表计用量登记 明细
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Dosage_MD(string Data_Code, string Data_Type)
        {
            try
            {
                // Data_Type selects the query: "Room", "Unit" or "Buil". Any other value leaves
                // the table null, the foreach throws, and the action redirects to ErrorPage.
                DataTable Meter_Assign_Info = null;
                if (Data_Type == "Room")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Room(Data_Code);
                }
                if (Data_Type == "Unit")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Unit(Data_Code);
                }
                if (Data_Type == "Buil")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Buil(Data_Code);
                }

                // METER_STATUS is declared outside the loop and is not reset per row. A row whose
                // status code is not "0" to "4" shows the previous row's label, or an empty label
                // if it is the first row.
                string METER_STATUS = "";
                int RowCount = 0;
                foreach (DataRow D_ROW in Meter_Assign_Info.Rows)
                {
                    // Status codes "0" to "4" are mapped to display labels. Code "4" is also
                    // checked below to suppress the management link.
                    if (D_ROW["MEAS_METER_STATUS"].ToString() == "0")
                    {
                        METER_STATUS = "无效";
                    }
                    if (D_ROW["MEAS_METER_STATUS"].ToString() == "1")
                    {
                        METER_STATUS = "未试抄";
                    }
                    if (D_ROW["MEAS_METER_STATUS"].ToString() == "2")
                    {
                        METER_STATUS = "未设置";
                    }
                    if (D_ROW["MEAS_METER_STATUS"].ToString() == "3")
                    {
                        METER_STATUS = "正常";
                    }
                    if (D_ROW["MEAS_METER_STATUS"].ToString() == "4")
                    {
                        METER_STATUS = "旧表";
                    }

                    // Each row shows location, owner, type, detail, site and status. The
                    // management link, which passes the URL-encoded MEAS_ID and MEAS_IS_REMOTE to
                    // display_show, is omitted when the meter status is "4".
                    ViewData["ThisList"] = ViewData["ThisList"] +
                        "<tr style=\"background-color:" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "';\">" +
                       "</td>" +
                        "<td >&nbsp;" + D_ROW["AREA_NAME"].ToString() + " - " + D_ROW["BUIL_NAME"].ToString() + " - " + D_ROW["UNIT_NAME"].ToString() + " - " + D_ROW["ROOM_NAME"].ToString() + " " +
                        "</td>" +
                        "<td>&nbsp;" + D_ROW["OWNE_NAME"].ToString() + "</td>" +
                        "<td>&nbsp;" + HttpUtility.HtmlEncode(D_ROW["METY_NAME"].ToString()) + "</td>" +
                        "<td>&nbsp;" + D_ROW["MEMD_NAME"].ToString() + "</td>" +
                        "<td>&nbsp;" + D_ROW["SITY_NAME"].ToString() + "</td>" +
                        "<td>&nbsp;" + METER_STATUS.ToString() + "</td>" +

                        "<td>&nbsp;" + ((D_ROW["MEAS_METER_STATUS"].ToString() != "4") ? "<a id=\"Meter_Assign_Show\" href=\"#\" class=\"link_x\" onclick=\"display_show('" + HttpUtility.UrlEncode(D_ROW["MEAS_ID"].ToString()).ToString() + "','" + HttpUtility.UrlEncode(D_ROW["MEAS_IS_REMOTE"].ToString()).ToString() + "')\">用量管理</a>" : "") + "&nbsp;</td></tr>";

                    RowCount += 1;
                }
                // ListCount counts every returned row, including those shown without a management
                // link.
                ViewData["ListCount"] = Meter_Assign_Info.Rows.Count.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Dosage_MD"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 抄表录入 明细
        /// </summary>
        /// <returns></returns>
        public ActionResult Q_Meter_Dosage_MD(string Data_Code, string Data_Type, string M_Type)
        {
            string OPER_ID = "";
            try
            {
                // Builds the quick reading-entry list. The session operator id is read first
                // because it is embedded in each row's keydown handler.
                OPER_ID = Session["UserID"].ToString();
                DataTable Meter_Assign_Info = null;
                if (Data_Type == "Room")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Room(Data_Code);
                }
                if (Data_Type == "Unit")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Unit(Data_Code);
                }
                if (Data_Type == "Buil")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Buil(Data_Code);
                }
                // Beyond the three node types of Meter_Dosage_MD, this list also accepts "Owners".
                // Any other Data_Type leaves the table null and ends in the catch below.
                if (Data_Type == "Owners")
                {
                    Meter_Assign_Info = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Owners(Data_Code);
                }

                string METER_STATUS = "";
                int RowCount = 0;
                foreach (DataRow D_ROW in Meter_Assign_Info.Rows)
                {
                    // The row filter is as follows. M_Type "9" accepts every meter type, and any
                    // other value must equal the row's METY_TYPE. Rows with status "4" or with
                    // MEAS_IS_REMOTE "1" are skipped. With M_Type "1", a row of type "1", status
                    // "3" and remote "0" is shown, while the same row with remote "1" is not.
                    if (((M_Type == "9") || (M_Type == D_ROW["METY_TYPE"].ToString())) && D_ROW["MEAS_METER_STATUS"].ToString() != "4" && D_ROW["MEAS_IS_REMOTE"].ToString() != "1")
                    {
                        if (D_ROW["MEAS_METER_STATUS"].ToString() == "0")
                        {
                            METER_STATUS = "无效";
                        }
                        if (D_ROW["MEAS_METER_STATUS"].ToString() == "1")
                        {
                            METER_STATUS = "未试抄";
                        }
                        if (D_ROW["MEAS_METER_STATUS"].ToString() == "2")
                        {
                            METER_STATUS = "未设置";
                        }
                        if (D_ROW["MEAS_METER_STATUS"].ToString() == "3")
                        {
                            METER_STATUS = "正常";
                        }
                        if (D_ROW["MEAS_METER_STATUS"].ToString() == "4")
                        {
                            METER_STATUS = "旧表";
                        }

                        string MEDO_ID = "";
                        string MEDO_START_NUM = "";
                        string MEOD_END_NUM = "";
                        string UPDATE_TYPE = "";
                        string MEOD_STATUS = "";
                        string MEOD_STATUS_NAME = "";
                        // Looks up the reading record for this meter in the current server month,
                        // passed as a year-month string in the "yyyy-MM" format.
                        DataTable Meter_Dosage_Data = Bll.CommonBll.IBllMeter.Meter_Dosage_Data(D_ROW["MEAS_ID"].ToString(), DateTime.Now.ToString("yyyy-MM"));
                        // An existing record supplies the id, readings and status, and marks the
                        // row for update. Record status codes "0" to "3" map to labels; another
                        // code leaves the label empty.
                        if (Meter_Dosage_Data.Rows.Count > 0)
                        {
                            MEDO_ID = Meter_Dosage_Data.Rows[0]["MEDO_ID"].ToString();
                            MEDO_START_NUM = Meter_Dosage_Data.Rows[0]["MEDO_START_NUM"].ToString();
                            MEOD_END_NUM = Meter_Dosage_Data.Rows[0]["MEOD_END_NUM"].ToString();
                            MEOD_STATUS = Meter_Dosage_Data.Rows[0]["MEOD_STATUS"].ToString();
                            if (MEOD_STATUS == "0")
                            {
                                MEOD_STATUS_NAME = "无效";
                            }
                            if (MEOD_STATUS == "1")
                            {
                                MEOD_STATUS_NAME = "未审核";
                            }
                            if (MEOD_STATUS == "2")
                            {
                                MEOD_STATUS_NAME = "已审核";
                            }
                            if (MEOD_STATUS == "3")
                            {
                                MEOD_STATUS_NAME = "已收费";
                            }
                            UPDATE_TYPE = "UpDate";
                        }
                        else
                        {
                            // Without a record for the month, the start and end readings come from
                            // Meter_Dosage_Max_Data with selector 1 and 2 respectively. The status
                            // defaults to "1" and the row is marked "Insert". These values and the
                            // UPDATE_TYPE text are passed to the row's Quick_Meter_Save handler.
                            MEDO_ID = "";
                            MEDO_START_NUM = Bll.CommonBll.IBllMeter.Meter_Dosage_Max_Data(D_ROW["MEAS_ID"].ToString(), 1).ToString();
                            MEOD_END_NUM = Bll.CommonBll.IBllMeter.Meter_Dosage_Max_Data(D_ROW["MEAS_ID"].ToString(), 2).ToString();
                            MEOD_STATUS = "1";
                            MEOD_STATUS_NAME = "未审核";
                            UPDATE_TYPE = "Insert";
                        }

                        // Rows reaching here never have MEAS_IS_REMOTE "1", so the end reading
                        // becomes an editable input exactly when the month's status is "1", which
                        // includes the no-record case. Otherwise the reading is shown as plain
                        // text. The status cell's id td_<MEAS_ID> gives each row's status cell a
                        // distinct id.
                        ViewData["ThisList"] = ViewData["ThisList"] +
                            "<tr style=\"background-color:" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + ((RowCount % 2) == 0 ? "#DEF0F3" : "#FFFFFF") + "';\">" +
                            "</td>" +
                            "<td class=\"gray_border_left\">" + D_ROW["AREA_NAME"].ToString() + " - " + D_ROW["BUIL_NAME"].ToString() + " - " + D_ROW["UNIT_NAME"].ToString() + " - " + D_ROW["ROOM_NAME"].ToString() +
                            "</td>" +
                            "<td>" + D_ROW["OWNE_NAME"].ToString() + "</td>" +
                            "<td>" + HttpUtility.HtmlEncode(D_ROW["METY_NAME"].ToString()) + "</td>" +
                            "<td>" + D_ROW["MEMD_NAME"].ToString() + "</td>" +
                            "<td>" + D_ROW["SITY_NAME"].ToString() + "</td>" +
                            "<td>" + METER_STATUS.ToString() + "</td>" +
                            "<td>" + MEDO_START_NUM.ToString() + "</td>" +
                            "<td>" + ((((D_ROW["MEAS_IS_REMOTE"].ToString() == "1") || (MEOD_STATUS.ToString() != "1"))) ? MEOD_END_NUM.ToString() : "<input id=\"input_" + D_ROW["MEAS_ID"].ToString() + "\" type=\"text\" class=\"input_150\" style=\"width:50px\" onkeydown=\"Quick_Meter_Save('" + D_ROW["MEAS_ID"].ToString() + "','" + MEDO_ID.ToString() + "','" + MEDO_START_NUM.ToString() + "','" + UPDATE_TYPE.ToString() + "','" + OPER_ID.ToString() + "','" + DateTime.Now.ToString("yyyy-MM") + "')\" value=\"" + MEOD_END_NUM.ToString() + "\" />") + "</td>" +
                            "<td id=\"td_" + D_ROW["MEAS_ID"].ToString() + "\" class=\"gray_border_right\">" + MEOD_STATUS_NAME.ToString() + "</td></tr>";

                        // The counter advances only for rows that pass the filter, so the zebra
                        // parity and the final count follow the visible rows.
                        RowCount += 1;
                    }
                }
                // Unlike Meter_Dosage_MD, ListCount here is the number of rows shown after
                // filtering, not the size of the returned table.
                ViewData["ListCount"] = RowCount.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Q_Meter_Dosage_MD"), ex);
                // On failure a single error row replaces whatever ThisList held, and the same view
                // is returned instead of a redirect.
                ViewData["ThisList"] = "<tr></td><td>运行出现异常</td><td></td><td></td><td></td><td></td><td></td></tr>";
                return View();
            }
            return View();
        }

        /// <summary>
        /// 表计用量登记 添加修改
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Dosage_Page(string Meas_ID, string MEAS_IS_REMOTE, string MEOD_STATUS)
        {
            try
            {
                // Both branches below assign MEOD_STATUS again. The value that reaches the view is
                // therefore the record's status or an empty string, and the argument only remains
                // if the lookup throws.
                ViewData["MEOD_STATUS"] = MEOD_STATUS;
                // Loads the reading record for the current server month. An existing record fills
                // every field from its first row; otherwise defaults are prepared for a new entry.
                DataTable Meter_Dosage_Info = Bll.CommonBll.IBllMeter.Meter_Dosage_Data(Meas_ID, DateTime.Now.ToString("yyyy-MM"));
                if (Meter_Dosage_Info.Rows.Count > 0)
                {
                    // MEAS_IS_REMOTE.ToString throws on a missing argument, which leads to the
                    // redirect to the Error controller's Error action.
                    ViewData["MEAS_IS_REMOTE"] = MEAS_IS_REMOTE.ToString();
                    ViewData["MEDO_ID"] = Meter_Dosage_Info.Rows[0]["MEDO_ID"].ToString();
                    ViewData["MEAS_ID"] = Meter_Dosage_Info.Rows[0]["MEAS_ID"].ToString();
                    ViewData["MEDO_START_NUM"] = Meter_Dosage_Info.Rows[0]["MEDO_START_NUM"].ToString();
                    ViewData["MEOD_END_NUM"] = Meter_Dosage_Info.Rows[0]["MEOD_END_NUM"].ToString();
                    ViewData["MEOD_TOP_DOSAGE"] = Meter_Dosage_Info.Rows[0]["MEOD_TOP_DOSAGE"].ToString();
                    ViewData["MEOD_PEAK_DOSAGE"] = Meter_Dosage_Info.Rows[0]["MEOD_PEAK_DOSAGE"].ToString();
                    ViewData["MEOD_FLAT_DOSAGE"] = Meter_Dosage_Info.Rows[0]["MEOD_FLAT_DOSAGE"].ToString();
                    ViewData["MEOD_VALLEY_DOSAGE"] = Meter_Dosage_Info.Rows[0]["MEOD_VALLEY_DOSAGE"].ToString();
                    ViewData["MEOD_STATUS"] = Meter_Dosage_Info.Rows[0]["MEOD_STATUS"].ToString();
                    ViewData["MEOD_INPUT_TIME"] = Meter_Dosage_Info.Rows[0]["MEOD_INPUT_TIME"].ToString();
                    ViewData["MEOD_INPUT_OPER_ID"] = Meter_Dosage_Info.Rows[0]["MEOD_INPUT_OPER_ID"].ToString();
                    ViewData["MEOD_SOURCE_TYPE"] = Meter_Dosage_Info.Rows[0]["MEOD_SOURCE_TYPE"].ToString();
                    ViewData["MEOD_SOURCE_ID"] = Meter_Dosage_Info.Rows[0]["MEOD_SOURCE_ID"].ToString();
                    ViewData["MEOD_CHECK_TIME"] = Meter_Dosage_Info.Rows[0]["MEOD_CHECK_TIME"].ToString();
                }
                else
                {
                    // Defaults for a new entry: no record id, the meter id trimmed from the
                    // argument, readings from Meter_Dosage_Max_Data with selectors 1 and 2, zero
                    // for all four dosage fields, and empty status, time, operator, source and
                    // check time.
                    ViewData["MEAS_IS_REMOTE"] = MEAS_IS_REMOTE.ToString();
                    ViewData["MEDO_ID"] = "";
                    ViewData["MEAS_ID"] = Meas_ID.Trim();
                    ViewData["MEDO_START_NUM"] = Bll.CommonBll.IBllMeter.Meter_Dosage_Max_Data(Meas_ID, 1).ToString();
                    ViewData["MEOD_END_NUM"] = Bll.CommonBll.IBllMeter.Meter_Dosage_Max_Data(Meas_ID, 2).ToString();
                    ViewData["MEOD_TOP_DOSAGE"] = "0";
                    ViewData["MEOD_PEAK_DOSAGE"] = "0";
                    ViewData["MEOD_FLAT_DOSAGE"] = "0";
                    ViewData["MEOD_VALLEY_DOSAGE"] = "0";
                    ViewData["MEOD_STATUS"] = "";
                    ViewData["MEOD_INPUT_TIME"] = "";
                    ViewData["MEOD_INPUT_OPER_ID"] = "";
                    ViewData["MEOD_SOURCE_TYPE"] = "";
                    ViewData["MEOD_SOURCE_ID"] = "";
                    ViewData["MEOD_CHECK_TIME"] = "";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Dosage_Page"), ex);
                return RedirectToAction("Error", "Error");
            }
            return View();
        }

        /// <summary>
        /// 保存 抄表登记
        /// </summary>
        /// <returns></returns>
        public string Q_Meter_Dosage_Insert()
        {
            try
            {
                Meter_Dosage MDOSAGE = new Meter_Dosage();

                // The record id is obtained from Meter_Dosage_Max_ID before the insert, not posted
                // by the page. The reply is the business layer's text, or an empty string on any
                // exception.
                MDOSAGE.MEDO_ID = Bll.CommonBll.IBllMeter.Meter_Dosage_Max_ID().ToString();
                MDOSAGE.MEAS_ID = Request.Form["MEAS_ID"].Trim();
                MDOSAGE.MEDO_START_NUM = Request.Form["MEDO_START_NUM"].Trim();
                MDOSAGE.MEOD_END_NUM = Request.Form["MEOD_END_NUM"].Trim();
                MDOSAGE.MEOD_TIME = Request.Form["MEOD_TIME"].Trim();
                MDOSAGE.MEOD_TOP_DOSAGE = Request.Form["MEOD_TOP_DOSAGE"].Trim();
                MDOSAGE.MEOD_PEAK_DOSAGE = Request.Form["MEOD_PEAK_DOSAGE"].Trim();
                MDOSAGE.MEOD_FLAT_DOSAGE = Request.Form["MEOD_FLAT_DOSAGE"].Trim();
                MDOSAGE.MEOD_VALLEY_DOSAGE = Request.Form["MEOD_VALLEY_DOSAGE"].Trim();
                MDOSAGE.MEOD_INPUT_OPER_ID = Session["UserID"].ToString();
                // The input time is the server's current time in the current culture's format,
                // while the status and source type come from the form.
                MDOSAGE.MEOD_INPUT_TIME = DateTime.Now.ToString();
                MDOSAGE.MEOD_SOURCE_TYPE = Request.Form["MEOD_SOURCE_TYPE"].Trim();
                MDOSAGE.MEOD_STATUS = Request.Form["MEOD_STATUS"].Trim();
                return Bll.CommonBll.IBllMeter.Meter_Dosage_Insert(MDOSAGE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Q_Meter_Dosage_Insert"), ex);
                return string.Empty;
            }

        }

        /// <summary>
        /// 保存 抄表登记
        /// </summary>
        /// <returns></returns>
        public string Q_Meter_Dosage_UpDate()
        {
            try
            {
                Meter_Dosage MDOSAGE = new Meter_Dosage();
                // The update takes MEDO_ID from the form, so the post must name an existing
                // record. The other fields, the session operator and the server time are filled as
                // in the quick insert.
                MDOSAGE.MEDO_ID = Request.Form["MEDO_ID"].Trim();
                MDOSAGE.MEAS_ID = Request.Form["MEAS_ID"].Trim();
                MDOSAGE.MEDO_START_NUM = Request.Form["MEDO_START_NUM"].Trim();
                MDOSAGE.MEOD_END_NUM = Request.Form["MEOD_END_NUM"].Trim();
                MDOSAGE.MEOD_TIME = Request.Form["MEOD_TIME"].Trim();
                MDOSAGE.MEOD_TOP_DOSAGE = Request.Form["MEOD_TOP_DOSAGE"].Trim();
                MDOSAGE.MEOD_PEAK_DOSAGE = Request.Form["MEOD_PEAK_DOSAGE"].Trim();
                MDOSAGE.MEOD_FLAT_DOSAGE = Request.Form["MEOD_FLAT_DOSAGE"].Trim();
                MDOSAGE.MEOD_VALLEY_DOSAGE = Request.Form["MEOD_VALLEY_DOSAGE"].Trim();
                MDOSAGE.MEOD_INPUT_OPER_ID = Session["UserID"].ToString();
                MDOSAGE.MEOD_INPUT_TIME = DateTime.Now.ToString();
                MDOSAGE.MEOD_SOURCE_TYPE = Request.Form["MEOD_SOURCE_TYPE"].Trim();
                MDOSAGE.MEOD_STATUS = Request.Form["MEOD_STATUS"].Trim();

                return Bll.CommonBll.IBllMeter.Meter_Dosage_UpDate(MDOSAGE);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Q_Meter_Dosage_UpDate"), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 保存用量登记
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Dosage_Insert()
        {
            try
            {
                Meter_Dosage MDOSAGE = new Meter_Dosage();
                // Unlike Q_Meter_Dosage_Insert, both MEDO_ID and MEOD_INPUT_TIME come from the
                // form here. The result is shown as a page rather than returned as text.
                MDOSAGE.MEDO_ID = Request.Form["MEDO_ID"].Trim();
                MDOSAGE.MEAS_ID = Request.Form["MEAS_ID"].Trim();
                MDOSAGE.MEDO_START_NUM = Request.Form["MEDO_START_NUM"].Trim();
                MDOSAGE.MEOD_END_NUM = Request.Form["MEOD_END_NUM"].Trim();
                MDOSAGE.MEOD_TIME = Request.Form["MEOD_TIME"].Trim();
                MDOSAGE.MEOD_TOP_DOSAGE = Request.Form["MEOD_TOP_DOSAGE"].Trim();
                MDOSAGE.MEOD_PEAK_DOSAGE = Request.Form["MEOD_PEAK_DOSAGE"].Trim();
                MDOSAGE.MEOD_FLAT_DOSAGE = Request.Form["MEOD_FLAT_DOSAGE"].Trim();
                MDOSAGE.MEOD_VALLEY_DOSAGE = Request.Form["MEOD_VALLEY_DOSAGE"].Trim();
                MDOSAGE.MEOD_INPUT_OPER_ID = Session["UserID"].ToString();
                MDOSAGE.MEOD_INPUT_TIME = Request.Form["MEOD_INPUT_TIME"].Trim();
                MDOSAGE.MEOD_SOURCE_TYPE = Request.Form["MEOD_SOURCE_TYPE"].Trim();
                MDOSAGE.MEOD_STATUS = Request.Form["MEOD_STATUS"].Trim();
                ViewData["MessageTitle"] = "保存表用量";
                ViewData["ReturnMessage"] = Bll.CommonBll.IBllMeter.Meter_Dosage_Insert(MDOSAGE);
                // The business reply is shown through the Message_Page view under a fixed title.
                // An exception redirects to ErrorPage instead.
                return View("Message_Page");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Dosage_Insert"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }

        }

        /// <summary>
        /// 修改用量登记
        /// </summary>
        /// <returns></returns>
        public ActionResult Meter_Dosage_UpDate()
        {
            try
            {
                Meter_Dosage MDOSAGE = new Meter_Dosage();
                // Reads the same fields from the same form keys as Meter_Dosage_Insert, and
                // differs only in calling Meter_Dosage_UpDate.
                MDOSAGE.MEDO_ID = Request.Form["MEDO_ID"].Trim();
                MDOSAGE.MEAS_ID = Request.Form["MEAS_ID"].Trim();
                MDOSAGE.MEDO_START_NUM = Request.Form["MEDO_START_NUM"].Trim();
                MDOSAGE.MEOD_END_NUM = Request.Form["MEOD_END_NUM"].Trim();
                MDOSAGE.MEOD_TIME = Request.Form["MEOD_TIME"].Trim();
                MDOSAGE.MEOD_TOP_DOSAGE = Request.Form["MEOD_TOP_DOSAGE"].Trim();
                MDOSAGE.MEOD_PEAK_DOSAGE = Request.Form["MEOD_PEAK_DOSAGE"].Trim();
                MDOSAGE.MEOD_FLAT_DOSAGE = Request.Form["MEOD_FLAT_DOSAGE"].Trim();
                MDOSAGE.MEOD_VALLEY_DOSAGE = Request.Form["MEOD_VALLEY_DOSAGE"].Trim();
                MDOSAGE.MEOD_INPUT_OPER_ID = Session["UserID"].ToString();
                MDOSAGE.MEOD_INPUT_TIME = Request.Form["MEOD_INPUT_TIME"].Trim();
                MDOSAGE.MEOD_SOURCE_TYPE = Request.Form["MEOD_SOURCE_TYPE"].Trim();
                MDOSAGE.MEOD_STATUS = Request.Form["MEOD_STATUS"].Trim();
                ViewData["MessageTitle"] = "保存表用量";
                ViewData["ReturnMessage"] = Bll.CommonBll.IBllMeter.Meter_Dosage_UpDate(MDOSAGE);
                return View("Message_Page");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Dosage_UpDate"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }

        }

        /// <summary>
        /// 旧表换新表
        /// </summary>
        /// <param name="AREA_CODE"></param>
        /// <param name="ROOM_CODE"></param>
        /// <param name="OLD_MEAS_ID"></param>
        /// <returns></returns>
        public ActionResult Change_Meter_Page(string AREA_CODE, string ROOM_CODE, string OLD_MEAS_ID)
        {
            try
            {
                // The location label is built from the old meter's row, while the template list
                // below uses the AREA_CODE argument. An old id with no row throws at Rows[0] and
                // redirects to ErrorPage.
                DataTable MEA_INFO = Bll.CommonBll.IBllMeter.Meter_Assign_Data_Meas_ID(OLD_MEAS_ID.ToString());
                ViewData["ROOM_CODE"] = MEA_INFO.Rows[0]["AREA_NAME"].ToString() + " - " + MEA_INFO.Rows[0]["BUIL_NAME"].ToString() + " - " + MEA_INFO.Rows[0]["UNIT_NAME"].ToString() + " - " + MEA_INFO.Rows[0]["ROOM_NAME"].ToString();
                // 表计模板
                DataTable Meter_Moulds_Info = Bll.CommonBll.IBllMeter.Meter_Moulds_Data(AREA_CODE.ToString());
                // In this page the placeholder is never preselected, whether or not templates
                // exist. An empty list leaves only the placeholder.
                if (Meter_Moulds_Info.Rows.Count > 0)
                {
                    ViewData["METER_MOULDS"] = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow D_ROW in Meter_Moulds_Info.Rows)
                    {
                        ViewData["METER_MOULDS"] = ViewData["METER_MOULDS"] +
                            "<option value=\"" + D_ROW["MEMO_CODE"].ToString() + "\">" + D_ROW["MEMO_NAME"].ToString() + "</option>";
                    }
                }
                else
                {
                    ViewData["METER_MOULDS"] = "<option value=\"\">== 请选择类别 ==</option>";
                }

                // Site types are loaded with the same placeholder rule, using SITY_CODE as value
                // and SITY_NAME as text.
                DataTable Param_Site_Type_Data = Bll.CommonBll.IBllMeter.Param_Site_Type_Data();
                if (Param_Site_Type_Data.Rows.Count > 0)
                {
                    ViewData["PARAM_SITE_TYPE"] = "<option value=\"\">== 请选择类别 ==</option>";
                    foreach (DataRow D_ROW in Param_Site_Type_Data.Rows)
                    {
                        ViewData["PARAM_SITE_TYPE"] = ViewData["PARAM_SITE_TYPE"] +
                            "<option value=\"" + D_ROW["SITY_CODE"].ToString() + "\">" + D_ROW["SITY_NAME"].ToString() + "</option>";
                    }
                }
                else
                {
                    ViewData["PARAM_SITE_TYPE"] = "<option value=\"\">== 请选择类别 ==</option>";
                }

                // An empty Page_Name, together with ROOM_CODE_D and OLD_MEAS_ID, is handed to the
                // view. These names match the fields read by Meter_Assign_All_Add_Run.
                ViewData["Page_Name"] = "";
                ViewData["ROOM_CODE_D"] = ROOM_CODE.ToString();
                ViewData["OLD_MEAS_ID"] = OLD_MEAS_ID.ToString();

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Change_Meter_Page"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }


        /// <summary>
        /// 判断表具状态 是否为“旧表”
        /// </summary>
        /// <param name="MEAS_ID"></param>
        /// <returns></returns>
        public string Meter_Assign_STATUS(string MEAS_ID)
        {
            try
            {
                // Returns the business layer's status text for the trimmed meter id. A null id or
                // any exception yields an empty string.
                return Bll.CommonBll.IBllMeter.Meter_Assign_STATUS(MEAS_ID.Trim());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Meter_Assign_STATUS"), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 快捷抄表录入
        /// </summary>
        /// <returns></returns>
        public ActionResult Quick_Meter_Dosage()
        {
            // Renders the view with no ViewData. This is the only action without a try/catch, as
            // it performs no lookups.
            return View();
        }
        #endregion

    }
}
