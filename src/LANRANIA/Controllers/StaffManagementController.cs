/*
 * Serves the staff administration screens for module (menu function) entries, operators and roles,
 * all through the one OperatorManagement instance held in ThisStaff. The module actions read
 * Request.Form fields and build a Function object. They call FunctionMethod or PublicMethods with
 * it, then either concatenate HTML table rows into ViewData or pick a message for the shared
 * Module_Page and Message_Page views. The operator and role actions URL-decode FormCollection
 * values and pass them to OperatorMethod or RoleMethod, returning JSON text or a Json-wrapped
 * Common.Result. On an exception they log through log4net and answer with an empty-table JSON
 * literal, a Result whose Flag is false, or a redirect to the error controller. The session keys
 * UserID and User_Type scope most queries, and a User_Type of "0" selects the unrestricted
 * variants of lists.
 */
using LANRANIA.App_Code;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using log4net;
using System;

namespace LANRANIA.Controllers
{
    /// <summary>
    /// MVC controller whose actions fall into three groups (module functions, operators and roles),
    /// all sharing the ThisStaff data object and the session keys UserID and User_Type.
    /// </summary>
    public class StaffManagementController : Controller
    {
        /// <summary>
        /// One logger shared by every instance; each catch block logs a method name together with
        /// the exception.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StaffManagementController));

        #region 操作员管理模块

        /// <summary>
        /// Built with each controller instance using the data-components link type and the
        /// connection string from Common.PubConstant; every action reaches the data layer only
        /// through this object's FunctionMethod, OperatorMethod, RoleMethod and PublicMethods
        /// members.
        /// </summary>
        private StaffManagement.OperatorManagement ThisStaff = new StaffManagement.OperatorManagement(StaffManagement.OperatorManagement.DataLinkType.DataComponents, Common.PubConstant.ConnectionString.ToString());

        #region 模块功能管理

        /// <summary>
        /// Lists module functions as pre-rendered HTML rows: a blank or missing Node_ID lists
        /// everything, otherwise the list is filtered by that node and the Node_ID_Checkbox flag.
        /// </summary>
        public ActionResult Module()
        {
            List<StaffManagement.Objects.Function> NodeDataList;
            string Node_ID;
            string Node_ID_Checkbox;
            try
            {
                // A missing Node_ID field makes Trim throw on null, and the outer catch then falls
                // back to the unfiltered list, so a first visit without a form post still shows
                // all rows.
                Node_ID = Request.Form["Node_ID"].Trim();
                if (Node_ID.Trim() == "")
                {
                    NodeDataList = ThisStaff.FunctionMethod.FunctionList();
                }
                else
                {
                    try
                    {
                        // Only the exact value "E" passes true to FunctionList; any other value,
                        // or a missing field (which throws and lands in the inner catch), passes
                        // false.
                        Node_ID_Checkbox = Request.Form["Node_ID_Checkbox"].Trim();
                        if (Node_ID_Checkbox == "E")
                        {
                            NodeDataList = ThisStaff.FunctionMethod.FunctionList(Node_ID.Trim(), true);
                        }
                        else
                        {
                            NodeDataList = ThisStaff.FunctionMethod.FunctionList(Node_ID.Trim(), false);
                        }
                    }
                    catch
                    {
                        NodeDataList = ThisStaff.FunctionMethod.FunctionList(Node_ID.Trim(), false);
                    }
                }
            }
            catch
            {
                NodeDataList = ThisStaff.FunctionMethod.FunctionList();
            }
            // The view receives the row count as a string alongside the concatenated rows in
            // ThisList.
            ViewData["ListCount"] = NodeDataList.Count.ToString();
            ViewData["ThisList"] = "";
            int i = 0;
            foreach (StaffManagement.Objects.Function NodeData in NodeDataList)
            {
                // Rows alternate colours by index: i = 0, 2, 4… get #DEF0F3 and odd rows #FFFFFF,
                // and mouse-out restores that same colour. Text cells are HTML-encoded, while
                // NODE_ID is URL-encoded in the onclick arguments, and the Module_Edit,
                // Module_Show and Module_Del actions URL-decode it again.
                ViewData["ThisList"] = ViewData["ThisList"] + "<tr style=\"background-color:" + (i % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (i % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\">"
                                     + "<td><lable>" + HttpUtility.HtmlEncode(NodeData.FUNC_ID.ToString()) + "</lable></td>"
                                     + "<td><lable>" + HttpUtility.HtmlEncode(NodeData.NODE_ID.ToString()) + "</lable></td>"
                                     + "<td><lable>" + HttpUtility.HtmlEncode(NodeData.PARENT_ID.ToString()) + "</lable></td>"
                                     + "<td><lable>" + HttpUtility.HtmlEncode(NodeData.MENU_TEXT.ToString()) + "</lable></td>"
                                     + "<td><lable>" + (NodeData.MENU_IS_USE.ToString() == "1" ? "是" : "否").ToString() + "</lable></td>"
                                     + "<td><a href=\"javascript:\" class=\"link_x\" onclick=\"display_show('" + HttpUtility.UrlEncode(NodeData.NODE_ID.ToString()).ToString() + "')\">名 细</a>&nbsp;&nbsp;&nbsp;&nbsp;"
                                     + "<a id=\"Module_Edit\" href=\"javascript:\" class=\"link_x\"  onclick=\"display_edit('" + HttpUtility.UrlEncode(NodeData.NODE_ID.ToString()).ToString() + "')\">修 改</a>&nbsp;&nbsp;&nbsp;&nbsp;"
                                     + "<a id=\"Module_Del\" class=\"link_redx\" href=\"javascript:\" onclick=\"display_del('" + HttpUtility.UrlEncode(NodeData.NODE_ID.ToString()).ToString() + "')\">删 除</a></td>"
                                     + "</tr>";
                // The index drives only the row striping above.
                i++;
            }
            return View();
        }

        /// <summary>
        /// Opens the shared Module_Page form in Add mode with an empty message.
        /// </summary>
        public ActionResult Module_Add()
        {
            // Suggests the next function ID as one above the current maximum; for example, a
            // maximum of 41 pre-fills 42.
            ViewData["MAX"] = ThisStaff.FunctionMethod.Function_MAX() + 1;
            ViewData["ReturnMessage"] = "";
            ViewData["Page_Name"] = "Add";
            return View("Module_Page");
        }

        /// <summary>
        /// Edit, Show and Del all load the same record through Module_PageData and differ only in
        /// the Page_Name they hand to Module_Page.
        /// </summary>
        public ActionResult Module_Edit(string NODE_ID)
        {
            // Decoding reverses the UrlEncode applied to NODE_ID when the list rows were built.
            Module_PageData(HttpUtility.UrlDecode(NODE_ID).ToString());
            ViewData["Page_Name"] = "Edit";
            return View("Module_Page");
        }

        public ActionResult Module_Show(string NODE_ID)
        {
            Module_PageData(HttpUtility.UrlDecode(NODE_ID).ToString());
            ViewData["Page_Name"] = "Show";
            return View("Module_Page");
        }

        public ActionResult Module_Del(string NODE_ID)
        {
            Module_PageData(HttpUtility.UrlDecode(NODE_ID).ToString());
            ViewData["Page_Name"] = "Del";
            return View("Module_Page");
        }

        /// <summary>
        /// Deletes the function described by the posted form, wrapping it in a one-item list
        /// because PublicMethods.Delete takes a list plus a table selector.
        /// </summary>
        public ActionResult Module_RunDel()
        {
            StaffManagement.Objects.Function ThisList = Function_Date();
            List<StaffManagement.Objects.Function> List = new List<StaffManagement.Objects.Function>();
            List.Add(ThisList);
            StaffManagement.Objects.ReturnStatus DataStatus = ThisStaff.PublicMethods.Delete(StaffManagement.OperatorManagement.DataListType_Add_Del.FUNCTION, List);
            if (DataStatus.Status)
            {
                ViewData["ReturnMessage"] = "删除成功";
            }
            else
            {
                // A false Status is reported as "in use or error" without telling the two cases
                // apart.
                ViewData["ReturnMessage"] = "模块功能已被使用或发生异常，删除失败";
            }
            ViewData["MessageTitle"] = "删除模块功能";
            return View("Message_Page");
        }

        /// <summary>
        /// Updates one function after the same field checks that Module_Save applies, then shows
        /// the outcome on Message_Page.
        /// </summary>
        public ActionResult Module_UpDate()
        {
            StaffManagement.Objects.Function ThisList = Function_Date();
            // Every required field must be non-empty and a node may not be its own parent; for
            // example NODE_ID "A01" with PARENT_ID "A01" is rejected. MENU_IS_USE always arrives
            // as "1" or "0" from Function_Date, so that part of the test always passes.
            if (ThisList.FUNC_ID.ToString() != "" && ThisList.MENU_IS_USE.ToString() != "" && ThisList.MENU_SORT.ToString() != ""
                && ThisList.MENU_TEXT.ToString() != "" && ThisList.MENU_VALUE.ToString() != "" && ThisList.NODE_ID.ToString() != ""
                && ThisList.NODE_ID.ToString() != ThisList.PARENT_ID.ToString())
            {
                List<StaffManagement.Objects.Function> List = new List<StaffManagement.Objects.Function>();
                List.Add(ThisList);
                StaffManagement.Objects.ReturnStatus DataStatus = ThisStaff.PublicMethods.Update(StaffManagement.OperatorManagement.DataListType_Update.FUNCTION, List);
                if (DataStatus.Status)
                {
                    ViewData["ReturnMessage"] = "修改成功";
                }
                else
                {
                    ViewData["ReturnMessage"] = "修改时发生异常，修改失败";
                }
            }
            else
            {
                ViewData["ReturnMessage"] = "修改失败，填写数据不合法或为空";
            }
            ViewData["MessageTitle"] = "修改模块功能";
            return View("Message_Page");
        }

        /// <summary>
        /// Inserts a new function and then returns to the Add form rather than to Message_Page, so
        /// the user can keep entering records.
        /// </summary>
        public ActionResult Module_Save()
        {
            StaffManagement.Objects.Function ThisList = Function_Date();
            if (ThisList.FUNC_ID.ToString() != "" && ThisList.MENU_IS_USE.ToString() != "" && ThisList.MENU_SORT.ToString() != ""
                && ThisList.MENU_TEXT.ToString() != "" && ThisList.MENU_VALUE.ToString() != "" && ThisList.NODE_ID.ToString() != ""
                && ThisList.NODE_ID.ToString() != ThisList.PARENT_ID.ToString())
            {
                List<StaffManagement.Objects.Function> List = new List<StaffManagement.Objects.Function>();
                List.Add(ThisList);
                // Uses the Add_Del table selector, the same enum that Module_RunDel passes to
                // Delete.
                StaffManagement.Objects.ReturnStatus DataStatus = ThisStaff.PublicMethods.Add(StaffManagement.OperatorManagement.DataListType_Add_Del.FUNCTION, List);
                if (DataStatus.Status)
                {
                    ViewData["ReturnMessage"] = "保存成功，您可以继续添加新数据或关闭此窗口";
                }
                else
                {
                    ViewData["ReturnMessage"] = "保存时发生异常，保存失败";
                }
            }
            else
            {
                ViewData["ReturnMessage"] = "保存失败，填写数据不合法或为空";
            }
            // MAX is recomputed after the insert attempt, so after a successful save the suggested
            // ID moves past the row just added.
            ViewData["MAX"] = ThisStaff.FunctionMethod.Function_MAX() + 1;
            ViewData["Page_Name"] = "Add";
            return View("Module_Page");
        }

        /// <summary>
        /// Fills ViewData for Module_Page from the first match of an unflagged FunctionList lookup;
        /// if the lookup returns no rows, indexing [0] throws, and nothing here catches it.
        /// </summary>
        private void Module_PageData(string NODE_ID)
        {
            List<StaffManagement.Objects.Function> ListInfo = ThisStaff.FunctionMethod.FunctionList(NODE_ID, false);
            ViewData["FUNC_ID"] = ListInfo[0].FUNC_ID.ToString();
            ViewData["MENU_IS_USE"] = ListInfo[0].MENU_IS_USE.ToString();
            ViewData["MENU_SORT"] = ListInfo[0].MENU_SORT.ToString();
            ViewData["MENU_TEXT"] = ListInfo[0].MENU_TEXT.ToString();
            ViewData["MENU_VALUE"] = ListInfo[0].MENU_VALUE.ToString();
            ViewData["NODE_ID"] = ListInfo[0].NODE_ID.ToString();
            ViewData["PARENT_ID"] = ListInfo[0].PARENT_ID.ToString();
        }

        /// <summary>
        /// Builds a Function from the posted form fields, all trimmed; a missing field throws on
        /// Trim, and none of the three callers catches that.
        /// </summary>
        private StaffManagement.Objects.Function Function_Date()
        {
            StaffManagement.Objects.Function ModelFunction = new StaffManagement.Objects.Function();
            ModelFunction.FUNC_ID = Request.Form["FUNC_ID"].Trim();
            // The form posts the display text: "是" maps to "1" and any other value to "0", the
            // same codes that Module shows back as 是/否.
            ModelFunction.MENU_IS_USE = Request.Form["MENU_IS_USE"].Trim() == "是" ? "1" : "0";
            ModelFunction.MENU_SORT = Request.Form["MENU_SORT"].Trim();
            ModelFunction.MENU_TEXT = Request.Form["MENU_TEXT"].Trim();
            // Single quotes are doubled, the SQL string-literal escape, so a'b is stored as a''b
            // in the statement text.
            ModelFunction.MENU_VALUE = Request.Form["MENU_VALUE"].Trim().Replace("'", "''");
            ModelFunction.NODE_ID = Request.Form["NODE_ID"].Trim();
            // A blank parent is stored as the literal "ROOT"; this also means a node whose own ID
            // is ROOT and whose parent is blank fails the self-parent check.
            ModelFunction.PARENT_ID = Request.Form["PARENT_ID"].Trim() == "" ? "ROOT" : Request.Form["PARENT_ID"].Trim();
            return ModelFunction;
        }
        #endregion

        #region 操作员管理

        /// <summary>
        /// 操作员管理页面显示
        /// </summary>
        /// <returns>操作员管理页面</returns>
        public ActionResult Operator()
        {
            // The status drop-down options come from an XML source keyed by system, table and
            // field names; any failure sends the user to the ErrorPage action.
            try
            {
                //状态下拉菜单
                ViewData["OPER_IS_USE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_IS_USE"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Operator"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 操作员管理根据查询条件查询操作员信息
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns>操作员信息</returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltOperatorInfo(FormCollection collection)
        {
            try
            {
                // Both session values are required; if the session has expired, ToString throws on
                // null and the catch returns the empty-page JSON.
                string userId = Session["UserID"].ToString();
                string userType = Session["User_Type"].ToString();

                string OPER_CODE = HttpUtility.UrlDecode(collection.GetValue("OPER_CODE").AttemptedValue.ToString());
                string OPER_NAME = HttpUtility.UrlDecode(collection.GetValue("OPER_NAME").AttemptedValue.ToString());
                string OPER_IS_USE = HttpUtility.UrlDecode(collection.GetValue("OPER_IS_USE").AttemptedValue.ToString());
                // indexPage is parsed with int.Parse, so a non-numeric value also ends in the
                // catch; the page size comes from SystemConstSet.PAGESIZE.
                string indexPage = collection.GetValue("indexPage").AttemptedValue.ToString();
                // The user ID and user type are passed along with the filters so the data layer
                // can scope the result to the caller before it is turned into paged JSON.
                return Common.Josn.TableToJosnForPage(ThisStaff.OperatorMethod.GetOperatorInfo(userId, userType, OPER_CODE, OPER_NAME, OPER_IS_USE, int.Parse(indexPage), SystemConstSet.PAGESIZE));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltOperatorInfo"), ex);
                // This literal has the same shape as a real page (a total of 0 and an empty root
                // array), so the client grid shows an empty table instead of failing.
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 操作员新增修改打开窗口页面
        /// </summary>
        /// <returns>操作员新增修改页面</returns>
        public ActionResult Operator_Page()
        {
            try
            {
                //状态下拉菜单
                ViewData["OPER_IS_USE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_IFN_USE"), "Value", "Text");

                //权限下拉菜单
                if (Request.QueryString["userType"] == "add")
                {
                    // In add mode a caller whose type is "0" gets the OPER_SYSTEM_TYPE_ADD option
                    // set, and every other caller gets OPER_SYSTEM_TYPE.
                    if (Session["User_Type"].ToString() == "0")
                    {
                        ViewData["OPER_TYPE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_SYSTEM_TYPE_ADD"), "Value", "Text");
                    }
                    else
                    {
                        ViewData["OPER_TYPE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_SYSTEM_TYPE"), "Value", "Text");
                    }
                }
                else
                {
                    // In edit mode a row of type "0" gets the OPER_SYSTEM_TYPE_EDIT set, and other
                    // rows fall back to the add-mode rule. A missing rowType throws here and leads
                    // to the Error action.
                    if (Request.QueryString["rowType"].ToString() == "0")
                    {
                        ViewData["OPER_TYPE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_SYSTEM_TYPE_EDIT"), "Value", "Text");
                    }
                    else
                    {
                        if (Session["User_Type"].ToString() == "0")
                        {
                            ViewData["OPER_TYPE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_SYSTEM_TYPE_ADD"), "Value", "Text");
                        }
                        else
                        {
                            ViewData["OPER_TYPE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "OPERATOR", "OPER_SYSTEM_TYPE"), "Value", "Text");
                        }
                    }
                }

                //默认密码
                ViewData["OPER_PW"] = SystemConstSet.DEFAULT_PASS;

                //区域配置表下拉菜单
                if (Session["User_Type"].ToString() == "0")
                {
                    ViewData["POWERAREAASSIGN"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", ""), "Value", "Text");
                }
                else
                {
                    ViewData["POWERAREAASSIGN"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT A.AREA_CODE FROM ROOM_AREAS A INNER JOIN POWER_AREA_ASSIGN B ON A.AREA_CODE = B.AREA_CODE AND B.OPER_ID=" + Session["UserID"].ToString() + ")"), "Value", "Text");
                }
                // Roles are always limited to active ones with ROLE_ID above 1; a caller not of
                // type "0" is further limited to the roles assigned to them, so a caller holding
                // roles 1, 3 and 5 sees 3 and 5 only when those are active.
                if (Session["User_Type"].ToString() == "0")
                {
                    ViewData["POWERROLEASSIGN"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("POWER_ROLES", "ROLE_ID", "ROLE_NAME", " AND ROLE_IS_USE=1 AND ROLE_ID >1 "), "Value", "Text");
                }
                else
                {
                    ViewData["POWERROLEASSIGN"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("POWER_ROLES", "ROLE_ID", "ROLE_NAME", " AND ROLE_IS_USE=1 AND ROLE_ID IN (SELECT ROLE_ID FROM POWER_ROLE_ASSIGN WHERE OPER_ID=" + Session["UserID"].ToString() + ") AND ROLE_ID >1 "), "Value", "Text");
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Operator_Page"), ex);
                // This catch redirects to the Error action, unlike the ErrorPage action used by
                // Operator and Role.
                return RedirectToAction("Error", "Error");
            }
            return View();
        }

        /// <summary>
        /// 操作员管理点击数据列信息填写
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltOperatorInForm(FormCollection collection)
        {
            // Looks up one operator by the decoded rowId and returns it as store-style JSON to
            // fill the edit form; any failure returns the empty-table literal.
            try
            {
                string rowId = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                return Common.Josn.TableToJosnStore(ThisStaff.OperatorMethod.SeltOperatorInForm(rowId));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltOperatorInForm"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 操作员管理新增信息保存操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveOperatorIndo(FormCollection collection)
        {
            // The Result is created before the try so that the catch can set Flag and ErrorMsg on
            // it and the client always receives a Json object.
            Common.Result rs = new Common.Result();
            try
            {
                StaffManagement.Objects.Operator SaveOperator = new StaffManagement.Objects.Operator();

                SaveOperator.OPER_CODE = HttpUtility.UrlDecode(collection.GetValue("OPER_CODE").AttemptedValue.ToString());
                SaveOperator.OPER_NAME = HttpUtility.UrlDecode(collection.GetValue("OPER_NAME").AttemptedValue.ToString());
                SaveOperator.OPER_IS_USE = HttpUtility.UrlDecode(collection.GetValue("OPER_IS_USE").AttemptedValue.ToString());
                SaveOperator.OPER_TYPE = HttpUtility.UrlDecode(collection.GetValue("OPER_TYPE").AttemptedValue.ToString());
                // The area and role selections are passed to the data layer as raw decoded
                // strings, exactly as posted.
                string powerAreaId = HttpUtility.UrlDecode(collection.GetValue("powerAreaId").AttemptedValue.ToString());
                string powerRoleId = HttpUtility.UrlDecode(collection.GetValue("powerRoleId").AttemptedValue.ToString());
                // The new operator's parent is the logged-in user taken from the session.
                SaveOperator.OPER_PRAENT_ID = Session["UserID"].ToString();
                // Every new operator starts with the encrypted form of
                // SystemConstSet.DEFAULT_PASS, the same value OperatorInFoReset writes.
                SaveOperator.OPER_PW = Common.DEncrypt.DEncrypt.Encrypt(SystemConstSet.DEFAULT_PASS);
                SaveOperator.OPER_MARKET = HttpUtility.UrlDecode(collection.GetValue("OPER_MARKET").AttemptedValue.ToString());

                rs = ThisStaff.OperatorMethod.SaveOperatorIndo(SaveOperator, powerAreaId, powerRoleId);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveOperatorIndo"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 操作员新增信息保存失败，请重新填写！";
            }
            return Json(rs);
        }

        /// <summary>
        /// 操作员管理修改信息保存操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult UpdataOperatorIndo(FormCollection collection)
        {
            // Same Result-before-try pattern as SaveOperatorIndo.
            Common.Result rs = new Common.Result();
            try
            {
                StaffManagement.Objects.Operator SaveOperator = new StaffManagement.Objects.Operator();

                // Only the ID, status, type, market and the area and role selections are read
                // here; code, name, parent and password are not taken from the form.
                SaveOperator.OPER_ID = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                SaveOperator.OPER_IS_USE = HttpUtility.UrlDecode(collection.GetValue("OPER_IS_USE").AttemptedValue.ToString());
                SaveOperator.OPER_TYPE = HttpUtility.UrlDecode(collection.GetValue("OPER_TYPE").AttemptedValue.ToString());
                string powerAreaId = HttpUtility.UrlDecode(collection.GetValue("powerAreaId").AttemptedValue.ToString());
                string powerRoleId = HttpUtility.UrlDecode(collection.GetValue("powerRoleId").AttemptedValue.ToString());
                SaveOperator.OPER_MARKET = HttpUtility.UrlDecode(collection.GetValue("OPER_MARKET").AttemptedValue.ToString());

                rs = ThisStaff.OperatorMethod.UpdataOperatorIndo(SaveOperator, powerAreaId, powerRoleId);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "UpdataOperatorIndo"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 操作员修改信息保存失败，请重新填写！";
            }
            return Json(rs);
        }

        /// <summary>
        /// 操作员管理点击删除操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult DeltOperatorInFo(FormCollection collection)
        {
            // Deletes the operator named by rowId through OperatorMethod and returns the data
            // layer's Result, or a failure Result if anything throws.
            Common.Result rs = new Common.Result();
            try
            {
                string rowId = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                rs = ThisStaff.OperatorMethod.DeltOperatorInFo(rowId);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DeltOperatorInFo"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 操作员信息删除失败，请重新选择！";
            }
            return Json(rs);
        }

        /// <summary>
        /// 操作员管理列表启用操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        public ActionResult RowDataContentUse(FormCollection collection)
        {
            Common.Result rs = new Common.Result();
            try
            {
                string rowId = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                rs = ThisStaff.OperatorMethod.RowDataContentUse(rowId);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RowDataContentUse"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 操作员状态启用失败，请重新选择！";
            }
            return Json(rs);
        }

        /// <summary>
        /// 操作员管理密码初始化操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult OperatorInFoReset(FormCollection collection)
        {
            Common.Result rs = new Common.Result();
            try
            {
                string rowId = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                // The password is encrypted the same way as at creation, so a reset operator ends
                // up in the same state as a newly added one.
                string password = Common.DEncrypt.DEncrypt.Encrypt(SystemConstSet.DEFAULT_PASS);
                rs = ThisStaff.OperatorMethod.OperatorInFoReset(rowId, password);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DeltOperatorInFo"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 操作员密码初始化失败，请重新选择！";
            }
            return Json(rs);
        }

        #endregion

        #region 角色管理

        /// <summary>
        /// 角色管理页面显示
        /// </summary>
        /// <returns>角色管理页面</returns>
        public ActionResult Role()
        {
            // Builds the role page from three parts: the status drop-down, the role tree for the
            // current user, and an HTML table of operators; any failure redirects to ErrorPage.
            try
            {
                //状态下拉菜单
                ViewData["ROLE_IS_USE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_OPERATOR", "POWER_ROLES", "ROLE_IS_USE"), "Value", "Text");

                //组织树
                ViewData["Tree_Page"] = ThisStaff.RoleMethod.RoleInfoTree(Session["UserID"].ToString(), Session["User_Type"].ToString());

                //操作员列表
                List<StaffManagement.Objects.Operator> OperatorList = ThisStaff.OperatorMethod.OperatorAllList(Session["UserID"].ToString());
                ViewData["OperatorList"] = "";
                int i = 0;
                string type = string.Empty;
                foreach (StaffManagement.Objects.Operator or in OperatorList)
                {
                    // Type codes map to labels as "0" super administrator, "1" administrator and
                    // "2" operator; any other value, including an unexpected one, is labelled
                    // visitor.
                    if(or.OPER_TYPE.ToString() == "0")
                    {
                        type = "系统超级管理员";
                    }
                    else if (or.OPER_TYPE.ToString() == "1")
                    {
                        type = "系统管理员";
                    }
                    else if (or.OPER_TYPE.ToString() == "2")
                    {
                        type = "系统操作员";
                    }
                    else
                    {
                        type = "系统访客";
                    }
                    // Rows use the same striping as Module. The checkbox value holds the
                    // attribute-encoded OPER_ID, which the page reads when linking operators to a
                    // role.
                    ViewData["OperatorList"] = ViewData["OperatorList"] + "<tr style=\"background-color:" + (i % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "}\" onmouseover=\"this.style.background='#A8DEEA';\" onmouseout=\"this.style.background='" + (i % 2 == 0 ? "#DEF0F3" : "#FFFFFF") + "';\">"
                                             + "<td><input name=\"Operator_checkbox\" type=\"checkbox\" value=\"" + HttpUtility.HtmlAttributeEncode(or.OPER_ID.ToString()) + "\" /></td>"
                                             + "<td>" + HttpUtility.HtmlEncode(or.OPER_NAME.ToString()) + "</td>"
                                             + "<td>" + HttpUtility.HtmlEncode(or.OPER_CODE.ToString()) + "</td>"
                                             + "<td>" + type + "</td>"
                                             + "<td>" + (or.OPER_IS_USE.ToString() == "1" ? "是" : "否").ToString() + "</td>"
                                             + "</tr>";
                    i++;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Role"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();

        }

        /// <summary>
        /// 查询角色列表信息
        /// </summary>
        /// <returns>角色菜单页面信息</returns>
        public ActionResult RoleInfoSelt()
        {
            // Starts empty so that the catch path and an empty role list both return an empty
            // string.
            string RoleInfo=string.Empty;
            try
            {
                List<StaffManagement.Objects.Role> RoleList = ThisStaff.RoleMethod.RoleAllList(Session["UserID"].ToString());
                foreach (StaffManagement.Objects.Role r in RoleList)
                {
                    // The values are JavaScript-string-encoded first and attribute-encoded second,
                    // because the browser decodes the onclick attribute before the script parses
                    // the quoted argument; reversing the order would leave the script to see
                    // attribute escapes.
                    string roleIdArg = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(r.ROLE_ID.ToString()));
                    string roleNameArg = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(r.ROLE_NAME.ToString()));
                    // The visible name is only HTML-encoded, and a ROLE_IS_USE of "1" shows 启用
                    // while anything else shows 停用.
                    RoleInfo = RoleInfo + "<li><span><a id=\"Role_Edit\" href=\"javascript:\" onclick=\"display_edit('" + roleIdArg + "')\">修改</a> </span><a href=\"javascript:\" onclick=\"RoleClick('" + roleIdArg + "','" + roleNameArg + "')\" class=\"link_gray\">" + HttpUtility.HtmlEncode(r.ROLE_NAME.ToString()) + "</a> [" + (r.ROLE_IS_USE.ToString() == "1" ? "启用" : "停用").ToString() + "]</li>";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoleList"), ex);
                RoleInfo = "";
            }
            // The whole list markup is returned as one JSON string, which the client is expected
            // to insert as HTML.
            return Json(RoleInfo);
        }

        /// <summary>
        /// 角色管理角色修改打开数据
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult RoleUpdate(FormCollection collection)
        {
            // Returns the role rows for the posted ID, or null serialized as JSON if the lookup
            // throws.
            List<StaffManagement.Objects.Role> RoleList = new List<StaffManagement.Objects.Role>();
            try
            {
                string roleId = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                RoleList = ThisStaff.RoleMethod.RoleInfo(roleId);
            }
            catch (Exception ex)
            {
                RoleList = null;
                _logger.Error(string.Format("Method name is {0}", "RoleUpdate"), ex);
            }
            return Json(RoleList);
        }

        /// <summary>
        /// 角色管理角色新增保存操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns>角色信息更新状态</returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult RoleInfoSave(FormCollection collection)
        {
            Common.Result rs = new Common.Result();
            try
            {
                StaffManagement.Objects.Role SaveRole = new StaffManagement.Objects.Role();

                // The creating user, taken from the session, is recorded as the role's operator.
                SaveRole.OPER_ID = Session["UserID"].ToString();
                SaveRole.ROLE_NAME = HttpUtility.UrlDecode(collection.GetValue("roleName").AttemptedValue.ToString());
                SaveRole.ROLE_IS_USE = HttpUtility.UrlDecode(collection.GetValue("roleIsUse").AttemptedValue.ToString());

                rs = ThisStaff.RoleMethod.RoleInfoSave(SaveRole);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoleInfoSave"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 角色新增信息保存失败，请重新填写！";
            }
            return Json(rs);
        }

        /// <summary>
        /// 角色管理角色修改保存操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns>角色信息更新状态</returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult RoleInfoEdit(FormCollection collection)
        {
            Common.Result rs = new Common.Result();
            try
            {
                StaffManagement.Objects.Role SaveRole = new StaffManagement.Objects.Role();

                // The role ID, name and status all come from the form; nothing from the session is
                // used here.
                SaveRole.ROLE_ID = HttpUtility.UrlDecode(collection.GetValue("roleId").AttemptedValue.ToString());
                SaveRole.ROLE_NAME = HttpUtility.UrlDecode(collection.GetValue("roleName").AttemptedValue.ToString());
                SaveRole.ROLE_IS_USE = HttpUtility.UrlDecode(collection.GetValue("roleIsUse").AttemptedValue.ToString());

                rs = ThisStaff.RoleMethod.RoleInfoEdit(SaveRole);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoleInfoEdit"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 角色信息修改保存失败，请重新填写！";
            }
            return Json(rs);
        }

        /// <summary>
        /// 角色管理点击数据列信息填写
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        public string SeltRoleInfoId(FormCollection collection)
        {
            // Reads the key "roleId" from the form although the local variable is named rowId; the
            // row is returned as store-style JSON.
            try
            {
                string rowId = HttpUtility.UrlDecode(collection.GetValue("roleId").AttemptedValue.ToString());
                return Common.Josn.TableToJosnStore(ThisStaff.RoleMethod.SeltRoleInfoId(rowId));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoleInfoId"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 角色管理点击数据列信息已关联用户填写
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns></returns>
        public string SeltOperatorId(FormCollection collection)
        {
            // Returns, as store-style JSON, the operators already linked to the posted role.
            try
            {
                string roleId = HttpUtility.UrlDecode(collection.GetValue("roleId").AttemptedValue.ToString());
                return Common.Josn.TableToJosnStore(ThisStaff.RoleMethod.SeltOperatorId(roleId));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltOperatorId"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 角色管理角色信息及关联操作员保存操作
        /// </summary>
        /// <param name="collection">请求信息</param>
        /// <returns>角色信息更新状态</returns>
        public ActionResult roleAllSave(FormCollection collection)
        {
            // Passes the role details, the operator selection and the role ID to roleAllSave as
            // decoded strings exactly as posted, and returns its Result, or a failure Result with
            // a message if anything throws.
            Common.Result rs = new Common.Result();
            try
            {
                string roleInfo = HttpUtility.UrlDecode(collection.GetValue("roleInfo").AttemptedValue.ToString());
                string operatorInfo = HttpUtility.UrlDecode(collection.GetValue("operatorInfo").AttemptedValue.ToString()); 
                string roleId=HttpUtility.UrlDecode(collection.GetValue("roleId").AttemptedValue.ToString());

                rs = ThisStaff.RoleMethod.roleAllSave(roleInfo,operatorInfo,roleId);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoleInfoEdit"), ex);
                rs.Flag = false;
                rs.ErrorMsg = " 角色信息修改保存失败，请重新填写！";
            }
            return Json(rs);
        }

        #endregion

        #endregion
    }
}
