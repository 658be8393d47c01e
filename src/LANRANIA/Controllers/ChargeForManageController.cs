/*
 * Backs the charge-item and price setup pages. ChargeItemInfo and ChargeItemPrice put drop-down
 * lists into ViewData; the tree, select, add, edit and delete actions call IChargeItemInfo and
 * return store JSON or a Result. The price save and update actions build a BDU_CHARGE_PRICE from
 * form fields or, when "stepPrices" is not empty, replace it with one deserialized from that JSON.
 * They then number its detail rows upward from a GetMaxID value, mark every row in use and pass
 * the whole price to the business layer. Most actions log errors by method name and answer with an
 * empty store, an error redirect or a Result with Flag false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

using log4net;
using System.Reflection;

namespace LANRANIA.Controllers
{
    /// <summary>
    ///描  述：制定收费模块；定制各个收费项目；设定计费公式及各项变量取值范围，即确定应交费用的规则。
    /// </summary>
    public class ChargeForManageController : Controller
    {

        #region 日志对象
        /// <summary>
        /// Shared by all instances; each catch block logs the action name with the exception.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ChargeForManageController));
        #endregion

        #region 制定收费模块

        /// <summary>
        /// 收费项目
        /// </summary>
        public ActionResult ChargeItemInfo()
        {
            try
            {
                // Each list is wrapped in a SelectList on the items' Value and Text members; if
                // any one source throws, the whole page redirects to the error action instead of
                // rendering.
                ViewData["AREA_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", ""), "Value", "Text");//加载条件下拉区域选项信息
                ViewData["CHIT_TYPE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_CHARGE", "CHARGE_ITEM", "CHIT_TYPE"), "Value", "Text");//收费类型
                ViewData["CHIT_PRECISION"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_CHARGE", "CHARGE_ITEM", "CHIT_PRECISION"), "Value", "Text");//小数位数
                ViewData["CHIT_ROUND"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_CHARGE", "CHARGE_ITEM", "CHIT_ROUND"), "Value", "Text");//进位方式
                ViewData["CHIT_ACCOUNT_USE_TYPE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_CHARGE", "CHARGE_ITEM", "CHIT_ACCOUNT_USE_TYPE"), "Value", "Text");//收费方式
                ViewData["CHIT_DUE_TIME"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_CHARGE", "CHARGE_ITEM", "CHIT_DUE_TIME"), "Value", "Text");//缴费期限类型
                ViewData["CHIT_IS_USE"] = new SelectList(App_Code.ActionCommon.SelectFromXml("SYSTEM_CHARGE", "CHARGE_ITEM", "CHIT_IS_USE"), "Value", "Text");//使用类型
                ViewData["MEOB_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("METER_OBJECTS", "MEOB_CODE", "MEOB_NAME", ""), "Value", "Text");//抄表项目

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeItemInfo"), ex);
                return RedirectToAction("Error", "Error");
            }
            return View();
        }

        /// <summary>
        /// 树形显示收费项目信息(先区域加载，当点击区域时区域下的楼宇信息加载出来)
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string ChargeItemInfoViewTree(FormCollection collection)
        {
            try
            {
                string nodeId = collection.GetValue("nodeId").AttemptedValue.ToString();//点击节点编号
                string nodeType = collection.GetValue("nodeType").AttemptedValue.ToString();//点击节点类型type(1区域area2楼宇build3单元unit4楼层layer)
                string areaCode = collection.GetValue("areaCode").AttemptedValue.ToString();//页面展开区域编号
                // Needs Session["UserID"] to be set, else ToString throws and an empty store is
                // returned; note the business call takes nodeId, areaCode, nodeType in that order,
                // not the order they are read.
                return Common.Josn.TableToJosnStore(Bll.CommonBll.IChargeItemInfo.ChargeItemInfoViewTree(nodeId, areaCode, nodeType, Session["UserID"].ToString()));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeItemInfoViewTree"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 查询指定的收费项目信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltChargeItemInfo(FormCollection collection)
        {
            try
            {
                BDU.ChargeForManage.BDU_CHARGE_ITEM value = new BDU.ChargeForManage.BDU_CHARGE_ITEM();
                // Only CHIT_CODE is set on the probe object; a non-numeric nodeId makes int.Parse
                // throw and the empty store is returned.
                value.CHIT_CODE = int.Parse(collection.GetValue("nodeId").AttemptedValue.ToString());//点击节点编号
                return Common.Josn.TableToJosnStore(Bll.CommonBll.IChargeItemInfo.SeltChargeItemInfoByType<BDU.ChargeForManage.BDU_CHARGE_ITEM>(value));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltChargeItemInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 收费项目新增
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChargeItemInfoSave(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            try
            {
                BDU.ChargeForManage.BDU_CHARGE_ITEM obj = new BDU.ChargeForManage.BDU_CHARGE_ITEM();
                // For each public property the form key is the property name upper-cased; absent
                // keys leave the property at its default, and present values are URL-decoded
                // before conversion to the property type.
                foreach (PropertyInfo info in obj.GetType().GetProperties())
                {
                    if (collection.GetValue(info.Name.ToUpper()) != null)
                    {
                        info.SetValue(obj, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(info.Name.ToUpper()).AttemptedValue.ToString()), info.PropertyType), null);
                    }
                }
                result = Bll.CommonBll.IChargeItemInfo.AddChargeItemInfoByType<BDU.ChargeForManage.BDU_CHARGE_ITEM>(obj);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeItemInfoSave"), ex);
                result.Flag = false;
                result.ErrorMsg = " 收费项目信息新增保存失败，请重新填写！";//提示信息
            }
            return Json(result);
        }

        /// <summary>
        /// 收费项目修改保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChargeItemInfoUpt(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            try
            {
                BDU.ChargeForManage.BDU_CHARGE_ITEM obj = new BDU.ChargeForManage.BDU_CHARGE_ITEM();
                // Set before the loop, so a posted "CHIT_CODE" field would overwrite this rowId
                // value.
                obj.CHIT_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());
                foreach (PropertyInfo info in obj.GetType().GetProperties())
                {
                    if (collection.GetValue(info.Name.ToUpper()) != null)
                    {
                        info.SetValue(obj, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(info.Name.ToUpper()).AttemptedValue.ToString()), info.PropertyType), null);
                    }
                }
                result = Bll.CommonBll.IChargeItemInfo.EditChargeItemInfoByType<BDU.ChargeForManage.BDU_CHARGE_ITEM>(obj);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeItemInfoUpt"), ex);
                result.Flag = false;
                result.ErrorMsg = " 收费项目信息修改保存失败，请重新填写！";//提示信息
            }
            return Json(result);
        }

        /// <summary>
        /// 收费项目删除
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChargeItemInfoDel(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            try
            {
                // Table CHARGE_ITEM and key column CHIT_CODE are fixed; delId is passed through as
                // text.
                result = Bll.CommonBll.IChargeItemInfo.ChargeItemInfoDelByType("CHARGE_ITEM", "CHIT_CODE", collection.GetValue("delId").AttemptedValue.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ChargeItemInfoDel"), ex);
                result.Flag = false;
                result.ErrorMsg = " 收费项目删除失败，请重新删除！";//提示信息
            }
            return Json(result);
        }
        #endregion

        #region 定制收费项目
        /// <summary>
        /// 树形显示价格类型信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltChargePrice(FormCollection collection)
        {
            try
            {
                string chitCode = collection.GetValue("chitCode").AttemptedValue.ToString();//点击节点编号
                return Common.Josn.TableToJosnStore(Bll.CommonBll.IChargeItemInfo.SeltChargePrice(chitCode));
            }
            catch (Exception ex)
            {
                // The log entry for this action carries the name "RoomsInfoViewTree".
                _logger.Error(string.Format("Method name is {0}", "RoomsInfoViewTree"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 删除价格类型
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public ActionResult DeleteItemPrice(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            result.Flag = false;
            // Read outside the try, so a missing chpr_code throws out of the action instead of
            // producing a Result; the action has no verb restriction.
            string chpr_code = collection.GetValue("chpr_code").AttemptedValue.ToString();//价格类型编码

            try
            {
                result = Bll.CommonBll.IChargeItemInfo.DelChargePrice(chpr_code);
            }
            catch (Exception es)
            {
                _logger.Error(string.Format("Method name is {0}", "DeleteItemPrice"), es);
                result.Flag = false;
                result.ErrorMsg = " 失败，请重新填写！";//提示信息
            }

            return Json(result);
        }

        /// <summary>
        /// 价格类型表所有属性值
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public ActionResult ChargeItemPrice(FormCollection collection)
        {
            ViewData["AREA_CODE"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", ""), "Value", "Text");//加载条件下拉区域选项信息
            // Price types offered: 0, 1 and 2 always; 3 only when the request's chitType is "1".
            List<SelectListItem> selectListItemList = new List<SelectListItem>();

            //直接定额
            SelectListItem selectListItem1 = new SelectListItem();
            selectListItem1.Text = "直接定额";
            selectListItem1.Value = "0";
            selectListItemList.Add(selectListItem1);

            //属性
            SelectListItem selectListItem2 = new SelectListItem();
            selectListItem2.Text = "属性";
            selectListItem2.Value = "1";
            selectListItemList.Add(selectListItem2);

            //录入
            SelectListItem selectListItem3 = new SelectListItem();
            selectListItem3.Text = "录入";
            selectListItem3.Value = "2";
            selectListItemList.Add(selectListItem3);

            // No try block here, so a request without chitType throws on ToString.
            if (Request["chitType"].ToString() == "1")
            {
                //复费率阶梯收费
                SelectListItem selectListItem4 = new SelectListItem();
                selectListItem4.Text = "复费率阶梯收费";
                selectListItem4.Value = "3";
                selectListItemList.Add(selectListItem4);
            }

            ViewData["Price_Type"] = selectListItemList;//价格类型
            // Tenant property choices for price type 1, built the same way as the area list.
            ViewData["Property_List"] = new SelectList(App_Code.ActionCommon.ParamRelevanceCompanysDDList("PARAM_PROPERTY_PRICE_TYPE", "PRPT_CODE", "PRPT_NAME", ""), "Value", "Text");//租户属性

            return View();
        }

        /// <summary>
        /// 根据属性编号获取价格信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string GetItemPricesInfo(FormCollection collection)
        {
            try
            {
                string propertyID = collection.GetValue("propertyID").AttemptedValue.ToString();//属性编号
                return Common.Josn.TableToJosnStore(Bll.CommonBll.IChargeItemInfo.GetItemPricesByPropertyID(propertyID));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "GetItemPriceInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 获取计费项目价格区域信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string GetAreaItemsInfo(FormCollection collection)
        {
            try
            {
                string chpr_code = collection.GetValue("chpr_code").AttemptedValue.ToString();//价格编码
                string type = collection.GetValue("type").AttemptedValue.ToString();//查询类型，0周期条目查询区域；1公式条目查询区域
                return Common.Josn.TableToJosnStore(Bll.CommonBll.IChargeItemInfo.GetAreaItemsInfoByChpr_Code(chpr_code, type));
            }
            catch (Exception ex)
            {
                // The log entry for this action carries the name "GetItemPriceInfo".
                _logger.Error(string.Format("Method name is {0}", "GetItemPriceInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        /// <summary>
        /// 计费项目价格新增保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult SaveItemPricesInfo(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            // Flag starts false; the try returns the business-layer Result directly, so this
            // object is only used by the catch.
            result.Flag = false;
            try
            {
                BDU.ChargeForManage.BDU_CHARGE_PRICE obj = new BDU.ChargeForManage.BDU_CHARGE_PRICE();
                int chitCode = 0;
                // A missing hidchitCode leaves the code at 0; a non-numeric one throws into the
                // catch.
                if (collection.GetValue("hidchitCode") != null)
                {
                    string chitID = collection.GetValue("hidchitCode").AttemptedValue.ToString().Trim();
                    chitCode = int.Parse(chitID);
                }
                obj.CHIT_CODE = chitCode;

                // This value becomes the new price code and is set again after deserialization,
                // because the JSON object replaces obj.
                int chprCode = Bll.CommonBll.IChargeItemInfo.GetMaxID("[CHPR_CODE]", "[CHARGE_PRICE]");//获取价格编号
                obj.CHPR_CODE = chprCode;//价格编码

                string chprName = string.Empty;
                if (collection.GetValue("priceName") != null)
                {
                    chprName = collection.GetValue("priceName").AttemptedValue.ToString().Trim();
                }
                obj.CHPR_NAME = chprName;//价格名称

                string create_time = string.Empty;
                if (collection.GetValue("chpr_create_time") != null)
                {
                    create_time = collection.GetValue("chpr_create_time").AttemptedValue.ToString().Trim();
                    obj.CHPR_CREATE_TIME = create_time;//创建时间
                } 

                if (collection.GetValue("startTime") != null)
                {
                    obj.CHPR_START_TIME = collection.GetValue("startTime").AttemptedValue.ToString().Trim();//开始时间
                }

                if (collection.GetValue("endTime") != null)
                {
                    obj.CHPR_END_TIME = collection.GetValue("endTime").AttemptedValue.ToString().Trim();//结束时间
                }

                if (collection.GetValue("numFormula") != null)
                {
                    obj.CHPR_NUM_FORMULA = collection.GetValue("numFormula").AttemptedValue.ToString().Trim();//周期公式
                }

                if (collection.GetValue("priceFormula") != null)
                {
                    obj.CHPR_PRICE_FORMULA = collection.GetValue("priceFormula").AttemptedValue.ToString().Trim();//价格公式
                }

                int chpr_type = 0;
                if (collection.GetValue("CHPR_TYPE") != null)
                {
                    chpr_type = int.Parse(collection.GetValue("CHPR_TYPE").AttemptedValue.ToString().Trim());
                    obj.CHPR_TYPE = chpr_type;//价格类型
                }

                if (collection.GetValue("Is_Use") != null)
                {
                    obj.CHPR_IS_USE = int.Parse(collection.GetValue("Is_Use").AttemptedValue.ToString().Trim());//是否使用
                }

                // PRPT_CODE is read only for price type 1 and only when the property field is
                // non-empty.
                if (obj.CHPR_TYPE == 1)
                {
                    int prpt_code = 0;
                    if (collection.GetValue("property") != null && collection.GetValue("property").AttemptedValue.Length > 0)
                    {
                        prpt_code = int.Parse(collection.GetValue("property").AttemptedValue.ToString().Trim());
                        obj.PRPT_CODE = prpt_code;
                    }
                }

                List<BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL> listDetails = new List<BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL>();
                BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL obj_OPPR = new BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL();
                // First OPPR_ID handed to the detail rows; rows after it count up by one.
                int id = Bll.CommonBll.IChargeItemInfo.GetMaxID("OPPR_ID", "CHARGE_PRICE_DETAIL");
                obj.List_PriceDetails = listDetails;
                // The type-15 mark depends on the form's CHPR_TYPE, while inserting the row below
                // depends on the deserialized CHPR_TYPE.
                if (obj.CHPR_TYPE == 1)
                {
                    obj_OPPR.OPPR_PRICE_TYPE = 15;//系统属性里面的类型
                }

                // stepPrices must be posted, or GetValue gives null and this throws into the
                // catch. When it is empty, obj keeps the form values and the empty detail list.
                if (!collection.GetValue("stepPrices").AttemptedValue.ToString().Trim().Equals(""))
                {
                    // Replaces obj entirely, so the form values read above are dropped and only
                    // CHPR_CODE is restored from chprCode.
                    obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BDU.ChargeForManage.BDU_CHARGE_PRICE>(collection.GetValue("stepPrices").AttemptedValue.ToString().Trim());
                    obj.CHPR_CODE = chprCode;
                    if (obj.CHPR_TYPE == 1)
                    {
                        obj_OPPR.CHPR_CODE = obj.CHPR_CODE;
                        obj_OPPR.OPPR_PRICE = obj.CHPR_DEFAULT_PRICE;
                        // For property pricing the default price goes in as the first detail row,
                        // ahead of the posted rows.
                        obj.List_PriceDetails.Insert(0, obj_OPPR);
                    }

                    // Example: id 50 with the default row plus two posted rows gives OPPR_IDs 50,
                    // 51, 52, each with CHPR_CODE set to chprCode.
                    int i = 0;
                    foreach (BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL detail in obj.List_PriceDetails)
                    {
                        detail.OPPR_ID = id + i;
                        detail.CHPR_CODE = chprCode;
                        i++;
                    }
                }

                // Every detail row is saved in use, whatever OPPR_IS_USE the JSON carried.
                foreach (BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL detail in obj.List_PriceDetails)
                {
                    detail.OPPR_IS_USE = 1;
                }

                return Json(Bll.CommonBll.IChargeItemInfo.AddChargeItemPrice(obj)); //新增计费项目价格
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveItemPricesInfo"), ex);
                // If ErrorMsg already has text it is returned as is; otherwise the generic
                // save-failed message is set.
                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    return Json(result);
                }
                result.Flag = false;
                result.ErrorMsg = " 计费项目价格保存失败，请重新填写！";//提示信息
                return Json(result);
            }
        }

        /// <summary>
        /// 计费项目价格修改保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult UpdateItemPricesInfo(FormCollection collection)
        {
            Common.Result result = new Common.Result();
            result.Flag = false;
            try
            {
                BDU.ChargeForManage.BDU_CHARGE_PRICE obj = new BDU.ChargeForManage.BDU_CHARGE_PRICE();
                int chitCode = 0;
                if (collection.GetValue("hidchitCode") != null)
                {
                    string chitID = collection.GetValue("hidchitCode").AttemptedValue.ToString().Trim();
                    chitCode = int.Parse(chitID);
                }
                obj.CHIT_CODE = chitCode;

                int chprCode = 0;
                // A missing priceCode leaves the code at 0.
                if (collection.GetValue("priceCode") != null)
                {
                    string chprCodeStr = collection.GetValue("priceCode").AttemptedValue.ToString().Trim();//价格编码
                    chprCode = int.Parse(chprCodeStr);
                }
                obj.CHPR_CODE = chprCode;//价格编码

                string chprName = string.Empty;
                if (collection.GetValue("priceName") != null)
                {
                    chprName = collection.GetValue("priceName").AttemptedValue.ToString().Trim();
                }
                obj.CHPR_NAME = chprName;//价格名称

                string create_time = string.Empty;
                if (collection.GetValue("chpr_create_time") != null)
                {
                    create_time = collection.GetValue("chpr_create_time").AttemptedValue.ToString().Trim();
                    obj.CHPR_CREATE_TIME = create_time;//创建时间
                } 

                if (collection.GetValue("startTime") != null)
                {
                    obj.CHPR_START_TIME = collection.GetValue("startTime").AttemptedValue.ToString().Trim();//开始时间
                }

                if (collection.GetValue("endTime") != null)
                {
                    obj.CHPR_END_TIME = collection.GetValue("endTime").AttemptedValue.ToString().Trim();//结束时间
                }

                if (collection.GetValue("numFormula") != null)
                {
                    obj.CHPR_NUM_FORMULA = collection.GetValue("numFormula").AttemptedValue.ToString().Trim();//周期公式
                }

                if (collection.GetValue("priceFormula") != null)
                {
                    obj.CHPR_PRICE_FORMULA = collection.GetValue("priceFormula").AttemptedValue.ToString().Trim();//价格公式
                }

                int chpr_type = 0;
                if (collection.GetValue("CHPR_TYPE") != null)
                {
                    chpr_type = int.Parse(collection.GetValue("CHPR_TYPE").AttemptedValue.ToString().Trim());
                    obj.CHPR_TYPE = chpr_type;//价格类型
                }

                if (collection.GetValue("Is_Use") != null)
                {
                    obj.CHPR_IS_USE = int.Parse(collection.GetValue("Is_Use").AttemptedValue.ToString().Trim());//是否使用
                }

                List<BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL> listDetails = new List<BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL>();
                BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL obj_OPPR = new BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL();
                // Starting OPPR_ID for the renumbered detail rows, used as in the save action.
                int ID_old = Bll.CommonBll.IChargeItemInfo.GetMaxID("OPPR_ID", "CHARGE_PRICE_DETAIL");
                if (obj.CHPR_TYPE == 1)
                {
                    obj_OPPR.OPPR_PRICE_TYPE = 15;//系统属性里面的类型
                }

                obj.List_PriceDetails = listDetails;

                if (!collection.GetValue("stepPrices").AttemptedValue.ToString().Trim().Equals(""))
                {
                    // Replaces obj entirely; unlike the save action, CHPR_CODE is not reset from
                    // priceCode and comes from the JSON, as does each posted row's CHPR_CODE.
                    obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BDU.ChargeForManage.BDU_CHARGE_PRICE>(collection.GetValue("stepPrices").AttemptedValue.ToString().Trim());
                    if (obj.CHPR_TYPE == 1)
                    {
                        obj_OPPR.CHPR_CODE = obj.CHPR_CODE;
                        obj_OPPR.OPPR_PRICE = obj.CHPR_DEFAULT_PRICE;
                        obj.List_PriceDetails.Insert(0, obj_OPPR);
                    }

                    int i = 0;
                    foreach (BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL detail in obj.List_PriceDetails)
                    {
                        // Example: ID_old 80 with three rows gives OPPR_IDs 80, 81, 82 in list
                        // order.
                        detail.OPPR_ID = ID_old + i;
                        i++;
                    }
                }

                foreach (BDU.ChargeForManage.BDU_CHARGE_PRICE_DETAIL detail in obj.List_PriceDetails)
                {
                    detail.OPPR_IS_USE = 1;
                }
                return Json(Bll.CommonBll.IChargeItemInfo.UpdateChargeItemPrice(obj)); //修改计费项目价格
            }
            catch (Exception ex)
            {
                // Logged under the name "SaveItemPricesInfo", the same as the save action.
                _logger.Error(string.Format("Method name is {0}", "SaveItemPricesInfo"), ex);
                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    return Json(result);
                }
                result.Flag = false;
                result.ErrorMsg = " 计费项目价格修改失败，请重新填写！";//提示信息
                return Json(result);
            }
        }

        /// <summary>
        /// 加载计费项目价格及周期条目信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public string GetChargePriceAndDetails(FormCollection collection)
        {
            try
            {
                // Takes any verb; a missing priceCode looks up code "0", and a non-numeric one
                // throws into the catch.
                int priceCode = 0;
                if (collection.GetValue("priceCode") != null)
                {
                    string priceCodeStr = collection.GetValue("priceCode").AttemptedValue.ToString().Trim();//价格编码
                    priceCode = int.Parse(priceCodeStr);
                }

                BDU.ChargeForManage.BDU_CHARGE_PRICE chargePrice = Bll.CommonBll.IChargeItemInfo.GetBDU_CHARGE_PRICEByID(priceCode.ToString());//获取计费项目价格

                //计费项目价格
                string strjson = Newtonsoft.Json.JsonConvert.SerializeObject(chargePrice);//将对象转换成json格式
                return strjson;
                
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "GetChargePriceAndDetails"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }

        #endregion 定制收费项目

    }
}
