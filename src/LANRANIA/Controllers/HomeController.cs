/*
 * Handles operator sign-in and sign-out, keeping the signed-in identity in session keys that the
 * other actions read. LogOn blanks those keys. UserLogon looks up the operator by name and
 * encrypted password through OperatorManagement, checks that the account and its role are enabled,
 * records the login, and fills the session with identity, an HTML menu and a list of button ids.
 * Default serves the main view only while that identity is present. ClearSession ends the session,
 * and operPwCheck and operPwInsert work against the encrypted password kept in Session["UserPw"].
 * The non-view actions answer with a JSON Result carrying Flag and ErrorMsg.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using BDU;
using System.Collections.Generic;
using Common;
using Bll;
using StaffManagement;
using StaffManagement.Objects;

namespace LANRANIA.Controllers
{
    [HandleError]
    public class HomeController : Controller
    {

        /// <summary>
        /// One logger is shared by every action, and each catch block logs its exception with the
        /// action name.
        /// </summary>
        private static readonly log4net.ILog _logger =
            log4net.LogManager.GetLogger(typeof(HomeController));

        /// <summary>
        /// Keys are set to empty strings instead of being removed, which Default's IsNullOrEmpty
        /// check still treats as signed out.
        /// </summary>
        public ActionResult LogOn()
        {
            //清除Session信息
            Session["UserID"] = "";
            Session["UserCode"] = "";
            Session["UserName"] = "";
            Session["User_Type"] = "";
            Session["UserPw"] = "";
            Session["User_LAST_TIME"] = "";
            Session["User_LOGIN_ONCE"] = "";
            Session["Main_Menu"] = "";
            Session["User_Msg"] = "";
            Session["Fun_Button"] = "";
            Session["This_Menu"] = "";
            ViewData["LogOn_Message"] = "";
            return View();
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult UserLogon(FormCollection collection)
        {
            Result result = new Result();
            string pItem = string.Empty;
            string SubMenu = string.Empty;
            try
            {
                // If a form field is missing, GetValue returns null, so this dereference throws
                // and the general catch reports a login failure.
                string User_name = collection.GetValue("userName").AttemptedValue.ToString();

                //加密字符串
                string User_pass = Common.DEncrypt.DEncrypt.Encrypt(collection.GetValue("userPass").AttemptedValue.ToString());

                OperatorManagement OM = new OperatorManagement(OperatorManagement.DataLinkType.SQLSERVER,
                    Common.PubConstant.ConnectionString);


                // Because the password was encrypted before the lookup, the query matches the
                // stored encrypted form. Only the first matching operator is used.
                List<Operator> oplist = OM.OperatorMethod.OperatorList(User_name, User_pass);
                if (oplist.Count > 0)
                {
                    // OPER_IS_USE must be the string "1". Any other value gets the
                    // disabled-account message and leaves the session untouched.
                    if (oplist[0].OPER_IS_USE.ToString() == "1")
                    {
                        //检查是否有角色，角色停用后也不能登录
                        bool roleFlag = OM.OperatorMethod.roleIfIn(oplist[0].OPER_ID.ToString());
                        if (roleFlag == true)
                        {
                            //每登录一次计数器加1
                            Session["UserID"] = oplist[0].OPER_ID.ToString();
                            Session["UserCode"] = oplist[0].OPER_CODE.ToString();
                            Session["UserName"] = oplist[0].OPER_NAME.ToString();
                            Session["UserPw"] = oplist[0].OPER_PW.ToString();
                            Session["User_Type"] = oplist[0].OPER_TYPE.ToString();
                            // Type codes 0, 1 and 2 each get their own label. Any other code,
                            // including an empty one, falls to the visitor label.
                            if (Session["User_Type"].ToString() == "0")
                            {
                                Session["User_Msg"] = "[系统超级管理员]";
                            }
                            else if (Session["User_Type"].ToString() == "1")
                            {
                                Session["User_Msg"] = "[系统管理员]";
                            }
                            else if (Session["User_Type"].ToString() == "2")
                            {
                                Session["User_Msg"] = "[系统操作员]";
                            }
                            else
                            {
                                Session["User_Msg"] = "[系统访客]";
                            }
                            Session["User_LAST_TIME"] = oplist[0].OPER_LAST_TIME.ToString();
                            // The stored count is parsed as an integer, so "4" becomes "5" here
                            // and again in the record below. A non-numeric count throws
                            // FormatException after some session keys are already set.
                            Session["User_LOGIN_ONCE"] =
                                (Convert.ToInt32(oplist[0].OPER_LOGIN_ONCE.ToString()) + 1).ToString();
                            Session["Main_Menu"] = "";
                            Session["Left_Menu"] = "";
                            Session["Fun_Button"] = "";
                            //记录时间与登录次数
                            oplist[0].OPER_LAST_TIME = DateTime.Now.ToString();
                            oplist[0].OPER_LOGIN_ONCE =
                                (Convert.ToInt32(oplist[0].OPER_LOGIN_ONCE.ToString()) + 1).ToString();
                            // The time and count are written back before the menu is built. A
                            // failure later in this method therefore still leaves them stored,
                            // while the client receives a failure result.
                            OM.PublicMethods.Update(OperatorManagement.DataListType_Update.Operator, oplist);
                            //列出操作员此操作员所属角色的有效菜单和按钮
                            List<Function> FunctionList = OM.OperatorMethod.ReturnParentFunction
                                (oplist[0].OPER_CODE.ToString());
                            // FListFunOn starts with every function whose value contains "id=".
                            // The loop below removes those granted to the operator, leaving the
                            // buttons the operator lacks.
                            List<Function> FListFun = OM.FunctionMethod.FunctionList();
                            List<Function> FListFunOn = new List<Function>();
                            foreach (var f1 in FListFun)
                            {
                                if (f1.MENU_VALUE.Trim().ToString().Contains("id="))
                                {
                                    FListFunOn.Add(f1);
                                }
                            }
                            // The menu HTML depends on entries with the same PARENT_ID being
                            // adjacent in FunctionList. Each change of parent closes the previous
                            // group and opens a new one, so a parent that reappears later gets a
                            // second group.
                            foreach (Function FI in FunctionList)
                            {
                                if (FI.PARENT_ID.Trim().ToString() != "ROOT" &&
                                    FI.MENU_IS_USE.Trim().ToString() == "1")
                                {
                                    if (FI.MENU_VALUE.Trim().ToString().Contains("href="))
                                    {

                                        // pItem starts empty, so the first link always opens a
                                        // group, prefixed by a "</ul></li>" that has nothing to
                                        // close. Each group heading shows the parent id and links
                                        // to its first child's URL.
                                        if (FI.PARENT_ID.Trim().ToString() != pItem)
                                        {
                                            SubMenu = SubMenu + "</ul></li>" + "<li>" + "<a href=\"" +
                                                      FI.MENU_VALUE.Trim().ToString().Replace("href=", "") +
                                                      "\">" + FI.PARENT_ID.Trim().ToString() + "</a>" + "<ul>";
                                        }
                                        SubMenu = SubMenu + "<li>" + "<a href=\""
                                                  + FI.MENU_VALUE.Trim().ToString().Replace("href=", "") + "\">"
                                                  + FI.MENU_TEXT.Trim().ToString() + "</a>" + "</li>";
                                        pItem = FI.PARENT_ID.Trim().ToString();
                                       
                                    }
                                }

                                //按钮列出
                                if (FI.PARENT_ID.Trim().ToString() != "ROOT" &&
                                    FI.MENU_IS_USE.Trim().ToString() == "1")
                                {
                                    // A granted button is removed only when it is enabled and not
                                    // under ROOT. Otherwise it stays in FListFunOn.
                                    if (FI.MENU_VALUE.Trim().ToString().Contains("id="))
                                    {
                                        FListFunOn.RemoveAll(FindFun => FindFun.FUNC_ID.ToString() == FI.FUNC_ID.ToString());
                                    }
                                }
                            }
                            if (SubMenu.Trim().Length > 0)
                            {
                                SubMenu = SubMenu + "</ul></li>";
                                // Substring(10) drops the leading 10-character "</ul></li>". For
                                // parent Sys with children A and B, the result is <li><a
                                // href="urlA">Sys</a><ul><li>…A…</li><li>…B…</li></ul></li>.
                                SubMenu = SubMenu.Substring(10);
                                Session["Main_Menu"] = SubMenu;
                            }
                            foreach (Function f in FListFunOn)
                            {
                                // Each leftover value loses its "id=" prefix and gains a trailing
                                // "@", so id=btnAdd and id=btnDel give "btnAdd@btnDel@". With none
                                // left, Fun_Button stays empty.
                                Session["Fun_Button"] =Session["Fun_Button"] + f.MENU_VALUE.Trim().ToString().Replace("id=", "") + "@";
                            }
                            result.Flag = true;
                            result.ErrorMsg = "";
                            return Json(result);
                        }
                        else
                        {
                            result.Flag = false;
                            result.ErrorMsg = "您的操作员用户名所属的角色已停用，请与管理员联系！";
                            return Json(result);
                        }

                    }
                    else
                    {
                        result.Flag = false;
                        result.ErrorMsg = "您的操作员用户名被停用，请与管理员联系！";
                        return Json(result);
                    }
                }
                else
                {
                    result.Flag = false;
                    result.ErrorMsg = "您的操作员用户名或密码不正确，请重新登录！";
                    return Json(result);
                }
            }
            catch (SqlException ex)
            {
                // Error number 18456 gets the access-failure message, and every other SQL error
                // gets the operation-failure message.
                if (ex.Number == 18456)
                {
                    _logger.Error(string.Format("Method name is {0}", "UserLogon"), ex);
                    result.Flag = false;
                    result.ErrorMsg = "远程数据库访问失败，请与管理员联系！";
                }
                else
                {
                    _logger.Error(string.Format("Method name is {0}", "UserLogon"), ex);
                    result.Flag = false;
                    result.ErrorMsg = "远程数据库操作失败，请与管理员联系！";
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "UserLogon"), ex);
                result.Flag = false;
                result.ErrorMsg = "您的操作员用户名和密码登录失败，请与管理员联系！";
            }
            return Json(result);
        }

        public ActionResult Default()
        {
            try
            {
                // Only when both UserCode and UserName are null or empty is the user sent to
                // LogOn. The as string cast turns any non-string session value into null.
                if (string.IsNullOrEmpty(Session["UserCode"] as string) && string.IsNullOrEmpty(Session["UserName"] as string))
                {
                    return View("LogOn");
                }
                else
                {
                    return View();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "Default"), ex);
                return View("LogOn");
            }
        }
        //结束Session
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ClearSession()
        {
            Result result = new Result();

            result.Flag = true;
            try
            {
                // Abandon takes effect once the current request ends, so Flag stays true unless
                // this call itself throws.
                Session.Abandon(); 
            }
            catch (Exception ex)
            {
                result.Flag = false;
                _logger.Error(string.Format("Method name is {0}", "ClearSession"), ex);

            }

            return Json(result);
        }
        //判断初始密码是否被更改  aaa111表示没更改默认显示
        public ActionResult operPwCheck()
        {
            Result result = new Result();
            OperatorManagement OM = new OperatorManagement(OperatorManagement.DataLinkType.SQLSERVER,
            Common.PubConstant.ConnectionString);
            try
            {
                // The session operator's stored password is compared with the encrypted default
                // password, and OperatorMethod's Result is returned as is. A null UserID throws
                // here and yields Flag false.
                result = OM.OperatorMethod.operPwCheck(Session["UserID"].ToString(), Common.DEncrypt.DEncrypt.Encrypt(App_Code.SystemConstSet.DEFAULT_PASS));
            }
            catch (Exception ex)
            {
                result.Flag = false;
                _logger.Error(string.Format("Method name is {0}", "operPwCheck"), ex);
            }

            return Json(result);
        }
        //修改操作员密码
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult operPwInsert(FormCollection collection)
        {
            Result result = new Result();
            OperatorManagement OM = new OperatorManagement(OperatorManagement.DataLinkType.SQLSERVER,
           Common.PubConstant.ConnectionString);
            try
            {
                string old_pwd = HttpUtility.UrlDecode(collection.GetValue("oldPwd").AttemptedValue.ToString());
                // Both fields arrive URL-encoded and are decoded first. The old password is
                // checked against the decrypted session copy, so a mismatch returns before any
                // database call.
                if(old_pwd != Common.DEncrypt.DEncrypt.Decrypt(Session["UserPw"].ToString()))
                {
                    result.Flag = false;
                    result.ErrorMsg = "原始密码错误";
                    return Json(result);
                }
                string pwd = HttpUtility.UrlDecode(collection.GetValue("operPw").AttemptedValue.ToString());
                result = OM.OperatorMethod.operPwInsert(Session["UserID"].ToString(), Common.DEncrypt.DEncrypt.Encrypt(pwd));
                // The session copy is replaced only on success, so a second change in the same
                // session checks against the new password.
                if (result.Flag) Session["UserPw"] = Common.DEncrypt.DEncrypt.Encrypt(pwd);
            }
            catch (Exception ex)
            {
                result.Flag = false;
                result.ErrorMsg = " 操作员密码修改失败，请重新选择！";
                _logger.Error(string.Format("Method name is {0}", "operPwInsert"), ex);
            }

            return Json(result);
        }
    }
}
