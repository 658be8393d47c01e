/*
 * Serves the charge-type, charge-item, prepaid-account and charge-type-assignment screens. The
 * view actions only render pages, except that ChargeAccountsInfo first fills drop-down lists and
 * ChargeAccountsPrestore first creates a serial number. Every other action accepts POST only and
 * reads its inputs from the posted form. It passes them to static methods on IChargeTypeInfo and
 * answers with grid store text from Josn or with a Result serialized as JSON. The actions share no
 * state beyond the session UserID and the static logger, so no call order is required. Each POST
 * action catches its own exceptions, logs them and returns an empty store or a failed Result.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections;
using log4net;

using LANRANIA.App_Code;
using static Bll.CommonBll;

using BDU.ChargeForManage;
using Common;

namespace LANRANIA.Controllers
{
    /// <summary>
    /// The static _logger is shared by every instance and receives each caught exception with the
    /// action name in its message. The controller has no per-request fields, so an action depends
    /// only on its form, query string and session.
    /// </summary>
    public class ChargeForTypeController : Controller
    {
        //操作日志
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ChargeForTypeController));

        /// <summary>
        /// 收费类型和项目界面
        /// </summary>
        /// <returns></returns>
        public ActionResult ChargeTypeInfo()
        {
            // Renders the view with no model and no ViewData, so nothing here can fail before the
            // view runs.
            return View();
        }

        /// <summary>
        ///预收款账户
        /// </summary>
        /// <returns></returns>
        public ActionResult ChargeAccountsInfo() 
        {
            // Each list goes into ViewData under its column name, wrapped in a SelectList bound to
            // the items' Value and Text properties; if any one source throws, the action
            // redirects, so no partly filled set of lists reaches a view.
            try
            {
                //套户类型
                ViewData["ROTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ROOM_TYPE", "ROTY_CODE", "ROTY_NAME", ""), "Value", "Text");

                //套户朝向
                ViewData["ORTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ORIENTATIONS_TYPE", "ORTY_CODE", "ORTY_NAME", ""), "Value", "Text");

                //收费类型
                ViewData["CHTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("CHARGE_TYPE", "CHTY_CODE", "CHTY_NAME", ""), "Value", "Text");
                //套户状态
                ViewData["ROOM_STATUS"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_ROOMS", "ROOMS", "ROOM_STATUS"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountsInfo"), ex);
                // Goes to the ErrorPage action of the Error controller, the same names
                // SystemConstSet holds as ERRORPAGE and ERRORPATH.
                return RedirectToAction("ErrorPage", "Error");
            }
           
            // Reached only when all four lists were built.
            return View();
        }

        /// <summary>
        /// 收费类型和项目子界面
        /// </summary>
        /// <returns></returns>
        public ActionResult ChargeTypeAddItem()
        {
            return View();
        }

        /// <summary>
        /// 预缴款登记界面
        /// </summary>
        /// <returns></returns>
        public ActionResult ChargeAccountsPrestore() 
        {
            try
            {
                // The comparison is exact and case-sensitive: ?userType=add gives the payment
                // prefix 15, while ?userType=Add, any other value or a missing userType (null)
                // gives the refund prefix 16.
                if (Request.QueryString["userType"] == "add") //支付
                {
                    // The serial number is the two-character flag followed by what
                    // ActionCommon.CreateSerialNumber builds from the session UserID; without a
                    // UserID, ToString throws and the catch redirects.
                    ViewData["SERIALNUMBER"] = SystemConstSet.ACCOUNTPAYMENTFLAG + ActionCommon.CreateSerialNumber(Session["UserID"].ToString());

                }
                else  //退款
                {
                    ViewData["SERIALNUMBER"] = SystemConstSet.ACCOUNTREFUNDFLAG + ActionCommon.CreateSerialNumber(Session["UserID"].ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountsPrestore"), ex);
                // Both constants hold Error, so this goes to the Error action of the Error
                // controller, not to ErrorPage as ChargeAccountsInfo does.
                return RedirectToAction(SystemConstSet.CHILDERRORPAGE, SystemConstSet.CHILDERRORPATH);
            }
           
            // Reached only after SERIALNUMBER is set.
            return View();
        }

        /// <summary>
        /// 预缴款详细信息查询界面
        /// </summary>
        /// <returns></returns>
        public ActionResult ChargeAccountsDetail()
        {
            return View();
        }

        /// <summary>
        /// 收费类别分配页面
        /// </summary>
        /// <returns></returns>
        public ActionResult ChargeTypeAssigner()
        {
            return View();
        }        

        /// <summary>
        /// 收费类型和项目界面加载数据及其树
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string ChargeTypeInfoViewTree(FormCollection collection)
        {
            try
            {
                // The tree is scoped by the session UserID; the table returned is turned into
                // store text by Josn.TableToJosnStore and sent as the raw string response.
                return Josn.TableToJosnStore(IChargeTypeInfo.ChargeTypeInfoViewTree(Session["UserID"].ToString()));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeTypeInfoViewTree"), ex);
                // The fallback is a literal store with totalProperty 0 and an empty root array, so
                // a client grid gets no rows instead of an error page; every string-returning
                // action here uses the same text.
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 收费类别和项目选择查询
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltChargeTypeInfo(FormCollection collection)
        {
            try
            {
                // GetValue returns null for a missing key, and int.Parse rejects text such as 12a
                // or numbers beyond Int32 range, so a bad chtyCode ends in the catch before any
                // query runs.
                int chtyCode = int.Parse(collection.GetValue("chtyCode").AttemptedValue.ToString());
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltChargeTypeInfo(chtyCode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltChargeTypeInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 收费项目查询
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltChargeItemInfo(FormCollection collection)
        {
            try
            {
                int areaCode = int.Parse(collection.GetValue("areaCode").AttemptedValue.ToString());
                int chtyCode = int.Parse(collection.GetValue("chtyCode").AttemptedValue.ToString());
                // The item list is narrowed by both area and charge type; areaCode is parsed
                // first, so if it is bad, chtyCode is never read.
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltChargeItemInfo(areaCode, chtyCode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltChargeItemInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 收费项目的价格查询
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltChargePriceInfo(FormCollection collection)
        {
            try
            {
                int itemCode = int.Parse(collection.GetValue("itemCode").AttemptedValue.ToString());
                // Prices are looked up by item code alone, without area or charge type.
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltChargePriceInfo(itemCode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltChargePriceInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 保存右侧的收费项目数据
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChargeTypeInfoSave(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                int chtyCode = int.Parse(collection.GetValue("chtyCode").AttemptedValue.ToString());

                //收费项目信息
                string chitCodeArray = collection.GetValue("chitCodeArray").AttemptedValue.ToString();
                string chprCodeArray = collection.GetValue("chprCodeArray").AttemptedValue.ToString();

                // Only chtyCode is checked as an integer; chitCodeArray and chprCodeArray are
                // forwarded as raw, unsplit strings, so their separator format is whatever
                // ChargeTypeInfoSave expects.
                result = IChargeTypeInfo.ChargeTypeInfoSave(chtyCode, chitCodeArray, chprCodeArray);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeTypeInfoSave"), ex);
                // On failure the Result is the fresh one made at the top, with only Flag and
                // ErrorMsg set for the client to show a fixed message.
                result.Flag = false;
                result.ErrorMsg = "您所选择收费项目添加失败，请重新添加！";
            }

            // Json builds a JsonResult that by default refuses GET requests, consistent with the
            // POST-only attribute.
            return Json(result);
        }

        /// <summary>
        /// 保存收费项目详细信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveChargeTypeDetailInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                int chtyCode = int.Parse(collection.GetValue("CHTY_CODE").AttemptedValue.ToString());
                int chitCode = int.Parse(collection.GetValue("CHIT_CODE").AttemptedValue.ToString());
                int chprCode = int.Parse(collection.GetValue("CHPR_CODE").AttemptedValue.ToString());

                // Unlike ChargeTypeInfoSave, this reads upper-case keys (CHTY_CODE, CHIT_CODE,
                // CHPR_CODE) and parses each as one integer, so it takes a single code of each
                // kind rather than array strings.
                result = IChargeTypeInfo.SaveChargeTypeDetailInfo(chtyCode, chitCode, chprCode);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveChargeTypeDetailInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = "您所选择收费项目添加失败，请重新添加！";
            }

            return Json(result);
        }

        /// <summary>
        /// 收费类型和项目界面中新增收费类别保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveChargeTypeInfo(FormCollection collection) 
        {
            Result result = new Result();
            try
            {
                //收费类别对象
                BDU_CHARGE_TYPE BCTobj = new BDU_CHARGE_TYPE();
                // The name is URL-decoded again after ASP.NET's own form decoding, so text the
                // client encoded before posting arrives readable; a literal plus sign becomes a
                // space, so A+B is saved as A B.
                BCTobj.CHTY_NAME = HttpUtility.UrlDecode(collection.GetValue("CHTY_NAME").AttemptedValue.ToString());
                BCTobj.AREA_CODE = int.Parse(collection.GetValue("AREA_CODE").AttemptedValue.ToString());
                // CHTY_CODE is not set here, unlike EditChargeTypeInfo, so the object reaches
                // SaveChargeTypeInfo with that property's default value.
                result = IChargeTypeInfo.SaveChargeTypeInfo<BDU_CHARGE_TYPE>(BCTobj);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveChargeTypeInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 小区下的收费类别新增保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 收费类型和项目界面中编辑修改的收费类别名称保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditChargeTypeInfo(FormCollection collection) 
        {
            Result result = new Result();
            try
            {
                //收费类别对象
                BDU_CHARGE_TYPE BCTobj = new BDU_CHARGE_TYPE();
                BCTobj.CHTY_CODE = int.Parse(collection.GetValue("CHTY_CODE").AttemptedValue.ToString());
                BCTobj.CHTY_NAME = HttpUtility.UrlDecode(collection.GetValue("CHTY_NAME").AttemptedValue.ToString());
                BCTobj.AREA_CODE = int.Parse(collection.GetValue("AREA_CODE").AttemptedValue.ToString());
                // Same decoding and parsing as SaveChargeTypeInfo, plus CHTY_CODE, which picks the
                // category whose name and area are sent for the edit.
                result = IChargeTypeInfo.EditChargeTypeInfo<BDU_CHARGE_TYPE>(BCTobj);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveChargeTypeInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 您所选择小区下的收费类别名称修改保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 收费类型和项目界面删除收费类别
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult DelChargeTypeInfo(FormCollection collection) 
        {
            Result result = new Result();
            try
            {
                //收费类别主键
                int chtyCode = int.Parse(collection.GetValue("CHTY_CODE").AttemptedValue.ToString());
                // Deletion is requested by category key alone; no area is sent with it.
                result = IChargeTypeInfo.DelChargeTypeInfo(chtyCode);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DelChargeTypeInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 您所选择小区下的小区下的收费类别删除失败，请重新选择！";
            }

            return Json(result);
        }

        /// <summary>
        /// 从项目列表中删除收费项目
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult DelChargeItemInfo(FormCollection collection) 
        {
            Result result = new Result();
            try
            {
                //收费类别主键
                int chtyCode = int.Parse(collection.GetValue("CHTY_CODE").AttemptedValue.ToString());
                string chitCode = collection.GetValue("CHIT_CODE").AttemptedValue.ToString();

                // CHIT_CODE is forwarded unparsed, so no integer check happens for it here, while
                // CHTY_CODE must parse as Int32.
                result = IChargeTypeInfo.DelChargeItemInfo(chtyCode, chitCode);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DelChargeItemInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 您所选择收费类别下的收费项目删除失败，请重新选择！";
            }

            return Json(result);
        }

        /// <summary>
        /// 左侧“已设置收费账户类别”，收费账户列表
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltYetChargeAccounts(FormCollection collection)
        {
            try
            {
                int roomId = int.Parse(collection.GetValue("roomId").AttemptedValue.ToString());
                // The Yet and No account lists both read the same roomId field and differ only in
                // the IChargeTypeInfo method called.
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltYetChargeAccounts(roomId));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltYetChargeAccounts"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 右侧“未设置收费账户类别”，收费账户列表
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltNoChargeAccounts(FormCollection collection) 
        {
            try
            {
                int roomId = int.Parse(collection.GetValue("roomId").AttemptedValue.ToString());
                // Mirror of SeltYetChargeAccounts with the same input and the same empty-store
                // fallback.
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltNoChargeAccounts(roomId));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltNoChargeAccounts"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 账户类别开户
        /// </summary>
        /// <param name="collection"></param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ChargeAccountsAdd(FormCollection collection) 
        {
            Result result = new Result();
            try
            {
                // 账户类别ID
                string accoCode = collection.GetValue("accoCode").AttemptedValue.ToString();

                // accoCode is the raw posted string. ChargeAccountInfoOpen does the same with the
                // accountOpenCode field, and neither passes an operator or serial number, unlike
                // the closing actions.
                result = IChargeTypeInfo.ChargeAccountsAdd(accoCode);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountsAdd"), ex);
                result.Flag = false;
                result.ErrorMsg = " 您所选择收费项目开户失败，请重新选择！";
            }

            return Json(result);
        }

        /// <summary>
        /// 左侧“预存款明细”，收费账户列表
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltExcessChargeAccounts(FormCollection collection)
        {
            try
            {
                int roomCode = int.Parse(collection.GetValue("roomCode").AttemptedValue.ToString());
                // This lookup reads roomCode, not roomId as the other account lists do, so the
                // client must post that field name.
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltExcessChargeAccounts(roomCode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltExcessChargeAccounts"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 预收款登记保存
        /// </summary>
        /// <param name="collection"></param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveChargeAccountsPrestore(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // 操作员代码
                string operCode = Session["UserID"].ToString();

                //流水号
                string accountSerialNumber = collection.GetValue("accountSerialNumber").AttemptedValue.ToString();

                //“应存款”账户ID和值
                string accoCodeAndDeposit = collection.GetValue("accoCodeAndDeposit").AttemptedValue.ToString();
                // Split keeps empty entries: a;b gives two elements, a;b; gives three with a
                // trailing empty string, and an empty field gives one empty element; how each
                // element's account ID and value are read is left to the callee.
                string[] codeAndDeposit = accoCodeAndDeposit.Split(';');

                //“结余款”账户ID和值
                string accoCodeAndBalance = collection.GetValue("accoCodeAndBalance").AttemptedValue.ToString();
                string[] codeAndBalance = accoCodeAndBalance.Split(';');

                // The operator comes from the session, while the serial number is taken from the
                // posted accountSerialNumber rather than built here; in this controller,
                // ChargeAccountsPrestore is where numbers with the 15 or 16 prefix are produced.
                result = IChargeTypeInfo.SaveChargeAccountsPrestore(operCode, accountSerialNumber, codeAndDeposit, codeAndBalance);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveChargeAccountsPrestore"), ex);
                result.Flag = false;
                result.ErrorMsg = " 本次预存金额失败，请重新存入！";
            }

            return Json(result);
        }

        /// <summary>
        /// 帐户收费项目销户保存
        /// </summary>
        /// <param name="operCode">操作人ID</param>
        /// <param name="serialNumber">操作账单流水号</param>
        /// <param name="accoCode">账户ID</param>
        /// <param name="roomCode">房屋ID</param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ChargeAccountClosing(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                //销户操作员
                string operCode = Session["UserID"].ToString();
                //销户流水号
                string serialNumber = SystemConstSet.ACCOUNTTRANSFERFLAG + ActionCommon.CreateSerialNumber(Session["UserID"].ToString());
                //账户类别ID
                int accoCode = int.Parse(collection.GetValue("accoCode").AttemptedValue.ToString());
                //房屋ID
                int roomCode = int.Parse(collection.GetValue("roomCode").AttemptedValue.ToString());

                // Here the serial number is built on the server at request time with the
                // ACCOUNTTRANSFERFLAG prefix 17, and the session UserID is read twice: once as
                // operator and once as input to CreateSerialNumber.
                result = IChargeTypeInfo.ChargeAccountClosing(operCode, serialNumber, accoCode, roomCode);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountClosing"), ex);
                result.Flag = false;
                result.ErrorMsg = " 帐户收费项目销户失败，请重新进行销户！";
            }

            return Json(result);
        }

        /// <summary>
        /// 预缴款退款
        /// </summary>
        /// <param name="collection"></param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult BackChargeAccountsPrestore(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // 操作员代码
                string operCode = Session["UserID"].ToString();

                //流水号
                string accountSerialNumber = collection.GetValue("accountSerialNumber").AttemptedValue.ToString();

                //“应存款”账户ID和值
                string accoCodeAndDeposit = collection.GetValue("accoCodeAndDeposit").AttemptedValue.ToString();
                string[] codeAndDeposit = accoCodeAndDeposit.Split(';');

                //“结余款”账户ID和值
                string accoCodeAndBalance = collection.GetValue("accoCodeAndBalance").AttemptedValue.ToString();
                string[] codeAndBalance = accoCodeAndBalance.Split(';');

                // The form is parsed exactly as in SaveChargeAccountsPrestore, with the same Split
                // rules; only the target method, BackChargeAccountsPrestore, differs.
                result = IChargeTypeInfo.BackChargeAccountsPrestore(operCode, accountSerialNumber, codeAndDeposit, codeAndBalance);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "BackChargeAccountsPrestore"), ex);
                result.Flag = false;
                result.ErrorMsg = " 本次退费金额失败，请重新退费！";
            }

            return Json(result);
        }

        /// <summary>
        /// 帐户收费项目开户保存
        /// </summary>
        /// <param name="operCode">操作人ID</param>
        /// <param name="accoCode">账户ID</param>
        /// <param name="roomCode">房屋ID</param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ChargeAccountInfoOpen(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                //账户类别ID
                string accoCode = collection.GetValue("accountOpenCode").AttemptedValue.ToString();

                result = IChargeTypeInfo.ChargeAccountInfoOpen(accoCode);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountInfoOpen"), ex);
                result.Flag = false;
                result.ErrorMsg = " 您所选择收费项目开户失败，请重新选择！";
            }

            return Json(result);
        }

        /// <summary>
        /// 帐户收费项目销户保存
        /// </summary>
        /// <param name="operCode">操作人ID</param>
        /// <param name="serialNumber">操作账单流水号</param>
        /// <param name="accoCode">账户ID</param>
        /// <param name="roomCode">房屋ID</param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ChargeAccountInfoClose(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                //销户操作员
                string operCode = Session["UserID"].ToString();
                //销户流水号
                string serialNumber = SystemConstSet.ACCOUNTTRANSFERFLAG + ActionCommon.CreateSerialNumber(Session["UserID"].ToString());
                //账户类别ID
                string accoCode = collection.GetValue("accountCloseCode").AttemptedValue.ToString();
                //房屋ID
                int roomCode = int.Parse(collection.GetValue("roomCode").AttemptedValue.ToString());

                // Same serial-number scheme as ChargeAccountClosing, but the account code is the
                // unparsed accountCloseCode string rather than an Int32, while roomCode is still
                // parsed.
                result = IChargeTypeInfo.ChargeAccountInfoClose(operCode, serialNumber, accoCode, roomCode);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountClosing"), ex);
                result.Flag = false;
                result.ErrorMsg = " 帐户收费项目销户失败，请重新进行销户！";
            }

            return Json(result);
        }

        /// <summary>
        /// 帐户收费项目快速开户保存
        /// </summary>
        /// <param name="operCode">操作人ID</param>
        /// <param name="roomCodeInfo">房屋ID</param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult ChargeAccountInfoListOpen(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                //房屋ID集合
                string roomCodeInfo = collection.GetValue("roomCodeInfo").AttemptedValue.ToString();

                // roomCodeInfo is the only input and is forwarded unparsed; nothing here reads the
                // session, so this action does not need a UserID.
                result = IChargeTypeInfo.ChargeAccountInfoListOpen(roomCodeInfo);

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeAccountInfoListOpen"), ex);
                result.Flag = false;
                result.ErrorMsg = " 帐户收费项目快速开户失败，请重新进行快速开户！";
            }

            return Json(result);
        }

        /// <summary>
        /// 查询预收款账户明细
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltAccountsDetailInfo(FormCollection collection)
        {
            try
            {
                Hashtable conditions = new Hashtable();
                for (int i = 0; i < collection.AllKeys.Count(); i++)
                {
                    // Every posted key is copied into the conditions table with its value
                    // URL-decoded, so the client chooses the filter fields; posting roomCode=12
                    // adds the entry roomCode with value 12.
                    conditions.Add(collection.AllKeys[i], HttpUtility.UrlDecode(collection.GetValue(collection.AllKeys[i]).AttemptedValue.ToString()));
                }
                //操作员ID 提取过来
                conditions.Add("OPERID", Session["UserID"].ToString());
                // OPERID is added after the loop, so a form that already posted an OPERID field
                // makes Hashtable.Add throw ArgumentException and the empty store comes back.
                // Otherwise the query runs with PAGESIZE 15 and is formatted by
                // TableToJosnForPage, the only paged response in this controller.
                return Josn.TableToJosnForPage(IChargeTypeInfo.SeltAccountsDetailInfo(conditions, SystemConstSet.PAGESIZE));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltAccountsDetailInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 某房源小区下所有的收费类别，用于收费类别分配指定房间
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltAreaChargeType(FormCollection collection)
        {
            try
            {
                int areaCode = int.Parse(collection.GetValue("areaCode").AttemptedValue.ToString());
                // Lists the categories of one area, read from the same areaCode field that
                // SeltChargeItemInfo uses.
                return Josn.TableToJosnStore(IChargeTypeInfo.SeltAreaChargeType(areaCode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltAreaChargeType"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 收费类型分配批量和单个保存
        /// </summary>
        /// <param name="collection"></param>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveChargeTypeAssigner(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                string roomCodeArray = collection.GetValue("roomCodeArray").AttemptedValue.ToString();//房间IDs
                string chtyCode = collection.GetValue("chtyCode").AttemptedValue.ToString(); //收费类型ID
                string objFlag = collection.GetValue("objFlag").AttemptedValue.ToString();//批量和单个的标识

                // All three values stay strings; the layout of roomCodeArray and the meaning of
                // objFlag (batch or single, per the field comment) are interpreted only inside
                // SaveChargeTypeAssigner.
                result = IChargeTypeInfo.SaveChargeTypeAssigner(roomCodeArray, chtyCode, objFlag);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveChargeTypeAssigner"), ex);
                result.Flag = false;
                result.ErrorMsg = "套户收费类别的批量分配失败，请与管理员联系！";
            }

            // The same failed Result, with its batch-assignment message, is returned whether the
            // request was a batch or a single assignment.
            return Json(result);
        }


    }
}
