/*
 * Serves the parameter maintenance screens: a page action, a grid data endpoint and a drop-down
 * source that both read the system parameters XML, and add, edit and delete endpoints that build
 * an entity by reflection. Save and update load the BDU assembly from a configured path, pick a
 * type by appending the posted drop-down value to a configured name prefix, and fill its
 * properties in step from the XML property list and the posted "insertJson" string. The POST
 * actions catch exceptions, log them with the method name, and answer with an empty store, null or
 * a Result whose Flag is false.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Reflection;
using log4net;

namespace LANRANIA.Controllers
{
    /// <summary>
    /// 基础参数
    ///描  述:各参数界面的逻辑实现
    /// </summary>
    public class BaseParametersController:Controller
    {
        #region 日志对象
        /// <summary>
        /// Shared by all instances; each catch block logs the action name with the exception.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BaseParametersController));
        #endregion

        /// <summary>
        ///描  述:各参数父界面
        /// </summary>
        /// <returns></returns>
        public ActionResult SystemParameters()
        {
            return View();
        }

        /// <summary>
        ///描  述:向参数界面的grid中填充数据
        /// </summary>
        /// <param name="collection">所要查询数据表的名字</param>
        /// <returns>表json数据字符串</returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string DataParameters(FormCollection collection)
        {
            try
            {
                // GetValue returns null for a missing key, so an absent field throws here and the
                // catch returns the empty store.
                string sGroupValue=collection.GetValue("groupValue").AttemptedValue.ToString();
                string strDropValue=collection.GetValue("strDropValue").AttemptedValue.ToString();
                // The group value and drop-down value together choose which parameter rows are
                // read from the system parameters source.
                DataTable table = Bll.CommonBll.IBaseParameter.GetBaseParametersByXml(App_Code.SystemConstSet.SYSTEM_PARAMETERS, sGroupValue, strDropValue);
                return Common.Josn.TableToJosnStore(table);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DataParameters"), ex);
                // Store-shaped JSON with zero rows, so the grid loads empty rather than failing to
                // parse.
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        ///描  述:获取下拉列表的数据源
        /// </summary>
        /// <param name="collection">查询的参数含义</param>
        /// <returns>下拉列表项的json数据</returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult GetDropParameters(FormCollection collection)
        {
            try
            {
                string strParameters = collection.GetValue("strParametersValue").AttemptedValue.ToString();
                List<SelectListItem> sellList = new List<SelectListItem>(); 
                // Each dictionary key becomes an option value and each dictionary value its shown
                // text, in dictionary enumeration order.
                Dictionary<string, string> dictionary = Common.OperateXML.GetBaseParametersByGroupValue(App_Code.SystemConstSet.SYSTEM_PARAMETERS, strParameters);
                foreach (KeyValuePair<string, string> arry in dictionary)
                {
                    sellList.Add(new SelectListItem { Value = arry.Key, Text = arry.Value});
                }
                return Json(sellList);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "GetDropParameters"), ex);
                // MVC turns a null ActionResult into an empty result, so the client gets an empty
                // body instead of a list.
                return null;
            }
        }

        /// <summary>
        ///描  述:数据的新增保存
        /// </summary>
        /// <param name="collection">表操作类型</param>
        /// <returns>发出保存成功或失败的消息</returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DataParametersSave(FormCollection collection)
        {
            Common.Result result=new Common.Result();
            try
            {
                string sGroupValue = collection.GetValue("groupValue").AttemptedValue.ToString();
                string strDropValue = collection.GetValue("strDropValue").AttemptedValue.ToString();
                string insertJson = collection.GetValue("insertJson").AttemptedValue.ToString();
                int i = 0;
                Assembly asb = Assembly.LoadFrom(App_Code.SystemConstSet.BDUPATH);
                // With throwOnError false a name that matches no type gives null, and
                // CreateInstance then throws into the catch.
                Type type = asb.GetType(App_Code.SystemConstSet.BDUBASEPARAMETERSNAME + strDropValue, false);
                // Passing true lets a non-public parameterless constructor be used.
                object obj = Activator.CreateInstance(type, true);//加载类
 
                // Keys are property names, listed in the same order as the values inside
                // insertJson.
                Dictionary<string, string> dictionaryPropertyType = Common.OperateXML.GetBaseParametersByTypeValue(App_Code.SystemConstSet.SYSTEM_PARAMETERS, sGroupValue, strDropValue);
                foreach (KeyValuePair<string, string> arryType in dictionaryPropertyType)
                {
                    // Example: insertJson "a=1&b=x" with keys A then B, both properties present: A
                    // gets "1" converted, i becomes 1, B gets "x". Only position matters, since
                    // the names before '=' are never compared. A key with no matching property
                    // uses up no pair, and more matches than pairs throws into the catch.
                    foreach (PropertyInfo info in type.GetProperties())
                    {
                        if (info.Name == arryType.Key)
                        {
                            // Takes the text between the first and any second '=' of the i-th
                            // '&'-separated pair, with no decoding, and converts it to the
                            // property's type.
                            info.SetValue(obj, App_Code.ActionCommon.ChangeType((insertJson.Split('&')[i]).Split('=')[1], info.PropertyType), null);//设置类型
                            i++;
                            break;
                        }
                    }
                }
                    result=Bll.CommonBll.IBaseParameter.AddBaseParametersByType(obj); 
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DataParametersSave"), ex);
                result.Flag = false;
                result.ErrorMsg = "新增数据保存失败，请重新填写！";
            }
            return Json(result);
        }

        /// <summary>
        ///描  述:数据的修改保存
        /// </summary>
        /// <param name="collection">表操作类型</param>
        /// <returns>发出保存成功或失败的消息</returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DataParametersUPdate(FormCollection collection)
        {
            Common.Result result=new Common.Result();
            try
            {
                string squpValue = collection.GetValue("groupValue").AttemptedValue.ToString();
                string strupDropValue = collection.GetValue("strDropValue").AttemptedValue.ToString();
                string upJson = collection.GetValue("insertJson").AttemptedValue.ToString();
                int j = 0;
                Assembly asb = Assembly.LoadFrom(App_Code.SystemConstSet.BDUPATH);
                Type type = asb.GetType(App_Code.SystemConstSet.BDUBASEPARAMETERSNAME + strupDropValue, false);
                object obj = Activator.CreateInstance(type, true);
                // Same positional pairing as the save action, but the filled object goes to the
                // edit call instead of the add call.
                Dictionary<string, string> dictionaryPropertyType = Common.OperateXML.GetBaseParametersByTypeValue(App_Code.SystemConstSet.SYSTEM_PARAMETERS, squpValue, strupDropValue);
                foreach (KeyValuePair<string, string> arry in dictionaryPropertyType)
                {
                    foreach (PropertyInfo info in type.GetProperties())
                    {
                        if (info.Name == arry.Key)
                        {
                            info.SetValue(obj, App_Code.ActionCommon.ChangeType((upJson.Split('&')[j]).Split('=')[1], info.PropertyType), null);
                            j++;
                            break;
                        }
                    }
                }
                result = Bll.CommonBll.IBaseParameter.EditBaseParametersByType(obj); 
                }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DataParametersUPdate"), ex);
                result.Flag = false;
                result.ErrorMsg = "数据修改失败，请重新填写！";
            }
            return Json(result);
        }

        /// <summary>
        ///描  述:数据的删除
        /// </summary>
        /// <param name="collection">表操作类型</param>
        /// <returns>发出保存成功或失败的消息</returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DataParametersDelt(FormCollection collection)
        {
            Common.Result result=new Common.Result();
            try
            {
                string sDeValue = collection.GetValue("delId").AttemptedValue.ToString();
                string stableName = collection.GetValue("tableName").AttemptedValue.ToString();
                string sPrimaryName = "";
                Assembly asb = Assembly.LoadFrom(App_Code.SystemConstSet.BDUPATH);
                Type type = asb.GetType(App_Code.SystemConstSet.BDUBASEPARAMETERSNAME + stableName, false);
                object obj = Activator.CreateInstance(type, true);
                // Scans every public property for PrimaryAttribute; if several carry it the last
                // one found wins, and if none does the key name stays "".
                foreach (PropertyInfo info in obj.GetType().GetProperties())
                {
                    object[] refAry = info.GetCustomAttributes(typeof(Common.PrimaryAttribute), false);
                    if (refAry != null && refAry.Length > 0)
                    {
                        sPrimaryName = info.Name;
                    }
                }
                // Deletes by table name, key column name and the posted delId string; the created
                // instance is used only to find the key column.
                result = Bll.CommonBll.IBaseParameter.DeltBaseParametersByType(stableName, sPrimaryName, sDeValue);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DataParametersDelt"), ex);
                result.Flag = false;
                result.ErrorMsg = "您所选择的数据删除失败，请重新选择！";
            }
            return Json(result);
        }  

    }
}
