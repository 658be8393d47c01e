/*
 * Serves the pages and AJAX endpoints for maintaining residential areas, buildings, units and
 * rooms. Page actions fill ViewData with SelectLists from
 * ActionCommon.ParamRelevanceCompanysDDList or ActionCommon.SelectFromXml and return the view.
 * Area lists are limited to areas assigned to the operator in Session["UserID"]. POST actions read
 * a FormCollection, build a BDU_* object, pass it to IBuildingManage and return its Result as
 * JSON, or return a string produced by Josn. Image names travel between requests in cookies:
 * ImageUploadSave writes them, and the building and room save or edit actions read up to four of
 * them, so uploads must come first and within five minutes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANRANIA.App_Code;
using BDU.BuildingManage;
using Common;
using static Bll.CommonBll;
///楼宇管理               
///创建时间 2014-02-09
namespace LANRANIA.Controllers
{
    /// <summary>
    /// Most actions read Session["UserID"] with ToString(). When the session has no user this
    /// throws inside the try block, so the action takes its logged-error path instead of returning
    /// data.
    /// </summary>
    public class BuildingManageController : Controller
    {
        /// <summary>
        /// A single static logger is shared by every controller instance. Each catch block logs
        /// under the action's own name, which ties a failure to its endpoint.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(BuildingManageController));
        /// 楼宇信息快速录入
        /// 创建时间2014-02-09
        /// 返回类型View
        /// 说明：楼宇信息录入页面
        public ActionResult RoomBuildingsInfo()
        {
            try
            {
                // The fourth argument is an SQL condition fragment. Here it keeps only areas whose
                // AREA_CODE is listed in POWER_AREA_ASSIGN for the current operator id.
                ViewData["AREA_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=" + Session["UserID"].ToString() + ")"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomBuildingsInfo"), ex);
                // Any failure while building the list sends the browser to the error controller
                // instead of rendering a view with an incomplete dropdown.
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// 楼宇信息快速录入明细
        /// 创建时间2014-02-09
        /// 返回类型View
        /// 说明：楼宇信息快速录入（新增,保存,明细）
        public ActionResult RoomBuildingsInfoForm()
        {
            try
            {
                // The form page needs the operator-scoped area list plus two lookup lists. Those
                // two lists pass an empty condition, so they are not narrowed to the operator.
                ViewData["AREA_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=" + Session["UserID"].ToString() + ")"), "Value", "Text");
                ViewData["BUTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_BUILDING_TYPE", "BUTY_CODE", "BUTY_NAME", ""), "Value", "Text");
                ViewData["STTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_STRUCTURE_TYPE", "STTY_CODE", "STTY_NAME", ""), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomBuildingsInfoForm"), ex);
                // This action redirects to the "Error" action, while its sibling actions use
                // "ErrorPage".
                return RedirectToAction("Error", "Error");
            }
            return View();
        }

        /// 套户信息快速录入主页面
        /// 创建时间2014-02-22
        /// 返回类型View
        /// 说明：套户信息录入页面
        public ActionResult RoomUnitsInfo()
        {
            try
            {
                // The unit entry page only needs the area list. Further lists are loaded through
                // the AJAX endpoints below as the user picks an area and a building.
                ViewData["AREA_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=" + Session["UserID"].ToString() + ")"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomUnitsInfo"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// 客户管理主页面
        /// 创建时间2014-03-22
        /// 返回类型View
        /// 说明：客户录入页面
        public ActionResult RoomsInfo()
        {
            try
            {
                // Room type, orientation and charge type come from database tables. Room status
                // comes from the XML source, so new statuses are added there and not in a table.
                ViewData["ROTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ROOM_TYPE", "ROTY_CODE", "ROTY_NAME", ""), "Value", "Text");
                ViewData["ORTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ORIENTATIONS_TYPE", "ORTY_CODE", "ORTY_NAME", ""), "Value", "Text");
                ViewData["CHTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("CHARGE_TYPE", "CHTY_CODE", "CHTY_NAME", ""), "Value", "Text");
                ViewData["ROOM_STATUS"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_ROOMS", "ROOMS", "ROOM_STATUS"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomsInfo"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// 套户信息查询明细--新增/明细/保存
        /// 创建时间2014-04-03
        /// 返回类型View
        /// 说明：套户信息新增/明细/保存
        public ActionResult RoomsInfoForm()
        {
            try
            {
                // Each of the branches below sets unitCode, and it then drives every
                // unit-dependent lookup in this action.
                string unitCode = string.Empty;
                // These lookup lists do not depend on the chosen unit, so they are filled before
                // the unit is resolved.
                ViewData["USTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_USAGE_TYPE", "USTY_CODE", "USTY_NAME", ""), "Value", "Text");
                ViewData["PRRY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_PROPERTY_RIGHT_TYPE", "PRRY_CODE", "PRRY_NAME", ""), "Value", "Text");
                ViewData["DOTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_DOORCALE_TYPE", "DOTY_CODE", "DOTY_NAME", ""), "Value", "Text");
                ViewData["ROTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ROOM_TYPE", "ROTY_CODE", "ROTY_NAME", ""), "Value", "Text");
                ViewData["ORTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ORIENTATIONS_TYPE", "ORTY_CODE", "ORTY_NAME", ""), "Value", "Text");
                ViewData["ROOM_IS_HIRE"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_ROOMS", "ROOMS", "ROOM_IS_HIRE"), "Value", "Text");
                ViewData["ROOM_STATUS"] = new SelectList(ActionCommon.SelectFromXml("SYSTEM_ROOMS", "ROOMS", "ROOM_STATUS"), "Value", "Text");
                // A userType of "add" from a ROOMS node treats nodeId as a room and looks up its
                // unit. Any other nodeType treats nodeId as the unit itself, e.g. nodeId=12 gives
                // unitCode "12". Non-add requests look up the unit of the room in rowId.
                if (Request.QueryString["userType"] == "add")
                {
                    if (Request.QueryString["nodeType"] == "ROOMS")
                    {
                        string parentId = Request.QueryString["nodeId"];
                        unitCode = IBuildingManage.SeltUnitCode(parentId);
                    }
                    else
                    {
                        unitCode = Request.QueryString["nodeId"];
                    }
                }
                else
                {
                    string rowsId = Request.QueryString["rowId"];
                    unitCode = IBuildingManage.SeltUnitCode(rowsId);
                }
                // Returns the area and building that own the resolved unit, which the form shows
                // as fixed labels.
                var getData = IBuildingManage.SeltAreasAndBuildings(unitCode);

                // Reading Rows[0] needs at least one row. An empty table throws here and the user
                // is redirected to ErrorPage.
                ViewData["AREA_NAME"] = getData.Rows[0]["AREA_NAME"];
                ViewData["BUIL_NAME"] = getData.Rows[0]["BUIL_NAME"];
                int unitCodeValue;
                // TryParse leaves 0 when unitCode is not a whole number, e.g. "abc" or null gives
                // 0. The two lists below are then built for unit 0 and no exception is raised.
                int.TryParse(unitCode, out unitCodeValue);
                // The subquery finds the building of the resolved unit, so the dropdown lists
                // every unit in that same building and lets the room be moved between sibling
                // units.
                ViewData["UNIT_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_UNITS", "UNIT_CODE", "UNIT_NAME", "AND BUIL_CODE =(SELECT BUIL_CODE FROM ROOM_UNITS WHERE UNIT_CODE=" + unitCodeValue + ")"), "Value", "Text");
                // The joins walk from unit to building to area, so only charge types defined for
                // the area that owns the unit are offered.
                ViewData["CHTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("CHARGE_TYPE", "CHTY_CODE", "CHTY_NAME", "AND AREA_CODE =(SELECT A.AREA_CODE FROM ROOM_AREAS A  INNER JOIN ROOM_BUILDINGS B ON B.AREA_CODE = A.AREA_CODE INNER JOIN ROOM_UNITS C ON C.BUIL_CODE=B.BUIL_CODE  WHERE C.UNIT_CODE=" + unitCodeValue + ")"), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomsInfoForm"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }
        /// 小区快速构建
        /// 创建时间2014-03-31
        /// 返回类型View
        /// 说明：小区快速构建录入页面
        public ActionResult RoomSpeedBuildingInfo()
        {
            try
            {
                // The quick-build page needs the operator's areas plus room type and orientation
                // lists. The quick-build payload itself arrives later in RoomSpeedBuildMake.
                ViewData["AREA_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=" + Session["UserID"].ToString() + ")"), "Value", "Text");
                ViewData["ROTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ROOM_TYPE", "ROTY_CODE", "ROTY_NAME", ""), "Value", "Text");
                ViewData["ORTY_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("PARAM_ORIENTATIONS_TYPE", "ORTY_CODE", "ORTY_NAME", ""), "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomSpeedBuildingInfo"), ex);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }
        /// 保存楼宇信息录入
        /// 创建时间2014-02-10
        /// 返回类型Json
        /// 说明：楼宇快速录入保存
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult saveRoomBuildingsInfo(FormCollection collection)
        {
            // Created before the try so the catch block can mark it failed and still return it as
            // JSON.
            Result result = new Result();
            try
            {
                BDU_ROOM_BUILDINGS roomBuildingsInfo = new BDU_ROOM_BUILDINGS();
                // Four slots, one per building picture. Slots with no uploaded name stay null.
                string[] imageName = new string[4];
                // For each public property, the upper-cased property name is looked up as a form
                // key, e.g. property BUIL_CODE reads key "BUIL_CODE". A present value is
                // URL-decoded, converted by ActionCommon.ChangeType and assigned. Properties
                // without a key keep their defaults, and a failed conversion throws into the
                // catch.
                foreach (System.Reflection.PropertyInfo p in roomBuildingsInfo.GetType().GetProperties())
                {
                    if (collection.GetValue(p.Name.ToUpper()) != null)
                        p.SetValue(roomBuildingsInfo, ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(p.Name.ToUpper()).AttemptedValue.ToString()), p.PropertyType));
                }
                // The cookie name must match what ImageUploadSave wrote. pageNumber "2" gives
                // "imageNamebuilding2", written by an upload with imageType "building2". A missing
                // pageNumber key throws.
                var imageBuildName = "imageNamebuilding" + collection.GetValue("pageNumber").AttemptedValue.ToString();
                if (Request.Cookies[imageBuildName] != null)
                {
                    // Takes at most the first four '&'-separated segments. A cookie "b.jpg&a.jpg"
                    // fills slot 0 with b.jpg and slot 1 with a.jpg, leaving slots 2 and 3 null.
                    // Since uploads prepend, the newest picture lands in slot 0.
                    for (int i = 1; i <= 4; i++)
                    {
                        if (Request.Cookies[imageBuildName].Value.Split('&').Length >= i)
                            imageName[i - 1] = Request.Cookies[imageBuildName].Value.Split('&')[i - 1];
                    }
                }
                // The building fields and picture names are handed over together, and the returned
                // Result is sent to the client unchanged.
                result = IBuildingManage.AddRoomBuildingsInfo<BDU_ROOM_BUILDINGS>(roomBuildingsInfo, imageName);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "saveRoomBuildingsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 楼宇信息及楼宇图片的新增保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 楼宇信息录入查询
        /// 创建时间2014-02-18
        /// 返回类型string
        /// 说明：楼宇快速录入查询
        [AcceptVerbs(HttpVerbs.Post)]
        public string SeltRoomBuildingsInfo(FormCollection collection)
        {
            try
            {
                // The area code is URL-decoded because the client sends it encoded. The page index
                // must parse as an integer, or the empty store string is returned.
                var areaCode = HttpUtility.UrlDecode(collection.GetValue("AREA_CODE").AttemptedValue.ToString());
                var operId = Session["UserID"].ToString();
                var indexPage = collection.GetValue("indexPage").AttemptedValue.ToString();
                // The page size is fixed by SystemConstSet.PAGESIZE, so the client only chooses
                // which page to fetch.
                return Josn.TableToJosnForPage(IBuildingManage.GetRoomBuildingsInfo(areaCode, operId, int.Parse(indexPage), SystemConstSet.PAGESIZE));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoomBuildingsInfo"), ex);
                // This fallback string reports zero rows and an empty root. A grid bound to the
                // endpoint therefore shows an empty page instead of failing on a parse.
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 楼宇信息单独查询
        /// 创建时间2014-02-23
        /// 返回类型string
        /// 说明：根据builCode单独查询楼宇快速录入的信息
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string ReadRoomBuildingsInfo(FormCollection collection)
        {
            try
            {
                BDU_ROOM_BUILDINGS queryTerm = new BDU_ROOM_BUILDINGS();
                // Only BUIL_CODE is set, so the query object carries just the key of the building
                // to read. rowId must be an integer.
                queryTerm.BUIL_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());
                return Josn.TableToJosnStore(IBuildingManage.SeltRoomBuildingsInfoByType<BDU_ROOM_BUILDINGS>(queryTerm));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadRoomBuildingsInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 楼宇信息图片集
        /// 创建时间2014-02-23
        /// 返回类型string
        /// 说明：根据builCode查询楼宇图片
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltRoomBuildingsPhoto(FormCollection collection)
        {
            try
            {
                string buildCode = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                // The 4 matches the four picture slots that the save and edit actions fill.
                return Josn.TableToJosnStore(IBuildingManage.SeltRoomBuildingsPhoto(buildCode, 4));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoomBuildingsPhoto"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 修改保存楼宇信息录入
        /// 创建时间2014-02-23
        /// 返回类型ActionResult
        /// 说明：楼宇快速录入修改保存
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditRoomBuildingsInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                BDU_ROOM_BUILDINGS roomBuildingsInfo = new BDU_ROOM_BUILDINGS();
                // The key is set from rowId before the reflection loop. If the form also posts a
                // BUIL_CODE field, the loop overwrites this value.
                roomBuildingsInfo.BUIL_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());
                string[] imageName = new string[4];
                foreach (System.Reflection.PropertyInfo p in roomBuildingsInfo.GetType().GetProperties())
                {
                    if (collection.GetValue(p.Name.ToUpper()) != null)
                        p.SetValue(roomBuildingsInfo, ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(p.Name.ToUpper()).AttemptedValue.ToString()), p.PropertyType));
                }
                // Uses the same "imageNamebuilding" plus pageNumber cookie as the add path, so
                // pictures uploaded on the edit page are picked up the same way.
                var imageBuildName = "imageNamebuilding" + collection.GetValue("pageNumber").AttemptedValue.ToString();
                if (Request.Cookies[imageBuildName] != null)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        if (Request.Cookies[imageBuildName].Value.Split('&').Length >= i)
                            imageName[i - 1] = Request.Cookies[imageBuildName].Value.Split('&')[i - 1];
                    }
                }
                // The edited building and its up-to-four picture names go to IBuildingManage in
                // one call.
                result = IBuildingManage.EditRoomBuildingsInfo(roomBuildingsInfo, imageName);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "EditRoomBuildingsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 楼宇信息及楼宇图片的修改保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 删除楼宇信息录入
        /// 创建时间2014-02-23
        /// 返回类型ActionResult
        /// 说明：楼宇快速录入删除
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult DeltBuildManageInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // The rowsId string is passed through unparsed, together with the table and key
                // column names.
                result = IBuildingManage.DeltBuildInfoByType("ROOM_BUILDINGS", "BUIL_CODE", collection.GetValue("rowsId").AttemptedValue.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DeltBuildManageInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 楼宇信息删除失败，请重新删除！";
            }
            return Json(result);
        }
        /// 查询builCode
        /// 创建时间2014-02-23
        /// 返回类型ActionResult
        /// 说明：查询builCode
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult GetDropBuildingsCode(FormCollection collection)
        {
            try
            {
                List<SelectList> dropDataList = new List<SelectList>();
                // Int32.Parse turns the area code into a number before it is placed into both
                // conditions. A non-numeric value throws, and the action returns null.
                var areaCode = Int32.Parse(collection.GetValue("areaCode").AttemptedValue.ToString());
                var dropBuildingsCode = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_BUILDINGS", "BUIL_CODE", "BUIL_NAME", " AND AREA_CODE=" + areaCode), "Value", "Text");
                dropDataList.Add(dropBuildingsCode);
                // The JSON array has a fixed order: index 0 holds the buildings of the area and
                // index 1 holds its charge types. The client reads them by position.
                var dropBuildingsChtyCode = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("CHARGE_TYPE", "CHTY_CODE", "CHTY_NAME", "AND AREA_CODE =(SELECT A.AREA_CODE FROM ROOM_AREAS A  WHERE A.AREA_CODE=" + areaCode + ")"), "Value", "Text");
                dropDataList.Add(dropBuildingsChtyCode);
                return Json(dropDataList);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "GetDropBuildingsCode"), ex);
                // Returning null from an MVC action gives an empty response body, which the client
                // has to treat as "no data".
                return null;
            }
        }
        /// 楼宇下拉单元查询
        /// 创建时间2014-03-21
        /// 返回类型string
        /// 说明：根据builCode单独查询楼宇下拉单元信息
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltRoomUnitsInfo(FormCollection collection)
        {
            try
            {
                // The building code is passed on as posted, without URL decoding.
                var buildCode = collection.GetValue("buildCode").AttemptedValue.ToString();
                return Josn.TableToJosnStore(IBuildingManage.SeltRoomUnitsInfo(buildCode));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoomUnitsInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 保存单元信息录入
        /// 创建时间2014-03-21
        /// 返回类型Json
        /// 说明：单元信息保存
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SaveRoomUnitsInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // Only the parent building and the name are set. builCode must parse as an
                // integer, and a missing key throws into the catch.
                BDU_ROOM_UNITS roomUnitsInfo = new BDU_ROOM_UNITS()
                {
                    BUIL_CODE = int.Parse(collection.GetValue("builCode").AttemptedValue.ToString()),
                    UNIT_NAME = collection.GetValue("unitName").AttemptedValue.ToString()
                };
                result = IBuildingManage.AddRoomUnitsInfo<BDU_ROOM_UNITS>(roomUnitsInfo);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SaveRoomUnitsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 单元信息新增保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 保存单元信息的修改页面
        /// 创建时间2014-03-21
        /// 返回类型Json
        /// 说明：保存单元信息的修改页面
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditRoomUnitsInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // All three keys are required. A missing key or a non-integer code throws and
                // gives the failure Result.
                BDU_ROOM_UNITS roomUnitsInfo = new BDU_ROOM_UNITS()
                {
                    UNIT_CODE = int.Parse(collection.GetValue("unitCode").AttemptedValue.ToString()),
                    UNIT_NAME = collection.GetValue("unitName").AttemptedValue.ToString(),
                    BUIL_CODE = int.Parse(collection.GetValue("builCode").AttemptedValue.ToString())
                };
                result = IBuildingManage.EditRoomUnitsInfo<BDU_ROOM_UNITS>(roomUnitsInfo);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "EditRoomUnitsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 单元信息修改保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 删除单元信息
        /// 创建时间2014-03-21
        /// 返回类型ActionResult
        /// 说明：单元信息删除
        public ActionResult DataUnitsInfoDelt(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // The single delId value is passed with the unit table and key column names.
                result = IBuildingManage.DeltUnitInfoByType("ROOM_UNITS", "UNIT_CODE", collection.GetValue("delId").AttemptedValue.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DataUnitsInfoDelt"), ex);
                result.Flag = false;
                result.ErrorMsg = " 单元信息删除失败，请重新删除！";
            }
            return Json(result);
        }
        ///套户信息查询 树形显示
        /// 创建时间2014-03-22
        /// 返回类型string
        /// 说明：套户信息树形显示
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string RoomsInfoViewTree(FormCollection collection)
        {
            try
            {
                // The expanded node's id and type are sent with the operator id so the returned
                // children can be scoped to that operator.
                var nodeId = collection.GetValue("nodeId").AttemptedValue.ToString();
                var nodeType = collection.GetValue("nodeType").AttemptedValue.ToString();
                var operId = Session["UserID"].ToString();
                return Josn.TableToJosnStore(IBuildingManage.RoomsInfoViewTree(nodeId, nodeType, operId));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomsInfoViewTree"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 保存套户信息录入
        /// 创建时间2014-02-22
        /// 返回类型Json
        /// 说明：套户新增保存
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult saveRoomsInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                BDU_ROOMS roomsInfo = new BDU_ROOMS();
                string[] imageName = new string[4];
                // Uses the same upper-cased property-name mapping as the building save, applied to
                // the room object.
                foreach (System.Reflection.PropertyInfo p in roomsInfo.GetType().GetProperties())
                {
                    if (collection.GetValue(p.Name.ToUpper()) != null)
                        p.SetValue(roomsInfo, ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(p.Name.ToUpper()).AttemptedValue.ToString()), p.PropertyType));
                }
                // Room pictures use the "imageNameroom" prefix. pageNumber "1" reads the cookie
                // written by an upload whose imageType is "room1".
                var imageRoomName = "imageNameroom" + collection.GetValue("pageNumber").AttemptedValue.ToString();
                if (Request.Cookies[imageRoomName] != null)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        if (Request.Cookies[imageRoomName].Value.Split('&').Length >= i)
                            imageName[i - 1] = Request.Cookies[imageRoomName].Value.Split('&')[i - 1];
                    }
                }
                // The new room and its picture names are sent to IBuildingManage in a single call.
                result = IBuildingManage.AddRoomsInfo(roomsInfo, imageName);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "saveRoomsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = "套户信息及套户图片的新增保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 套户信息查询
        /// 创建时间2014-04-03
        /// 返回类型string
        /// 说明：套户查询
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltRoomsInfo(FormCollection collection)
        {
            try
            {
                // Every posted key is copied, URL-decoded, into the Hashtable, so the client
                // controls the filters and the page index. A posted key named "OPERID" would make
                // the Add below throw, and the empty store string would be returned.
                Hashtable queryTerm = new Hashtable();
                for (int i = 0; i < collection.AllKeys.Count(); i++)
                {
                    queryTerm.Add(collection.AllKeys[i], HttpUtility.UrlDecode(collection.GetValue(collection.AllKeys[i]).AttemptedValue.ToString()));
                }
                queryTerm.Add("OPERID", Session["UserID"].ToString());
                // The Hashtable of filters and the fixed page size go to GetRoomsInfo.
                return Josn.TableToJosnForPage(IBuildingManage.GetRoomsInfo(queryTerm, SystemConstSet.PAGESIZE));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoomsInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 单独套户信息查询
        /// 创建时间2014-04-03
        /// 返回类型string
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string ReadRoomsInfo(FormCollection collection)
        {
            try
            {
                BDU_ROOMS queryTerm = new BDU_ROOMS();
                // Only ROOM_CODE is set. A non-integer rowId throws and the empty store string is
                // returned.
                queryTerm.ROOM_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());
                return Josn.TableToJosnStore(IBuildingManage.SeltRoomsInfoByType<BDU_ROOMS>(queryTerm));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ReadRoomsInfo"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 套户信息图片集
        /// 创建时间2014-04-7
        /// 返回类型string
        /// 说明：套户图片集
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string SeltRoomsPhoto(FormCollection collection)
        {
            try
            {
                string roomCode = HttpUtility.UrlDecode(collection.GetValue("rowId").AttemptedValue.ToString());
                // Asks for four pictures, matching the four image slots used when rooms are saved.
                return Josn.TableToJosnStore(IBuildingManage.SeltRoomsPhoto(roomCode, 4));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "SeltRoomsPhoto"), ex);
                return "{totalProperty:0,root:[]}";
            }
        }
        /// 修改保存套户信息录入
        /// 创建时间2014-03-22
        /// 返回类型ActionResult
        /// 说明：套户修改保存
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditRoomsInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                BDU_ROOMS roomsInfo = new BDU_ROOMS();
                // Set before the reflection loop, so a posted ROOM_CODE field would replace the
                // rowId value.
                roomsInfo.ROOM_CODE = int.Parse(collection.GetValue("rowId").AttemptedValue.ToString());
                string[] imageName = new string[4];
                foreach (System.Reflection.PropertyInfo p in roomsInfo.GetType().GetProperties())
                {
                    if (collection.GetValue(p.Name.ToUpper()) != null)
                        p.SetValue(roomsInfo, ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(p.Name.ToUpper()).AttemptedValue.ToString()), p.PropertyType));
                }
                var imageRoomName = "imageNameroom" + collection.GetValue("pageNumber").AttemptedValue.ToString();
                if (Request.Cookies[imageRoomName] != null)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        if (Request.Cookies[imageRoomName].Value.Split('&').Length >= i)
                            imageName[i - 1] = Request.Cookies[imageRoomName].Value.Split('&')[i - 1];
                    }
                }
                // The edited room and its picture names are saved through IBuildingManage in one
                // call.
                result = IBuildingManage.EditRoomsInfo(roomsInfo, imageName);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "EditRoomsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = "套户信息及套户图片的修改保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 删除套户信息录入
        /// 创建时间2014-03-26
        /// 返回类型ActionResult
        /// 说明：删除套户
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult DeltRoomsInfo(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                // The rowsId text is passed unparsed, with the room table and key column names.
                result = IBuildingManage.DeltRoomInfoByType("ROOMS", "ROOM_CODE", collection.GetValue("rowsId").AttemptedValue.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "DeltRoomsInfo"), ex);
                result.Flag = false;
                result.ErrorMsg = " 套户信息删除失败，请重新删除！";
            }
            return Json(result);
        }
        /// 查询UnitCode
        /// 创建时间2014-03-26
        /// 返回类型ActionResult
        /// 说明：查询UnitCode
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult GetDropUnitInfo(FormCollection collection)
        {

            try
            {
                var buildCode = HttpUtility.UrlDecode(collection.GetValue("buildCode").AttemptedValue.ToString());
                int buildCodeValue;
                // TryParse gives 0 for bad input, e.g. "" gives 0, so an empty unit list comes
                // back for building 0. GetDropBuildingsCode instead uses Parse and returns null.
                int.TryParse(buildCode, out buildCodeValue);
                var dropUnitInfo = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_UNITS", "UNIT_CODE", "UNIT_NAME", " AND BUIL_CODE=" + buildCodeValue), "Value", "Text");
                return Json(dropUnitInfo);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "GetDropUnitInfo"), ex);
                return null;
            }
        }
        /// 小区快速构建保存
        /// 创建时间2014-03-31
        /// 返回类型ActionResult
        /// 说明：小区快速构建保存
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult RoomSpeedBuildMake(FormCollection collection)
        {
            Result result = new Result();
            try
            {
                //小区信息
                BDU_ROOMAREA roomAreaInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<BDU_ROOMAREA>(collection.GetValue("roomArea").AttemptedValue.ToString());
                // The three form fields hold JSON text deserialized by Newtonsoft.Json into the
                // area, the counts and a list of content rows. A missing field or malformed JSON
                // throws and gives the failure Result.
                BDU_ROOMCOUNT roomCountInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<BDU_ROOMCOUNT>(collection.GetValue("roomCount").AttemptedValue.ToString());
                List<BDU_ROOMCONTENT> roomContentInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<List<BDU_ROOMCONTENT>>(collection.GetValue("roomContent").AttemptedValue.ToString());
                // The area, the counts and the content rows are passed together so IBuildingManage
                // builds the whole structure from one request.
                result = IBuildingManage.RoomSpeedBuildMake(roomAreaInfo, roomCountInfo, roomContentInfo);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomSpeedBuildMake"), ex);
                result.Flag = false;
                result.ErrorMsg = " 小区快速构建保存失败，请重新填写！";
            }
            return Json(result);
        }
        /// 查询最大的区域房间代码
        /// 创建时间2014-04-08
        /// 返回类型string
        /// 说明：查询最大的区域房间代码
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public string FindRoomsCode(FormCollection collection)
        {
            try
            {
                // The four hierarchy values are URL-decoded and passed as strings, and the query
                // result is returned as a store string.
                var roomAreas = HttpUtility.UrlDecode(collection.GetValue("roomAreas").AttemptedValue.ToString());
                var roomBuildings = HttpUtility.UrlDecode(collection.GetValue("roomBuildings").AttemptedValue.ToString());
                var roomUnits = HttpUtility.UrlDecode(collection.GetValue("roomUnits").AttemptedValue.ToString());
                var rooms = HttpUtility.UrlDecode(collection.GetValue("rooms").AttemptedValue.ToString());
                return Josn.TableToJosnStore(IBuildingManage.FindRoomsCode(roomAreas, roomBuildings, roomUnits, rooms));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "FindRoomsCode"), ex);
                return "{totalProperty:0,root:[]}";
            }

        }
        /// 楼宇信息图片上传功能
        /// 创建时间2014-03-11
        /// 返回类型ActionResult
        /// 说明：楼宇信息图片上传功能
        public ActionResult ImageUploadSave()
        {
            // No verb attribute is declared, and the file data is read from Request.Files.
            Result result = new Result();
            try
            {
                var fileName = string.Empty;
                var savePath = string.Empty;
                // imageType must be present, or IndexOf throws into the catch. The checks run in
                // order and the first match wins, so "roombuilding" counts as a building. When
                // nothing matches, savePath and fileName stay empty.
                if (Request.QueryString["imageType"].IndexOf("building") >= 0)
                {
                    savePath = Server.MapPath(SystemConstSet.SAVEBUILDINGPICTUREPATH);
                    // The cookie name is "imageName" plus the full imageType, e.g. "building2"
                    // gives "imageNamebuilding2", the name the save actions rebuild from
                    // pageNumber.
                    fileName = "imageName" + Request.QueryString["imageType"].ToString();
                }
                else if (Request.QueryString["imageType"].IndexOf("room") >= 0)
                {
                    savePath = Server.MapPath(SystemConstSet.SAVEROOMPICTUREPATH);
                    fileName = "imageName" + Request.QueryString["imageType"].ToString();
                }
                else if (Request.QueryString["imageType"].IndexOf("xq") >= 0)
                {
                    savePath = Server.MapPath(SystemConstSet.SAVEPICTUREPATH);
                    fileName = "imageName" + Request.QueryString["imageType"].ToString();
                }
                // Each posted file field is handled in turn. Empty files are skipped silently.
                foreach (string file in Request.Files)
                {
                    var saveFile = Request.Files[file];
                    if (saveFile.ContentLength > 0)
                    {
                        var clientFileName = System.IO.Path.GetFileName(saveFile.FileName);
                        // A rejected name marks the whole result failed but continues the loop.
                        // Later valid files are still saved, and Flag stays false.
                        if (!IsImageFileName(clientFileName))
                        {
                            result.Flag = false;
                            result.ErrorMsg = " 上传图片保存失败，请重新选择！";
                            continue;
                        }
                        // A value from ActionCommon.GetFileName is prefixed to the client's file
                        // name. That prefixed name is the one stored on disk and in the cookie.
                        var saveFileName = ActionCommon.GetFileName() + clientFileName;
                        var path = System.IO.Path.Combine(savePath, saveFileName);
                        saveFile.SaveAs(path); //文件保存
                        // A new name is prepended to any existing list. Uploading a.jpg and then
                        // b.jpg gives "b.jpg&a.jpg" in encoded form, so the save actions treat the
                        // latest upload as the first picture.
                        if (Request.Cookies[fileName] == null)
                        {
                            Response.Cookies[fileName].Value = HttpUtility.UrlEncodeUnicode(saveFileName);
                        }
                        else
                        {
                            Response.Cookies[fileName].Value = HttpUtility.UrlEncodeUnicode(saveFileName) + "&" + Request.Cookies[fileName].Value;
                        }
                        // Every upload resets the cookie to expire five minutes later. The
                        // building or room must be saved within that time for the names to be
                        // read.
                        Response.Cookies[fileName].Expires = DateTime.Now.AddMinutes(5);
                        Request.Cookies.Set(Response.Cookies[fileName]); // the next file of this request adds to this one, as the host may not show it in Request.Cookies
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "ImageUploadSave"), ex);
                result.Flag = false;
                result.ErrorMsg = " 上传图片保存失败，请重新选择！";
            }
            return Json(result);
        }

        /// <summary>
        /// Returns true only when the file's extension appears in a pattern of an installed image
        /// decoder. Each FilenameExtension value such as "*.JPG;*.JPEG" is split on ';' and
        /// compared with "*" plus the extension, ignoring case, so "photo.jpg" matches. A name with
        /// no extension returns false.
        /// </summary>
        private static bool IsImageFileName(string fileName)
        {
            var extension = System.IO.Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(extension))
                return false;
            var pattern = "*" + extension;
            return System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders()
                .SelectMany(c => (c.FilenameExtension ?? string.Empty).Split(';'))
                .Any(e => string.Equals(e.Trim(), pattern, StringComparison.OrdinalIgnoreCase));
        }
    }
}
