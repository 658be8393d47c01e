/*
 * Backs the owner and owner-join screens. Page actions fill ViewData with drop-down lists, query
 * actions return JSON text, and post actions build entity objects from form fields and pass them
 * to the customers-manage business layer, returning its Result as JSON. Page actions fetch their
 * lists from SelectFromXml or ParamRelevanceCompanysDDList and redirect to an error action when
 * any lookup throws. Several query and save actions read Session["UserID"], and a missing or
 * non-numeric value makes them throw. Every action catches such failures, logs them through the
 * shared logger, and answers with a redirect, an empty paging payload or a Result whose Flag is
 * false.
 */
using System.Web;
using System.Web.Mvc;
using System.Collections;
using System.Linq;
using System;
using System.Data;
using log4net;
using System.Reflection;

namespace LANRANIA.Controllers
{
    public class CustomersManageController : Controller
    {
        /// <summary>
        /// A single logger is shared by all actions of this class. Each catch passes a literal
        /// method name, so the log line shows which action failed.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CustomersManageController));

        #region 业主信息
        /// <summary>
        /// 业主信息页面初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult OwnersInfo()
        {
            // Each SelectList binds its items on their Value and Text members. The ViewData keys
            // are the names the view reads, so renaming a key here needs the same change in the
            // view. If one lookup throws, the remaining lists are skipped and the request goes to
            // the error page.
            try
            {
                // 业主类型
                ViewData["OWNE_TYPE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNERS", "OWNE_TYPE"), "Value", "Text");
                // 业主状态
                ViewData["OWNE_STATUS"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNERS", "OWNE_STATUS"), "Value", "Text");
                // 性别
                ViewData["OWPE_SEX"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNER_PEOPLE", "OWPE_SEX"), "Value", "Text");

                //修改单位业主信息，加载单位类型 字典。
                ViewData["COTY_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_COMPANY_TYPE", "COTY_CODE", "COTY_NAME", ""), "Value", "Text");
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "OwnersInfo"), e);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// Loads only the OWNE_TYPE and OWJO_IFNOT lists for its view, with the same redirect on
        /// failure as OwnersInfo.
        /// </summary>
        public ActionResult RoomOwnerJoinInfo()
        {
            try
            {
                // 业主类型
                ViewData["OWNE_TYPE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNERS", "OWNE_TYPE"), "Value", "Text");
                // 业主状态
                ViewData["OWJO_IFNOT"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "ROOM_OWNER_JOIN", "OWJO_IFNOT"), "Value", "Text");
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomOwnerJoinInfo"), e);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 业主信息页面初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult OwnerInfoForm()
        {
            // Three lists come from the XML dictionary and five from parameter tables. Each
            // ParamRelevanceCompanysDDList call names the table, its value column and its text
            // column, with an empty final argument. The ViewData keys put PEOPLE_, COMPANY_ or
            // OWNERS_ in front of the column name.
            try
            {
                // 性别 婚姻状况 教育程度 健康状况 职务 职称
                ViewData["PEOPLE_OWPE_SEX"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNER_PEOPLE", "OWPE_SEX"), "Value", "Text");
                ViewData["PEOPLE_OWPE_MARRIAGE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNER_PEOPLE", "OWPE_MARRIAGE"), "Value", "Text");
                ViewData["PEOPLE_OWPE_DEGREE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNER_PEOPLE", "OWPE_DEGREE"), "Value", "Text");
                ViewData["COMPANY_COTY_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_COMPANY_TYPE", "COTY_CODE", "COTY_NAME", ""), "Value", "Text");
                ViewData["PEOPLE_HEST_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_HEALTH_STATUS_TYPE", "HEST_CODE", "HEST_NAME", ""), "Value", "Text");
                ViewData["PEOPLE_TITY_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_TITLE_TYPE", "TITY_CODE", "TITY_NAME", ""), "Value", "Text");
                ViewData["PEOPLE_EMTY_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_EMPLOYMENT_TYPE", "EMTY_CODE", "EMTY_NAME", ""), "Value", "Text");
                ViewData["OWNERS_OPER_ID"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("POWER_OPERATORS", "OPER_ID", "OPER_NAME", ""), "Value", "Text");

            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "OwnerInfoForm"), e);
                // On failure this action redirects to the Error action, while the other page
                // actions target ErrorPage.
                return RedirectToAction("Error", "Error");
            }

            return View();
        }

        /// <summary>
        /// 业主入伙信息页面初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult RoomOwnerJoinInfoForm()
        {

            try
            {
                ViewData["OWJO_ROOM_IFNOT"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "ROOM_OWNER_JOIN", "OWJO_ROOM_IFNOT"), "Value", "Text");
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomOwnerJoinInfoForm"), e);
                return RedirectToAction("ErrorPage", "Error");
            }

            return View();
        }

        /// <summary>
        /// 单位快速绑定业主页面
        /// </summary>
        /// <returns></returns>
        public ActionResult OwnerInfoSelt()
        {
            // Loads the same four lists under the same ViewData keys as OwnersInfo.
            try
            {
                // 业主类型
                ViewData["OWNE_TYPE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNERS", "OWNE_TYPE"), "Value", "Text");
                // 业主状态
                ViewData["OWNE_STATUS"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNERS", "OWNE_STATUS"), "Value", "Text");
                // 性别
                ViewData["OWPE_SEX"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_OWNERS", "OWNER_PEOPLE", "OWPE_SEX"), "Value", "Text");
                 //修改单位业主信息，加载单位类型 字典。
                ViewData["COTY_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_COMPANY_TYPE", "COTY_CODE", "COTY_NAME", ""), "Value", "Text");
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "OwnerInfoSelt"), e);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 查询业主信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string GetOwnersInfo(FormCollection collection)
        {
            try
            {
                // Every posted key is copied into the hashtable with its value URL-decoded, so the
                // business layer receives the filter fields plus OPERID. Hashtable.Add throws on a
                // repeated key, so a form that itself posts OPERID lands in the catch and gets the
                // empty reply.
                Hashtable ht = new Hashtable();

                for (int i = 0; i < collection.AllKeys.Count(); i++)
                    ht.Add(collection.AllKeys[i], HttpUtility.UrlDecode(collection.GetValue(collection.AllKeys[i]).AttemptedValue.ToString()));

                // OPERID comes only from the session. A missing UserID makes ToString throw a
                // NullReferenceException, which the catch turns into the empty payload.
                ht.Add("OPERID", Session["UserID"].ToString());

                // The business layer receives the filter table and the PAGESIZE constant, and
                // TableToJosnForPage turns its table into the paging text returned to the caller.
                return Common.Josn.TableToJosnForPage(Bll.CommonBll.ICustomersManage.GetOwnersInfo(ht, App_Code.SystemConstSet.PAGESIZE));
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "GetOwnersInfo"), e);
                // The fallback keeps the same totalProperty/root shape as a normal reply, with a
                // total of 0 and no rows.
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 业主新增信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveOwnerInfoForm(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                // roomCode is read first and without a prefix. GetValue returns null for a missing
                // key, so a post without roomCode throws here before anything reaches the business
                // layer.
                string rooms_code = collection.GetValue("roomCode").AttemptedValue.ToString();
                BDU.CustomersManage.BDU_OWNERS bduOwners = new BDU.CustomersManage.BDU_OWNERS();
                BDU.CustomersManage.BDU_OWNER_PEOPLE owner_people = new BDU.CustomersManage.BDU_OWNER_PEOPLE();

                // Owner fields are matched under PREFIX_OWNERS plus the upper-cased property name,
                // and person fields below under PREFIX_PEOPLE. Each object reads only keys
                // carrying its own prefix, and unmatched properties keep their defaults.
                PropertyInfo[] arrayPro = bduOwners.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(App_Code.SystemConstSet.PREFIX_OWNERS + property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduOwners, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(App_Code.SystemConstSet.PREFIX_OWNERS + property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                arrayPro = owner_people.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(App_Code.SystemConstSet.PREFIX_PEOPLE + property.Name.ToUpper()) != null)
                    {
                        property.SetValue(owner_people, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(App_Code.SystemConstSet.PREFIX_PEOPLE + property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }


                // OPER_ID is assigned after binding, so the session user always replaces any
                // posted value. int.Parse throws on a non-numeric UserID, and the save then falls
                // to the catch.
                bduOwners.OPER_ID = int.Parse(Session["UserID"].ToString());
                // The owner object, the person object and the room code go to the business layer
                // together in one call.
                result = Bll.CommonBll.ICustomersManage.AddOwnerInfoByType(bduOwners, owner_people, rooms_code);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveOwnerInfoForm"), e);
                result.Flag = false;
                result.ErrorMsg = " 个人业主信息新增保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 业主修改信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditOwnerInfoForm(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                // Binds the same prefixed keys as SaveOwnerInfoForm but reads no roomCode; the
                // edit call receives only the two objects.
                BDU.CustomersManage.BDU_OWNERS bduOwners = new BDU.CustomersManage.BDU_OWNERS();
                BDU.CustomersManage.BDU_OWNER_PEOPLE owner_people = new BDU.CustomersManage.BDU_OWNER_PEOPLE();

                PropertyInfo[] arrayPro = bduOwners.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(App_Code.SystemConstSet.PREFIX_OWNERS + property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduOwners, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(App_Code.SystemConstSet.PREFIX_OWNERS + property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                arrayPro = owner_people.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(App_Code.SystemConstSet.PREFIX_PEOPLE + property.Name.ToUpper()) != null)
                    {
                        property.SetValue(owner_people, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(App_Code.SystemConstSet.PREFIX_PEOPLE + property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }


                // As in the add path, the session user overrides any posted OPER_ID.
                bduOwners.OPER_ID = int.Parse(Session["UserID"].ToString());
                result = Bll.CommonBll.ICustomersManage.EditOwnerInfoByType(bduOwners, owner_people);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "EditOwnerInfoForm"), e);
                result.Flag = false;
                result.ErrorMsg = " 个人业主信息修改保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 单位业主新增信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveCompanyInfoForm(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                string rooms_code = collection.GetValue("roomCode").AttemptedValue.ToString();
                BDU.CustomersManage.BDU_OWNERS bduOwners = new BDU.CustomersManage.BDU_OWNERS();
                BDU.CustomersManage.BDU_OWNER_COMPANY owner_company = new BDU.CustomersManage.BDU_OWNER_COMPANY();

                // Here the owner object is bound from unprefixed keys, and only the company object
                // uses PREFIX_COMPANY. So an owner property and a company property with the same
                // name read different form keys.
                PropertyInfo[] arrayPro = bduOwners.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduOwners, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                arrayPro = owner_company.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(App_Code.SystemConstSet.PREFIX_COMPANY + property.Name.ToUpper()) != null)
                    {
                        property.SetValue(owner_company, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(App_Code.SystemConstSet.PREFIX_COMPANY + property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }


                // OPER_ID is not set from the session on this path, so it keeps the posted value
                // or the property's default.
                result = Bll.CommonBll.ICustomersManage.AddCompanyInfoByType(bduOwners, owner_company, rooms_code);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveCompanyInfoForm"), e);
                result.Flag = false;
                result.ErrorMsg = " 单位业主信息新增保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 单位业主修改信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditCompanyInfoForm(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                BDU.CustomersManage.BDU_OWNERS bduOwners = new BDU.CustomersManage.BDU_OWNERS();
                BDU.CustomersManage.BDU_OWNER_COMPANY owner_company = new BDU.CustomersManage.BDU_OWNER_COMPANY();

                PropertyInfo[] arrayPro = bduOwners.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduOwners, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                arrayPro = owner_company.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(App_Code.SystemConstSet.PREFIX_COMPANY + property.Name.ToUpper()) != null)
                    {
                        property.SetValue(owner_company, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(App_Code.SystemConstSet.PREFIX_COMPANY + property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                // Uses the same binding as SaveCompanyInfoForm, with no roomCode and no OPER_ID
                // override.
                result = Bll.CommonBll.ICustomersManage.EditCompanyInfoByType(bduOwners, owner_company);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "EditCompanyInfoForm"), e);
                result.Flag = false;
                result.ErrorMsg = " 单位业主信息修改保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 根据业主编号查询业主信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string ReadOwnerInfo(FormCollection collection)
        {
            try
            {
                // Both keys are required and are passed as raw strings without URL-decoding. The
                // result is formatted by TableToJosnStore rather than the paging serializer used
                // by the list queries.
                string owne_code = collection.GetValue("owneCode").AttemptedValue.ToString();
                string owne_type = collection.GetValue("owneType").AttemptedValue.ToString();
                return Common.Josn.TableToJosnStore(Bll.CommonBll.ICustomersManage.ReadOwnerInfo(owne_code, owne_type));
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadOwnerInfo"), e);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 查询业主入伙信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltOwnerJoinInfo(FormCollection collection)
        {
            try
            {
                Hashtable ht = new Hashtable();

                // Follows the same key-copying and OPERID rules as GetOwnersInfo, including the
                // duplicate-key and missing-session cases, but feeds the join query.
                for (int i = 0; i < collection.AllKeys.Count(); i++)
                    ht.Add(collection.AllKeys[i], HttpUtility.UrlDecode(collection.GetValue(collection.AllKeys[i]).AttemptedValue.ToString()));

                ht.Add("OPERID", Session["UserID"].ToString());

                return Common.Josn.TableToJosnForPage(Bll.CommonBll.ICustomersManage.GetOwnerJoinInfo(ht, App_Code.SystemConstSet.PAGESIZE));
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltownerJoinInfo"), e);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 业主入伙新增信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveOwnerJoinInfo(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                BDU.CustomersManage.BDU_ROOM_OWNER_JOIN bduOwnerJoin = new BDU.CustomersManage.BDU_ROOM_OWNER_JOIN();
                PropertyInfo[] arrayPro = bduOwnerJoin.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduOwnerJoin, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }
                // OWJO_IFNOT is forced to 1 after binding, so a posted value for it never
                // survives.
                bduOwnerJoin.OWJO_IFNOT = 1;
                // OWJO_CODE is read again explicitly, which makes the key mandatory. Without it
                // GetValue returns null and the save fails, and a non-integer value throws in
                // int.Parse.
                bduOwnerJoin.OWJO_CODE = int.Parse(HttpUtility.UrlDecode(collection.GetValue("OWJO_CODE").AttemptedValue.ToString()));//添加业主入伙编号
                result = Bll.CommonBll.ICustomersManage.AddOwnerJoinInfoByType(bduOwnerJoin);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveOwnerJoinInfo"), e);
                result.Flag = false;
                result.ErrorMsg = " 业主入伙信息的新增保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 业主快速入伙新增信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveOwnerJoinInfoSpeed(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                // roomCode is split on commas, so "101,102" gives two entries and an empty value
                // still yields one empty entry. Neither value is URL-decoded, unlike the
                // reflection-bound fields.
                string[] rooms_code = collection.GetValue("roomCode").AttemptedValue.ToString().Split(',');//父节点编号
                string owne_code = collection.GetValue("owneCode").AttemptedValue.ToString();//子节点编号

                result = Bll.CommonBll.ICustomersManage.SaveOwnerJoinInfoSpeed(rooms_code, owne_code);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveOwnerJoinInfoSpeed"), e);
                result.Flag = false;
                result.ErrorMsg = " 业主快速入伙信息的新增保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 业主快速入伙新增信息保存（客户端选择树）
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveOwnerJoinInfoTreeSpeed(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            try
            {
                // The tree selection arrives as one string and is passed on unsplit; any parsing
                // happens inside SaveOwnerJoinInfoTreeSpeed.
                string roomCodeArray = collection.GetValue("roomCodeArray").AttemptedValue.ToString();//父节点编号
                result = Bll.CommonBll.ICustomersManage.SaveOwnerJoinInfoTreeSpeed(roomCodeArray);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveOwnerJoinInfoTreeSpeed"), e);
                result.Flag = false;
                result.ErrorMsg = " 业主快速入伙信息的新增保存失败，请重新选择！";
            }

            return Json(result);
        }

        /// <summary>
        /// 根据业主入伙编号查询业主入伙信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string ReadOwnerJoinInfo(FormCollection collection)
        {
            try
            {
                // OWJO_CODE is passed on as text here, while the add path parses it as an integer.
                string owjo_code = collection.GetValue("OWJO_CODE").AttemptedValue.ToString();
                return Common.Josn.TableToJosnStore(Bll.CommonBll.ICustomersManage.ReadOwnerJoinInfo(owjo_code));
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadOwnerJoinInfo"), e);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 业主入伙修改信息保存
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditOwnerJoinInfo(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                BDU.CustomersManage.BDU_ROOM_OWNER_JOIN bduOwnerJoin = new BDU.CustomersManage.BDU_ROOM_OWNER_JOIN();
                PropertyInfo[] arrayPro = bduOwnerJoin.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduOwnerJoin, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }
                // Applies the same forced OWJO_IFNOT = 1 as the add path. OWJO_CODE comes only
                // from the binding loop, so an edit post without it leaves the property's default.
                bduOwnerJoin.OWJO_IFNOT = 1;
                result = Bll.CommonBll.ICustomersManage.EditOwnerJoinInfoByType(bduOwnerJoin);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "EditOwnerJoinInfo"), e);
                result.Flag = false;
                result.ErrorMsg = " 业主入伙信息的修改保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 业主迁出 
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult OwnerJoinInfoDelt(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            try
            {
                // Both the join code and the owner code are required; if either key is missing,
                // the action throws before the business call is made.
                string owjo_code = collection.GetValue("OWJO_CODE").AttemptedValue.ToString();
                string owne_code = collection.GetValue("OWNE_CODE").AttemptedValue.ToString();
                result = Bll.CommonBll.ICustomersManage.OwnerJoinInfoDelt(owjo_code, owne_code);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "OwnerJoinInfoDelt"), e);
                result.Flag = false;
                result.ErrorMsg = " 业主入伙信息的迁出失败，请重新迁出！";
            }

            return Json(result);
        }

        /// <summary>
        /// 业主当前是否存在入伙信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string OwnerJoinPresent(FormCollection collection)
        {
            try
            {
                // The business layer's string is returned unchanged instead of a serialized table.
                // The fallback uses the same roomJoinFlag form with value 0, so a failure reads
                // the same as a 0 answer.
                string room_code = collection.GetValue("ROOM_CODE").AttemptedValue.ToString();
                return Bll.CommonBll.ICustomersManage.OwnerJoinPresent(room_code);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "OwnerJoinPresent"), e);
                return "roomJoinFlag:0";
            }

        }

        #region 按照业主编号进行信息迁出

        /// <summary>
        /// 单个业主迁出 
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult RowOwnersInfoDelt(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            try
            {
                // Only the owner code is sent, with no join code, unlike OwnerJoinInfoDelt, which
                // needs both.
                string owne_code = collection.GetValue("owneCode").AttemptedValue.ToString();
                result = Bll.CommonBll.ICustomersManage.RowOwnersInfoDelt(owne_code);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "RowOwnersInfoDelt"), e);
                result.Flag = false;
                result.ErrorMsg = " 业主入伙信息的迁出失败，请重新迁出！";
            }

            return Json(result);
        }
        #endregion 
        #endregion
    }
}
