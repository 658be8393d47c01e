/*
 * Exercises the building-management controller against the test database: buildings and their
 * pictures, units, rooms, the area tree and quick building. Each test opens controllers on an
 * administrator session and drives them with forms. It then reads the results back through the
 * same controller's listing, reading and tree actions, so each check depends on the writes before
 * it. Row codes are taken as 1, 2, … in insert order, which is how later forms name rows made
 * earlier in the same test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class BuildingManageTests : TestBase
    {
        /// <summary>
        /// Reaches the fake request behind a controller so a test can add uploaded files and
        /// cookies before calling an action; it casts, so it only works on controllers whose
        /// HttpContext is a FakeContext.
        /// </summary>
        private static FakeRequest Request(Controller c)
        {
            return ((FakeContext)c.HttpContext).FakeRequest;
        }

        [Fact]
        public void PicturesUploadedBeforeASaveAreKeptWithTheBuilding()
        {
            FakeSession admin = AdminWithArea();
            BuildingManageController upload = Open(new BuildingManageController(), admin, "?imageType", "building3");
            Request(upload).FileValues.Items.Add(new FakeFile { Name = "楼.gif", Bytes = new byte[] { 71, 73, 70 } });
            Request(upload).FileValues.Items.Add(new FakeFile { Name = "门.gif", Bytes = new byte[] { 71, 73, 70 } });
            upload.ImageUploadSave();
            // The second upload keeps one file renamed to a text name, which is refused with an
            // error message that begins with a space; the refused name must not join the two
            // already stored, as the count of 2 below shows.
            Request(upload).FileValues.Items.RemoveAt(1);
            Request(upload).FileValues.Items[0].Name = "notes.txt";
            Assert.Equal(" 上传图片保存失败，请重新选择！", Data<Result>(upload.ImageUploadSave()).ErrorMsg);
            // This response cookie carries the stored picture names; handing it to the save below,
            // whose pageNumber 3 matches the 3 in building3, is how this test attaches the
            // pictures to the new building.
            HttpCookie cookie = ((FakeContext)upload.HttpContext).FakeResponse.Cookies["imageNamebuilding3"];

            BuildingManageController c = Open(new BuildingManageController(), admin);
            Request(c).CookieValues.Add(cookie);
            Ok(c.saveRoomBuildingsInfo(Form("AREA_CODE", "1", "BUIL_NAME", "1栋", "BUTY_CODE", "", "STTY_CODE", "", "pageNumber", "3")));
            // The URL-encoded value holds the names joined by '&', later upload first; they are
            // matched by ending only, so any prefix given to a stored name doesn't matter.
            string[] names = HttpUtility.UrlDecode(cookie.Value).Split('&');
            Assert.Equal(2, names.Length);
            Assert.EndsWith("门.gif", names[0]);
            Assert.EndsWith("楼.gif", names[1]);
            foreach (string name in names)
            {
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Content/Images/Building", name)));
                Assert.Contains("\"PHOTO_NAME\":\"" + name + "\"", c.SeltRoomBuildingsPhoto(Form("rowId", "1")));
            }
        }

        [Fact]
        public void BuildingsAreListedByAreaAddedReadEditedAndDeleted()
        {
            FakeSession admin = AdminWithArea();
            BuildingManageController c = Open(new BuildingManageController(), admin);
            Ok(c.saveRoomBuildingsInfo(Form("AREA_CODE", "1", "BUIL_NAME", "1栋", "BUTY_CODE", "", "STTY_CODE", "", "pageNumber", "1")));
            Ok(c.saveRoomBuildingsInfo(Form("AREA_CODE", "1", "BUIL_NAME", "2栋", "BUTY_CODE", "", "STTY_CODE", "", "pageNumber", "2")));
            // With an empty AREA_CODE the total is still 2, but page 2 lies past both rows and so
            // has an empty root.
            Assert.StartsWith("{totalProperty:2,", c.SeltRoomBuildingsInfo(Form("AREA_CODE", "1", "indexPage", "1")));
            Assert.Equal("{totalProperty:2,root:[]}", c.SeltRoomBuildingsInfo(Form("AREA_CODE", "", "indexPage", "2")));
            Ok(c.EditRoomBuildingsInfo(Form("rowId", "1", "AREA_CODE", "1", "BUIL_NAME", "一栋", "BUTY_CODE", "", "STTY_CODE", "", "pageNumber", "1")));
            Assert.Contains("\"BUIL_NAME\":\"一栋\"", c.ReadRoomBuildingsInfo(Form("rowId", "1")));
            Ok(c.DeltBuildManageInfo(Form("rowsId", "2")));

            DbHelper.Execute("INSERT INTO CHARGE_TYPE (AREA_CODE, CHTY_NAME) VALUES (1, '住宅')");
            List<SelectList> drops = Data<List<SelectList>>(c.GetDropBuildingsCode(Form("areaCode", "1")));
            // The first list opens with a placeholder item, blanked here by Replace, followed by
            // the one remaining building under its edited name, since building 2 was deleted
            // above.
            Assert.Equal(new[] { "", "一栋" }, drops[0].Select(i => i.Text.Replace("==请选择类别==", "")));
            Assert.Equal("住宅", drops[1].Last().Text);
        }

        [Fact]
        public void UnitsAreAddedRenamedListedAndDeleted()
        {
            FakeSession admin = AdminWithArea();
            BuildingManageController c = Open(new BuildingManageController(), admin);
            Ok(c.saveRoomBuildingsInfo(Form("AREA_CODE", "1", "BUIL_NAME", "1栋", "pageNumber", "1")));
            Ok(c.SaveRoomUnitsInfo(Form("builCode", "1", "unitName", "1单元")));
            Ok(c.SaveRoomUnitsInfo(Form("builCode", "1", "unitName", "2单元")));
            Ok(c.EditRoomUnitsInfo(Form("unitCode", "2", "unitName", "二单元", "builCode", "1")));
            Ok(c.DataUnitsInfoDelt(Form("delId", "1")));
            // The listing is compared whole, so its field order and the codes written as strings
            // are part of what is checked.
            Assert.Equal("{totalProperty:1,root:[{\"UNIT_CODE\":\"2\",\"BUIL_CODE\":\"1\",\"UNIT_NAME\":\"二单元\"}]}", c.SeltRoomUnitsInfo(Form("buildCode", "1")));
        }

        [Fact]
        public void RoomsAreFoundThroughTheTreeAddedReadEditedAndDeleted()
        {
            FakeSession admin = AdminWithArea();
            BuildingManageController c = Open(new BuildingManageController(), admin);
            Ok(c.saveRoomBuildingsInfo(Form("AREA_CODE", "1", "BUIL_NAME", "1栋", "pageNumber", "1")));
            Ok(c.SaveRoomUnitsInfo(Form("builCode", "1", "unitName", "1单元")));
            // The tree is walked one level per call: ROOT gives areas, an AREAS node its
            // buildings, a BUILDINGS node its units and a UNITS node its rooms.
            Assert.Contains("\"NODE_TEXT\":\"花园小区\",\"NODE_TYPE\":\"AREAS\"", c.RoomsInfoViewTree(Form("nodeId", "", "nodeType", "ROOT")));
            Assert.Contains("\"NODE_TEXT\":\"1栋\",\"NODE_TYPE\":\"BUILDINGS\"", c.RoomsInfoViewTree(Form("nodeId", "1", "nodeType", "AREAS")));
            Assert.Contains("\"NODE_TEXT\":\"1单元\",\"NODE_TYPE\":\"UNITS\"", c.RoomsInfoViewTree(Form("nodeId", "1", "nodeType", "BUILDINGS")));

            ViewResult form = (ViewResult)Open(new BuildingManageController(), admin, "?userType", "add", "?nodeType", "UNITS", "?nodeId", "1").RoomsInfoForm();
            Assert.Equal("1栋", form.ViewData["BUIL_NAME"]);
            // The cookie name ends in room4 to match pageNumber 4 on the next save, so room 101
            // gets the picture and room 102, saved with pageNumber 5, gets none.
            Request(c).CookieValues.Add(new HttpCookie("imageNameroom4", "r.png"));
            Ok(c.saveRoomsInfo(Form("UNIT_CODE", "1", "ROOM_NAME", "101", "ROOM_BUILD_ACREAGE", "88.5", "ROTY_CODE", "", "pageNumber", "4")));
            Ok(c.saveRoomsInfo(Form("UNIT_CODE", "1", "ROOM_NAME", "102", "ROOM_BUILD_ACREAGE", "", "ROTY_CODE", "", "pageNumber", "5")));
            Assert.Contains("\"NODE_TEXT\":\"102\",\"NODE_TYPE\":\"ROOMS\"", c.RoomsInfoViewTree(Form("nodeId", "1", "nodeType", "UNITS")));
            Assert.Equal("花园小区", ((ViewResult)Open(new BuildingManageController(), admin, "?rowId", "2").RoomsInfoForm()).ViewData["AREA_NAME"]);

            // ROOM_NAME 01 occurs inside 101 but not inside 102, so only room 1 matches.
            Assert.StartsWith("{totalProperty:1,root:[{\"ROOM_CODE\":\"1\"", c.SeltRoomsInfo(Form("AREA_CODE", "1", "BUIL_CODE", "", "UNIT_CODE", "1", "ROOM_NAME", "01", "ROTY_CODE", "", "indexPage", "1")));
            Assert.Contains("\"PHOTO_NAME\":\"r.png\"", c.SeltRoomsPhoto(Form("rowId", "1")));
            Ok(c.EditRoomsInfo(Form("rowId", "1", "UNIT_CODE", "1", "ROOM_NAME", "101", "ROOM_BUILD_ACREAGE", "90", "ROTY_CODE", "", "pageNumber", "9")));
            Assert.Contains("\"ROOM_BUILD_ACREAGE\":\"90.00\"", c.ReadRoomsInfo(Form("rowId", "1")));
            Ok(c.DeltRoomsInfo(Form("rowsId", "2")));
            Assert.StartsWith("{totalProperty:1,", c.SeltRoomsInfo(Form("ROOM_NAME", "", "indexPage", "1")));
            Assert.Equal("1单元", Data<SelectList>(c.GetDropUnitInfo(Form("buildCode", "1"))).Last().Text);
        }

        [Fact]
        public void QuickBuildMakesUnitsAndRoomsThatFindRoomsCodeThenReportsTaken()
        {
            BuildingManageController c = Open(new BuildingManageController(), AdminWithArea());
            FormCollection find = Form("roomAreas", "1", "roomBuildings", "5栋", "roomUnits", "1单元,2单元", "rooms", "101,201,301");
            Assert.Equal("{totalProperty:0,root:[]}", c.FindRoomsCode(find));
            // Building 2 units of 2 floors with one room per floor gives 4 rooms, named 101 and
            // 201 in each unit, so 4 of the 6 names asked for are taken and no 301 exists.
            Ok(c.RoomSpeedBuildMake(Form("roomArea", "{\"AREA_CODE\":1,\"BUIL_NAME\":\"5栋\"}", "roomCount", "{\"UNIT_COUNT\":2,\"FLOOR_COUNT\":2}",
                "roomContent", "[{\"ROOM_NO\":1,\"ROOM_BUILD_ACREAGE\":80}]")));
            string taken = c.FindRoomsCode(find);
            Assert.StartsWith("{totalProperty:4,", taken);
            Assert.Contains("\"UNIT_NAME\":\"2单元\",\"ROOM_NAME\":\"201\"", taken);
            Assert.DoesNotContain("301", taken);
        }
    }
}
