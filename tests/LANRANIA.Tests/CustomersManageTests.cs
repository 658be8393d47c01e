/*
 * Covers owners through the customer-management controller: person and company owners, their
 * dropdowns, and owner-to-room joins made one at a time, for a list of rooms or for a tree node.
 * The tests share rooms 1 to 4 and rely on owner and join codes following insert order.
 */
using System.Linq;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class CustomersManageTests : TestBase
    {
        [Fact]
        public void TitleAndEmploymentDropdownsReadTheirOwnTables()
        {
            // Both types are inserted straight into their tables so each dropdown's last item is
            // known.
            DbHelper.Execute("INSERT INTO PARAM_TITLE_TYPE (TITY_NAME) VALUES ('工程师'); INSERT INTO PARAM_EMPLOYMENT_TYPE (EMTY_NAME) VALUES ('教师')");
            ViewResult form = (ViewResult)Open(new CustomersManageController(), Admin()).OwnerInfoForm();
            Assert.Equal("工程师", ((SelectList)form.ViewData["PEOPLE_TITY_CODE"]).Last().Text);
            Assert.Equal("教师", ((SelectList)form.ViewData["PEOPLE_EMTY_CODE"]).Last().Text);
        }

        [Fact]
        public void PersonAndCompanyOwnersAreAddedListedReadEditedAndDeleted()
        {
            FakeSession admin = AdminWithRooms();
            CustomersManageController c = Open(new CustomersManageController(), admin);
            // Person forms use keys prefixed OWNERS_ and PEOPLE_, company forms plain OWNE_ keys
            // with COMPANY_ extras; saving the person with roomCode 1 joins it to room 1, as the
            // flag below shows.
            Ok(c.SaveOwnerInfoForm(Form("roomCode", "1", "OWNERS_OWNE_NAME", "张三", "OWNERS_OWNE_TYPE", "1", "OWNERS_OWNE_STATUS", "1", "PEOPLE_OWPE_SEX", "1", "PEOPLE_TITY_CODE", "")));
            Ok(c.SaveCompanyInfoForm(Form("roomCode", "", "OWNE_NAME", "宏达公司", "OWNE_TYPE", "2", "OWNE_STATUS", "1", "COMPANY_OWCO_LINKMAN", "李四")));
            Assert.StartsWith("{totalProperty:2,", c.GetOwnersInfo(Form("OWNE_NAME", "", "indexPage", "1")));
            // OWPE_SEX is a person field, so filtering on it leaves only owner 1.
            Assert.StartsWith("{totalProperty:1,root:[{\"OWNE_CODE\":\"1\"", c.GetOwnersInfo(Form("OWNE_NAME", "", "OWPE_SEX", "1", "indexPage", "1")));
            Assert.Equal("roomJoinFlag:1", c.OwnerJoinPresent(Form("ROOM_CODE", "1")));

            Ok(c.EditOwnerInfoForm(Form("OWNERS_OWNE_CODE", "1", "OWNERS_OWNE_NAME", "张三丰", "OWNERS_OWNE_TYPE", "1", "PEOPLE_OWPE_SEX", "2", "PEOPLE_TITY_CODE", "")));
            // owneType picks the person (1) or company (2) details to read.
            Assert.Contains("\"OWNE_NAME\":\"张三丰\"", c.ReadOwnerInfo(Form("owneCode", "1", "owneType", "1")));
            Assert.Contains("\"OWPE_SEX\":\"2\"", c.ReadOwnerInfo(Form("owneCode", "1", "owneType", "1")));
            Ok(c.EditCompanyInfoForm(Form("OWNE_CODE", "2", "OWNE_NAME", "宏达集团", "OWNE_TYPE", "2", "COMPANY_OWCO_LINKMAN", "王五")));
            Assert.Contains("\"OWCO_LINKMAN\":\"王五\"", c.ReadOwnerInfo(Form("owneCode", "2", "owneType", "2")));

            Ok(c.RowOwnersInfoDelt(Form("owneCode", "1")));
            // Deleting the person also removes its join, so room 1 reports no owner.
            Assert.Equal("roomJoinFlag:0", c.OwnerJoinPresent(Form("ROOM_CODE", "1")));
            Assert.StartsWith("{totalProperty:1,", c.GetOwnersInfo(Form("OWNE_NAME", "", "indexPage", "1")));
        }

        [Fact]
        public void OwnersJoinRoomsOneByOneManyAtOnceAndByTreeNodeThenMoveOut()
        {
            FakeSession admin = AdminWithRooms();
            CustomersManageController c = Open(new CustomersManageController(), admin);
            Ok(c.SaveCompanyInfoForm(Form("roomCode", "", "OWNE_NAME", "宏达公司", "OWNE_TYPE", "2")));
            Ok(c.SaveCompanyInfoForm(Form("roomCode", "", "OWNE_NAME", "安信公司", "OWNE_TYPE", "2")));
            Assert.Equal("roomJoinFlag:0", c.OwnerJoinPresent(Form("ROOM_CODE", "1")));
            // OWJO_CODE 0 saves a new join, which gets code 1.
            Ok(c.SaveOwnerJoinInfo(Form("OWJO_CODE", "0", "OWNE_CODE", "1", "ROOM_CODE", "1", "OWJO_ROOM_IFNOT", "1", "OWJO_TIME", "2026-12-01")));
            Assert.Equal("roomJoinFlag:1", c.OwnerJoinPresent(Form("ROOM_CODE", "1")));
            Ok(c.SaveOwnerJoinInfoSpeed(Form("roomCode", "2,3", "owneCode", "1")));
            // The value reads as owner, node type, node code: owner 2 joins every room of unit 1,
            // which makes 4 joins.
            Ok(c.SaveOwnerJoinInfoTreeSpeed(Form("roomCodeArray", "2,UNITS,1")));
            // That gives 7 joins in all: 1 single, 2 from the room list and 4 from the tree node.
            // The name filter matches the 4 belonging to owner 2.
            Assert.StartsWith("{totalProperty:7,", c.SeltOwnerJoinInfo(Form("OWNE_NAME", "", "indexPage", "1")));
            Assert.StartsWith("{totalProperty:4,", c.SeltOwnerJoinInfo(Form("OWNE_NAME", "安信", "indexPage", "1")));

            Assert.Contains("\"OWJO_TIME\":\"2026-12-01\"", c.ReadOwnerJoinInfo(Form("OWJO_CODE", "1")));
            Ok(c.EditOwnerJoinInfo(Form("OWJO_CODE", "1", "OWNE_CODE", "1", "ROOM_CODE", "1", "OWJO_ROOM_IFNOT", "0", "OWJO_TIME", "2026-12-02")));
            Assert.Contains("\"OWJO_ROOM_IFNOT\":\"0\",\"OWJO_TIME\":\"2026-12-02\"", c.ReadOwnerJoinInfo(Form("OWJO_CODE", "1")));
            Ok(c.OwnerJoinInfoDelt(Form("OWJO_CODE", "1", "OWNE_CODE", "1")));
            // After join 1 is deleted, 6 remain, all counted by the OWJO_IFNOT 1 filter.
            Assert.StartsWith("{totalProperty:6,", c.SeltOwnerJoinInfo(Form("OWJO_IFNOT", "1", "indexPage", "1")));
        }
    }
}
