/*
 * Serves the residential-area carry-over screen. The view action fills a drop-down with the areas
 * assigned to the signed-in operator. CarrryDataMethod sends a carry-over request to
 * CommonBll.IBLLCarriedData and returns its success flag as JSON. GetCarryCount asks the same
 * business object for an area's room count. Both POST actions read the form keys "areacode" and
 * "carrydate".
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
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace LANRANIA.Controllers
{
    public class CarriedDataController : Controller
    {
         /// <summary>
         /// One static log4net logger shared by every request to this controller.
         /// </summary>
         private static readonly ILog _logger = LogManager.GetLogger(typeof(CarriedDataController));

        //
        // GET: /CarriedData/

        public ActionResult CarriedData_Views()
        {
            // The extra clause passed to the list helper limits areas to those in
            // POWER_AREA_ASSIGN for the operator id in Session["UserID"]. If the session holds no
            // UserID, ToString throws and the catch below handles it.
            try
            {
                 //   绑定小区信息
                ViewData["AREA_CODE"] = new SelectList(ActionCommon.ParamRelevanceCompanysDDList("ROOM_AREAS", "AREA_CODE", "AREA_NAME", " AND AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=" + Session["UserID"].ToString() + ")")
                   , "Value", "Text");
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Method name is {0}", "RoomBuildingsInfo"), ex);
                // Any failure while building the list sends the user to the ErrorPage action of
                // the Error controller instead of rendering the view.
                return RedirectToAction("ErrorPage", "Error");
            }

            return View();
        }

        /// <summary>
        /// 小区结转
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public String CarrryDataMethod(FormCollection collection)
        {
            Result result = new Result();
            // Flag starts false, so the caller sees failure unless the business call returns true.
            result.Flag = false;
            try
            {
                string AreaStr = string.Empty;
                string date = string.Empty;
                // Defaults of "0" for the room index and no-charge value are kept when those form
                // values are absent.
                string roomIndex = "0";
                string nochargevalue = "0";
                // GetValue returns null for a key that is not in the form, so a missing
                // "areacode", "carrydate" or "value" throws here and ends in the catch branch.
                if (collection.GetValue("areacode").AttemptedValue != null)
                {
                    AreaStr = collection.GetValue("areacode").AttemptedValue.ToString();
                }
                if (collection.GetValue("carrydate").AttemptedValue != null)
                {
                    date =(collection.GetValue("carrydate").AttemptedValue.ToString());
                }
                if (collection.GetValue("value").AttemptedValue != null)
                {
                    roomIndex = (collection.GetValue("value").AttemptedValue.ToString());
                }
                // This check tests GetValue itself, so a missing "nochargevalue" key leaves the
                // default "0" rather than throwing.
                if (collection.GetValue("nochargevalue") != null)
                {
                    nochargevalue = (collection.GetValue("nochargevalue").AttemptedValue.ToString());
                }

                // The business layer's boolean answer becomes the only value set on the Result.
                result.Flag = CommonBll.IBLLCarriedData.ByidCarriedData(roomIndex, date, AreaStr, nochargevalue);
                return JsonConvert.SerializeObject(result);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "CarrryDataMethod"), e);
                // On an exception a fixed empty-page JSON string is returned instead of a
                // serialized Result, so the client receives a different shape on failure.
                return "{totalProperty:0,root:[]}";
            }
        }
        public ActionResult GetCarryCount(FormCollection collection)
        {
            Result result = new Result();
            result.Flag= false;
            try
            {
                string roomCount="0";
                string AreaStr = string.Empty;
                string date = string.Empty;

             if (collection.GetValue("areacode").AttemptedValue != null)
                {
                    AreaStr = collection.GetValue("areacode").AttemptedValue.ToString();
                }
                if (collection.GetValue("carrydate").AttemptedValue != null)
                {
                    date = (collection.GetValue("carrydate").AttemptedValue.ToString());
                }
                // The count depends only on the area code. The returned string must hold an
                // integer, e.g. "25" gives {totalCount:25}; any other text makes int.Parse throw.
                roomCount = CommonBll.IBLLCarriedData.Get_roomCount(AreaStr);
              return  Json(new { totalCount = int.Parse(roomCount) });

            }
            catch(Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "CarrryDataMethod"), e);
                // On failure the client gets the Result with Flag false instead of a totalCount
                // field.
                return Json(result);
            }

        }


    }
}
