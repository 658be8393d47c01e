/*
 * Serves the property-company page and its two JSON save actions. The page action queries company
 * data through the community business layer and puts the resulting table in ViewData for the view.
 * The add and edit actions build a company object from posted form fields by reflection and pass
 * it to that layer. Any failure is logged with the method name; the page then redirects to an
 * error page, and the posts return a Result with Flag false and a message.
 */
using System.Web;
using System.Web.Mvc;
using LANRANIA.App_Code;
using log4net;
using System.Reflection;
using System;
using System.Data;

namespace LANRANIA.Controllers
{
    public class CommunityInfoController : Controller
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CommunityInfoController));

        #region 代表物业公司
        /// <summary>
        /// 代表物业公司初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult PropertyCompanies()
        {
            try
            {
                BDU.CommunityInfo.BDU_ROOM_COMPANYS bduRoomCompanys = new BDU.CommunityInfo.BDU_ROOM_COMPANYS();
                // The query object carries only COMP_CODE = 1, and its other properties keep their
                // defaults; it is the only input SeltCommunityInfo receives.
                bduRoomCompanys.COMP_CODE = 1;
                DataTable dt = Bll.CommonBll.ICommunityInfo.SeltCommunityInfo<BDU.CommunityInfo.BDU_ROOM_COMPANYS>(bduRoomCompanys);

                // When no row matches, one row with an empty string in every column is appended,
                // so the view always has a row to read. For example, a five-column table gets one
                // row of five empty strings.
                if (dt.Rows.Count == 0)
                {
                    DataRow dr = dt.NewRow();

                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        dr[i] = "";
                    }

                    dt.Rows.Add(dr);
                }

               ViewData["roomCompanysData"] = dt;

            }

            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "PropertyCompanies"), e);
                return RedirectToAction("ErrorPage", "Error");
            }
            return View();
        }

        /// <summary>
        /// 保存物业公司信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult SavePropertyCompanies(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                BDU.CommunityInfo.BDU_ROOM_COMPANYS bduRoomCompanys = new BDU.CommunityInfo.BDU_ROOM_COMPANYS();
                // The post is bound by reflection. Each public property looks up a form key equal
                // to its name upper-cased. When the key is present, the value is URL-decoded,
                // converted by ChangeType to the property's type and assigned; when it is absent,
                // the property keeps its default.
                PropertyInfo[] arrayPro = bduRoomCompanys.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduRoomCompanys, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                result = Bll.CommonBll.ICommunityInfo.AddCommunityInfo<BDU.CommunityInfo.BDU_ROOM_COMPANYS>(bduRoomCompanys);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "SavePropertyCompanies"), e);
                result.Flag = false;
                result.ErrorMsg = " 物业公司信息的新增保存失败，请重新填写！";
            }

            return Json(result);
        }

        /// <summary>
        /// 修改物业公司信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute(HttpVerbs.Post)]
        public ActionResult EditPropertyCompanies(FormCollection collection)
        {
            Common.Result result = new Common.Result();

            try
            {
                BDU.CommunityInfo.BDU_ROOM_COMPANYS bduRoomCompanys = new BDU.CommunityInfo.BDU_ROOM_COMPANYS();
                // COMP_CODE is preset to 1 before binding, so it stays 1 unless the form posts a
                // COMP_CODE key. In that case the loop below overwrites it; for example,
                // COMP_CODE=3 in the post ends as 3.
                bduRoomCompanys.COMP_CODE = 1;
                PropertyInfo[] arrayPro = bduRoomCompanys.GetType().GetProperties();
                foreach (PropertyInfo property in arrayPro)
                {
                    if (collection.GetValue(property.Name.ToUpper()) != null)
                    {
                        property.SetValue(bduRoomCompanys, App_Code.ActionCommon.ChangeType(HttpUtility.UrlDecode(collection.GetValue(property.Name.ToUpper()).AttemptedValue.ToString()), property.PropertyType), null);
                    }
                }

                result = Bll.CommonBll.ICommunityInfo.EditCommunityInfo<BDU.CommunityInfo.BDU_ROOM_COMPANYS>(bduRoomCompanys);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Method name is {0}", "EditPropertyCompanies"), e);
                result.Flag = false;
                result.ErrorMsg = " 物业公司信息的修改保存失败，请重新填写！";
            }

            return Json(result);
        }
        #endregion

    }
}
