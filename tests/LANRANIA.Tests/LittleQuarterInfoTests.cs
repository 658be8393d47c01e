/*
 * Runs LittleQuarterInfoController against the test database as an administrator and asserts on
 * the JSON-like strings its actions return. Related companies and areas each go through save,
 * search, read, edit and delete. Area photos come from a cookie on the request, and a second
 * operator checks which areas each login sees.
 */
using System.Web;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class LittleQuarterInfoTests : TestBase
    {
        [Fact]
        public void RelatedCompaniesAreListedAddedReadEditedAndDeleted()
        {
            LittleQuarterInfoController c = Open(new LittleQuarterInfoController(), Admin());
            Assert.IsType<ViewResult>(c.ParamRelevanceCompanys());
            Ok(c.SaveParamRelevanceCompanys(Form("RECO_NAME", "宏达开发", "COTY_CODE", "", "RECO_PHONE", "1")));
            Ok(c.SaveParamRelevanceCompanys(Form("RECO_NAME", "安信监理", "COTY_CODE", "", "RECO_PHONE", "2")));
            // Only the second company's name holds the searched text, so the paged result has one
            // row, code 2.
            Assert.StartsWith("{totalProperty:1,root:[{\"RECO_CODE\":\"2\"", c.SeltParamRelevanceCompanys(Form("RECO_NAME", "监理", "indexPage", "1")));
            Assert.Contains("\"RECO_CODE\":\"2\"", c.SeltParamRelevanceCompanys(Form("RECO_NAME", "", "indexPage", "1")));
            Ok(c.EditParamRelevanceCompanys(Form("rowId", "1", "RECO_NAME", "宏达地产", "COTY_CODE", "", "RECO_PHONE", "9")));
            // The empty COTY_CODE sent on edit reads back as -1.
            Assert.Contains("\"RECO_NAME\":\"宏达地产\",\"COTY_CODE\":\"-1\"", c.ReadParamRelevanceCompanys(Form("rowId", "1")));
            Ok(c.DeltParamRelevanceCompanys(Form("rowsId", "2")));
            Assert.StartsWith("{totalProperty:1,", c.SeltParamRelevanceCompanys(Form("RECO_NAME", "", "indexPage", "1")));
        }

        [Fact]
        public void AreasAreAddedWithPhotosForTheirMakerThenReadEditedAndDeleted()
        {
            FakeSession admin = Admin();
            LittleQuarterInfoController c = Open(new LittleQuarterInfoController(), admin);
            ((FakeContext)c.HttpContext).FakeRequest.CookieValues.Add(new HttpCookie("imageNamexq5", HttpUtility.UrlEncodeUnicode("2照片.jpg") + "&1.jpg"));
            Ok(c.SaveRoomAreasInfo(Form("AREA_NAME", "花园小区", "AREA_ACREAGE", "1200.5", "COMP_CODE", "", "pageNumber", "5")));
            Ok(c.SaveRoomAreasInfo(Form("AREA_NAME", "阳光小区", "AREA_ACREAGE", "", "COMP_CODE", "", "pageNumber", "6")));
            Assert.StartsWith("{totalProperty:2,", c.SeltRoomAreasInfo(Form("AREA_NAME", "", "indexPage", "1")));
            Assert.Contains("\"AREA_NAME\":\"阳光小区\"", c.SeltRoomAreasInfo(Form("AREA_NAME", "阳光", "indexPage", "1")));
            // The stored acreage reads back with two decimals, so 1200.5 becomes 1200.50.
            Assert.Contains("\"AREA_ACREAGE\":\"1200.50\"", c.ReadRoomAreasInfo(Form("rowId", "1")));

            // The photo cookie was added only to c's request, so this edit runs without it, and
            // the photo list below shows that row 1 keeps its photos.
            LittleQuarterInfoController edit = Open(new LittleQuarterInfoController(), admin);
            Ok(edit.EditRoomAreasInfo(Form("rowId", "1", "AREA_NAME", "花园新村", "AREA_ACREAGE", "1300", "COMP_CODE", "", "pageNumber", "9")));
            Assert.Contains("\"AREA_NAME\":\"花园新村\"", edit.ReadRoomAreasInfo(Form("rowId", "1")));
            string photos = edit.SeltRoomAreasPhoto(Form("rowId", "1"));
            Assert.Contains("\"PHOTO_NAME\":\"2照片.jpg\"", photos);
            Assert.Contains("\"PHOTO_NAME\":\"1.jpg\"", photos);

            // rowsId takes a comma list; deleting the areas also empties row 1's photo list.
            Ok(edit.DeltRoomAreasInfo(Form("rowsId", "1,2")));
            Assert.Equal("{totalProperty:0,root:[]}", edit.SeltRoomAreasInfo(Form("AREA_NAME", "", "indexPage", "1")));
            Assert.Equal("{totalProperty:0,root:[]}", edit.SeltRoomAreasPhoto(Form("rowId", "1")));

            // an administrator of type 1 manages the area he adds, and the super administrator too, once each
            Ok(Open(new StaffManagementController(), admin).SaveOperatorIndo(Form("OPER_CODE", "op1", "OPER_NAME", "张三", "OPER_IS_USE", "1", "OPER_TYPE", "1", "powerAreaId", "", "powerRoleId", "1", "OPER_MARKET", "")));
            LittleQuarterInfoController op = Open(new LittleQuarterInfoController(), Admin("op1", "aaa111"));
            Ok(op.SaveRoomAreasInfo(Form("AREA_NAME", "新区", "pageNumber", "7")));
            // The new area gets code 3, after the deleted 1 and 2, and it is the only row this
            // operator sees.
            Assert.StartsWith("{totalProperty:1,root:[{\"AREA_CODE\":\"3\",\"AREA_NAME\":\"新区\"", op.SeltRoomAreasInfo(Form("AREA_NAME", "", "indexPage", "1")));
            Assert.StartsWith("{totalProperty:1,", edit.SeltRoomAreasInfo(Form("AREA_NAME", "", "indexPage", "1")));
        }
    }
}
