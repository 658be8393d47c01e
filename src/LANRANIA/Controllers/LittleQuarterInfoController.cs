/*
 * Backs the maintenance screens for related companies and residential areas. View actions fill
 * drop-down lists, and POST actions search, read, add, edit and delete through
 * CommonBll.ILittleQuarterInfo. Add and edit build an entity by reflection: each public property
 * is filled from the form field whose key is the property name in upper case, after URL-decoding
 * and type conversion. Area add and edit also collect photo paths from an '&'-separated cookie
 * chosen by page number. Queries return JSON strings from the Josn helpers, and writes return a
 * Result as JSON. Exceptions are logged and turned into an empty-page string or a failed Result
 * with a message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Common;
using log4net;
using Bll;
using BDU.LittleQuarterInfo;
using LANRANIA.App_Code;
using System.Reflection;

namespace LANRANIA.Controllers
{
    public class LittleQuarterInfoController : Controller
    {
        /// <summary>
        /// Static logger shared by all actions' catch blocks.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BuildingManageController));

        //
        // GET: /LittleQuarterInfo/

        public ActionResult LittleQuarterInfo()
        {

            // Renders the view with no server-side data.
            return View();
        }


        public ActionResult ParamRelevanceCompanys()
        {
            try
            {

                // Company-type drop-down: COTY_CODE is the value and COTY_NAME the text. The empty
                // extra filter means no added condition.
                ViewData["COTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_COMPANY_TYPE", "COTY_CODE", "COTY_NAME", "")
                    , "Value", "Text");

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ParamRelevanceCompanys"), ex);
                // A failure while building the list redirects to the Error action of the Error
                // controller.
                return RedirectToAction("Error", "Error");
            }

            return View();
        }
        public ActionResult RoomAreasInfo()
        {
            try
            {

                // Company drop-down built from ROOM_COMPANYS codes and names.
                ViewData["COMP_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_COMPANYS", "COMP_CODE", "COMP_NAME", "")
                    , "Value", "Text");

               // The chained assignment stores one SelectList instance under three keys, so the
               // developer, supervisor and builder drop-downs all offer the same related-company
               // list.
               ViewData["AREA_DEVELOPER"] = ViewData["AREA_SUPERVISOR"]=ViewData["AREA_BUILD"]= new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_RELEVANCE_COMPANYS", "RECO_CODE", "RECO_NAME", "")
                    , "Value", "Text");

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomAreasInfo"), ex);
                return RedirectToAction("Error", "Error");
            }

            return View();
        }

        /// <summary>
        /// 相关单位信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
         [AcceptVerbs(HttpVerbs.Post)]
        public string SeltParamRelevanceCompanys(FormCollection collection)
        {

            try
            {


                // The name filter is URL-decoded before searching. A missing RECO_NAME or
                // indexPage key makes GetValue return null, which throws into the catch.
                string RECO_NAME = System.Web.HttpUtility.UrlDecode(collection.GetValue("RECO_NAME").AttemptedValue.ToString());

                string indexPage=collection.GetValue("indexPage").AttemptedValue.ToString();

                // indexPage must parse as an int. The page size comes from
                // SystemConstSet.PAGESIZE, and the returned table is turned into paged JSON.
                return Josn.TableToJosnForPage(CommonBll.ILittleQuarterInfo.GetParamRelevanceCompanysInfo(RECO_NAME, int.Parse(indexPage), SystemConstSet.PAGESIZE));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltParamRelevanceCompanys"), ex);
                return "{totalProperty:0,root:[]}";
            }

        }

        /// <summary>
        /// 小区信息
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltRoomAreasInfo(FormCollection collection)
        {
            try
            {

                string AREA_NAME = System.Web.HttpUtility.UrlDecode(collection.GetValue("AREA_NAME").AttemptedValue.ToString());
                string indexPage = collection.GetValue("indexPage").AttemptedValue.ToString();
                // The operator id from the session is passed with the name filter. A session
                // without UserID throws and yields the empty-page string.
                string opr_id = Session["UserID"].ToString();
                return Josn.TableToJosnForPage(CommonBll.ILittleQuarterInfo.GetRoomAreasInfo(AREA_NAME, opr_id, int.Parse(indexPage), SystemConstSet.PAGESIZE));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoomAreasInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }

        }


        /// <summary>
        /// 相关单位信息新增保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult SaveParamRelevanceCompanys(FormCollection collection)
        {

            // The Result is created before the try so the catch branch can set Flag and ErrorMsg
            // on it.
            Result result = new Result();

            try
            {
                BDU_PARAM_RELEVANCE_COMPANYS bpr = new BDU_PARAM_RELEVANCE_COMPANYS();

                // Each public property is matched to the form key equal to its name in upper case;
                // for example, property RECO_NAME reads form field "RECO_NAME". Properties with no
                // matching key keep their defaults. A value that ChangeType cannot convert throws,
                // and the save is reported as failed.
                PropertyInfo[] propertyinfo = bpr.GetType().GetProperties();
                foreach (PropertyInfo item in propertyinfo)
                {
                    if (collection.GetValue(item.Name.ToUpper()) != null)
                    {
                        item.SetValue(bpr, ActionCommon.ChangeType(System.Web.HttpUtility.UrlDecode(collection.GetValue(item.Name.ToUpper()).AttemptedValue.ToString()), item.PropertyType), null);
                    }
                }
                // The filled entity is handed to the generic add, and its Result is returned as
                // is.
                result = CommonBll.ILittleQuarterInfo.AddLittleQuarterInfoByType<BDU_PARAM_RELEVANCE_COMPANYS>(bpr);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveParamRelevanceCompanys"), ex);

                result.Flag = false;
                // This message is what the client shows when any step above throws.
                result.ErrorMsg = " 相关单位信息新增保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// <summary>
        ///相关单位信息读取
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string ReadParamRelevanceCompanys(FormCollection collection)
        {

            try
            {

                BDU_PARAM_RELEVANCE_COMPANYS bpr = new BDU_PARAM_RELEVANCE_COMPANYS();
                // Only the key is set. rowId must parse as an int, or the empty-page string is
                // returned.
                bpr.RECO_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());

                // TableToJosnStore is used rather than the paged form because this reads a single
                // record for the edit form.
                return Josn.TableToJosnStore(CommonBll.ILittleQuarterInfo.SeltLittleQuarterInfoByType<BDU_PARAM_RELEVANCE_COMPANYS>(bpr));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadParamRelevanceCompanys"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// <summary>
        /// 相关单位信息修改
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult EditParamRelevanceCompanys(FormCollection collection)
        {

            Result result = new Result();

            try
            {
                BDU_PARAM_RELEVANCE_COMPANYS bpr = new BDU_PARAM_RELEVANCE_COMPANYS();
                // The key comes from rowId first. The reflection loop then overwrites it if the
                // form also posts a RECO_CODE field.
                bpr.RECO_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());
                PropertyInfo[] propertyinfo = bpr.GetType().GetProperties();
                foreach (PropertyInfo item in propertyinfo)
                {
                    if (collection.GetValue(item.Name.ToUpper()) != null)
                    {
                        item.SetValue(bpr, ActionCommon.ChangeType(System.Web.HttpUtility.UrlDecode(collection.GetValue(item.Name.ToUpper()).AttemptedValue.ToString()), item.PropertyType), null);
                    }
                }

                // Generic edit of the entity built above.
                result = CommonBll.ILittleQuarterInfo.EditLittleQuarterInfoByType<BDU_PARAM_RELEVANCE_COMPANYS>(bpr);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "EditParamRelevanceCompanys"), ex);
                result.Flag = false;
                result.ErrorMsg = " 相关单位信息修改保存失败，请重新填写！";

            }
            return Json(result);
        }

        /// <summary>
        /// 相关单位信息删除
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DeltParamRelevanceCompanys(FormCollection collection)
        {

            Result result = new Result();

            try
            {

                // The rowsId text is passed unchanged, with the table and key-column names, to the
                // generic delete.
                result = CommonBll.ILittleQuarterInfo.DeltLittleQuarterInfoByType("PARAM_RELEVANCE_COMPANYS", "RECO_CODE", collection.GetValue("rowsId").AttemptedValue.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DeltParamRelevanceCompanys"), ex);
                result.Flag = false;
                result.ErrorMsg = " 相关单位信息删除失败，请重新删除！";

            }
            return Json(result);
        }



        /// <summary>
        /// 小区信息新增保存
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult SaveRoomAreasInfo(FormCollection collection)
        {

            Result result = new Result();

            try
            {
                BDU_ROOM_AREAS bru = new BDU_ROOM_AREAS();

                // One slot per allowed photo. Slots with no cookie entry stay null and are passed
                // that way.
                string[] image = new string[SystemConstSet.PHOTOCOUNT];

                PropertyInfo[] propertyinfo = bru.GetType().GetProperties();
                foreach (PropertyInfo item in propertyinfo)
                {
                    if (collection.GetValue(item.Name.ToUpper()) != null)
                    {
                        item.SetValue(bru, ActionCommon.ChangeType(System.Web.HttpUtility.UrlDecode(collection.GetValue(item.Name.ToUpper()).AttemptedValue.ToString()), item.PropertyType), null);
                    }
                }


                // 获取Cookie中的图片地址
                string cookieName = "imageNamexq" + collection.GetValue("pageNumber").AttemptedValue.ToString();

                // The cookie name is "imageNamexq" plus pageNumber, e.g. pageNumber 2 reads cookie
                // "imageNamexq2". Without that cookie, every image slot stays null.
                if (Request.Cookies[cookieName] != null)
                {
                    for (int i = 1; i <= SystemConstSet.PHOTOCOUNT; i++)
                    {
                        // i is 1-based, so Length >= i guards index i - 1. If PHOTOCOUNT were 3
                        // and the cookie held "a.jpg&b.jpg", slots 0 and 1 are filled and slot 2
                        // stays null; parts beyond PHOTOCOUNT are ignored.
                        if (Request.Cookies[cookieName].Value.Split('&').Length >= i)
                        {
                            image[i - 1] = Request.Cookies[cookieName].Value.Split('&')[i - 1];
                        }

                    }

                }

                // The add receives the entity, the photo paths and the operator id from the
                // session.
                result = CommonBll.ILittleQuarterInfo.AddRoomAreasInfo<BDU_ROOM_AREAS>(bru, image, Session["UserID"].ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveRoomAreasInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = "小区信息及小区图片的新增保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// <summary>
        ///小区信息读取
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string ReadRoomAreasInfo(FormCollection collection)
        {

            try
            {

                BDU_ROOM_AREAS bru = new BDU_ROOM_AREAS();
                // AREA_CODE is the only field set, taken from rowId as an int.
                bru.AREA_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());

                return Josn.TableToJosnStore(CommonBll.ILittleQuarterInfo.SeltLittleQuarterInfoByType<BDU_ROOM_AREAS>(bru));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadRoomAreasInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// <summary>
        /// 读取小区图片
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltRoomAreasPhoto(FormCollection collection)
        {

            try
            {
                
                // The area code is URL-decoded and passed as a string, with PHOTOCOUNT as the
                // number of photos to read.
                string AREA_CODE = System.Web.HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());

                return Josn.TableToJosnStore(CommonBll.ILittleQuarterInfo.SeltRoomAreasPhoto(AREA_CODE, SystemConstSet.PHOTOCOUNT));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadRoomAreasInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// <summary>
        /// 小区信息修改
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult EditRoomAreasInfo(FormCollection collection)
        {

            Result result = new Result();

            try
            {

                BDU_ROOM_AREAS bru = new BDU_ROOM_AREAS();

                // The area key comes from rowId. Form fields and cookie photos are then read the
                // same way as in SaveRoomAreasInfo.
                bru.AREA_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());

                string[] image = new string[SystemConstSet.PHOTOCOUNT];
                PropertyInfo[] propertyinfo = bru.GetType().GetProperties();
                foreach (PropertyInfo item in propertyinfo)
                {
                    if (collection.GetValue(item.Name.ToUpper()) != null)
                    {
                        item.SetValue(bru, ActionCommon.ChangeType(System.Web.HttpUtility.UrlDecode( collection.GetValue(item.Name.ToUpper()).AttemptedValue.ToString()), item.PropertyType), null);
                    }
                }

                // 获取Cookie中的图片地址
                string cookieName = "imageNamexq" + collection.GetValue("pageNumber").AttemptedValue.ToString();

                if (Request.Cookies[cookieName] != null)
                {
                    for (int i = 1; i <= SystemConstSet.PHOTOCOUNT; i++)
                    {
                        if (Request.Cookies[cookieName].Value.Split('&').Length >= i)
                        {
                            image[i - 1] = Request.Cookies[cookieName].Value.Split('&')[i - 1];
                        }
                     
                    }
                    
                }

               

                // Unlike the add path, no session user id is passed to the edit.
                result = CommonBll.ILittleQuarterInfo.EditRoomAreasInfo(bru, image);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "EditRoomAreasInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = "小区信息及小区图片的修改保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// <summary>
        /// 小区信息删除
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult DeltRoomAreasInfo(FormCollection collection)
        {

            Result result = new Result();

            try
            {
                
                // Same generic delete as for related companies, aimed at ROOM_AREAS by AREA_CODE.
                result = CommonBll.ILittleQuarterInfo.DeltLittleQuarterInfoByType("ROOM_AREAS", "AREA_CODE", collection.GetValue("rowsId").AttemptedValue.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DeltParamRelevanceCompanys"), ex);
                result.Flag = false;
                // Message returned to the client when the delete throws.
                result.ErrorMsg = " 小区信息删除失败，请重新删除！";

            }
            return Json(result);
        }
    }
}
