/*
 * Covers charge types: grouping an area's items with one price each, assigning a type to rooms,
 * units or buildings, and the per-room accounts that follow, with deposits and refunds.
 * AdminWithType builds the shared setup through the controllers. Each test then relies on the
 * codes that setup gives: type 1, items 1 and 2, prices 1 and 2, and rooms 1 to 4.
 */
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class ChargeForTypeTests : TestBase
    {
        /// <summary>
        /// Rooms 1-4 with items 1 (物业费, price 1) and 2 (水费, price 2) in charge type 1, made through the controllers.
        /// </summary>
        private FakeSession AdminWithType()
        {
            FakeSession admin = AdminWithRooms();
            ChargeForManageController items = Open(new ChargeForManageController(), admin);
            foreach (string name in new[] { "物业费", "水费" })
            {
                Ok(items.ChargeItemInfoSave(Form("AREA_CODE", "1", "CHIT_NAME", name, "CHIT_TYPE", "0")));
                // hidchitCode is 0 here; the item a price belongs to is the CHIT_CODE inside the
                // JSON, 1 for the first name and 2 for the second.
                Ok(items.SaveItemPricesInfo(Form("hidchitCode", "0", "stepPrices", "{\"CHIT_CODE\":" + (name == "水费" ? 2 : 1) + ",\"CHPR_NAME\":\"" + name + "价\",\"CHPR_TYPE\":0,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":1.5}")));
            }
            ChargeForTypeController c = Open(new ChargeForTypeController(), admin);
            Ok(c.SaveChargeTypeInfo(Form("CHTY_NAME", "住宅", "AREA_CODE", "1")));
            // The two arrays pair up by position, item 1 with price 1 and item 2 with price 2.
            Ok(c.ChargeTypeInfoSave(Form("chtyCode", "1", "chitCodeArray", "1,2", "chprCodeArray", "1,2")));
            return admin;
        }

        [Fact]
        public void TypesAreAddedRenamedDeletedAndGetItemsWithPrices()
        {
            FakeSession admin = AdminWithType();
            ChargeForTypeController c = Open(new ChargeForTypeController(), admin);
            Ok(c.SaveChargeTypeInfo(Form("CHTY_NAME", "商铺", "AREA_CODE", "1")));
            Ok(c.EditChargeTypeInfo(Form("CHTY_CODE", "2", "CHTY_NAME", "商业", "AREA_CODE", "1")));
            string tree = c.ChargeTypeInfoViewTree(Form());
            Assert.Contains("\"NODE_TEXT\":\"花园小区\",\"NODE_TYPE\":\"1\"", tree);
            // With no form values the tree holds the area as NODE_TYPE 1 and each type as
            // NODE_TYPE 2.
            Assert.Contains("\"NODE_ID\":\"2\",\"NODE_TEXT\":\"商业\",\"NODE_TYPE\":\"2\"", tree);

            // Lists the area's items not yet in the type: both before the save below, and only
            // item 1 after it.
            Assert.Contains("\"CHIT_NAME\":\"水费\"", c.SeltChargeItemInfo(Form("areaCode", "1", "chtyCode", "2")));
            Assert.Contains("\"CHPR_NAME\":\"水费价\"", c.SeltChargePriceInfo(Form("itemCode", "2")));
            Ok(c.ChargeTypeInfoSave(Form("chtyCode", "2", "chitCodeArray", "2", "chprCodeArray", "2")));
            Assert.Equal("{totalProperty:1,root:[{\"CHIT_CODE\":\"1\",\"CHIT_NAME\":\"物业费\",\"CHIT_TYPE\":\"0\"}]}", c.SeltChargeItemInfo(Form("areaCode", "1", "chtyCode", "2")));
            // After this, the listing of type 2 shows item 2 with price code 1.
            Ok(c.SaveChargeTypeDetailInfo(Form("CHTY_CODE", "2", "CHIT_CODE", "2", "CHPR_CODE", "1")));
            Assert.Contains("\"CHIT_CODE\":\"2\",\"CHIT_NAME\":\"水费\",\"CHPR_CODE\":\"1\"", c.SeltChargeTypeInfo(Form("chtyCode", "2")));
            Ok(c.DelChargeItemInfo(Form("CHTY_CODE", "1", "CHIT_CODE", "2")));
            Assert.StartsWith("{totalProperty:1,", c.SeltChargeTypeInfo(Form("chtyCode", "1")));
            Ok(c.DelChargeTypeInfo(Form("CHTY_CODE", "2")));
            Assert.DoesNotContain("商业", c.ChargeTypeInfoViewTree(Form()));
        }

        [Fact]
        public void TypesAreAssignedToARoomAUnitOrABuilding()
        {
            FakeSession admin = AdminWithType();
            ChargeForTypeController c = Open(new ChargeForTypeController(), admin);
            Assert.Contains("\"CHTY_NAME\":\"住宅\"", c.SeltAreaChargeType(Form("areaCode", "1")));
            BuildingManageController rooms = Open(new BuildingManageController(), admin);
            // roomCodeArray holds a room code for ROOMS and, going by the counts below, a unit or
            // building code for UNITS and BUILDINGS; unit 1 and building 1 each reach all 4 rooms.
            Ok(c.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "ROOMS")));
            Assert.StartsWith("{totalProperty:1,", rooms.SeltRoomsInfo(Form("CHTY_CODE", "1", "indexPage", "1")));
            Ok(c.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "UNITS")));
            Assert.StartsWith("{totalProperty:4,", rooms.SeltRoomsInfo(Form("CHTY_CODE", "1", "indexPage", "1")));
            // Every room is reset to CHTY_CODE 0, so the building assignment has to reach all 4
            // rooms on its own.
            DbHelper.Execute("UPDATE ROOMS SET CHTY_CODE=0");
            Ok(c.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "BUILDINGS")));
            Assert.StartsWith("{totalProperty:4,", rooms.SeltRoomsInfo(Form("CHTY_CODE", "1", "indexPage", "1")));
        }

        [Fact]
        public void RoomAccountsAreOpenedClosedAndClosingMovesTheBalanceToTheBasicAccount()
        {
            FakeSession admin = AdminWithType();
            ChargeForTypeController c = Open(new ChargeForTypeController(), admin);
            Ok(c.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "ROOMS")));
            // Assigning the type opens only the basic account, code 1 with CHIT_CODE 0, at a zero
            // balance; the 2 item accounts stay unopened until ChargeAccountsAdd opens codes 2 and
            // 3.
            Assert.Equal("{totalProperty:1,root:[{\"ACCO_CODE\":\"1\",\"ROOM_CODE\":\"1\",\"CHIT_CODE\":\"0\",\"CHIT_NAME\":\"基本账户\",\"ACCO_TYPE\":\"0\",\"ACCO_BALANCE\":\"0.000\",\"ACCO_STAU\":\"1\"}]}",
                c.SeltYetChargeAccounts(Form("roomId", "1")));
            Assert.StartsWith("{totalProperty:2,", c.SeltNoChargeAccounts(Form("roomId", "1")));
            Ok(c.ChargeAccountsAdd(Form("accoCode", "2,3")));
            Assert.StartsWith("{totalProperty:3,", c.SeltYetChargeAccounts(Form("roomId", "1")));

            // accoCodeAndDeposit holds account,amount pairs, each ended by a semicolon; this puts
            // 50 into account 2.
            Ok(c.SaveChargeAccountsPrestore(Form("accountSerialNumber", "150120261214", "accoCodeAndDeposit", "2,50;", "accoCodeAndBalance", "")));
            // The basic account can't be closed; closing account 2 instead moves its 50 to the
            // basic account, leaving 50.000 there and 0.000 on the closed one.
            Assert.False(Data<Result>(c.ChargeAccountClosing(Form("accoCode", "1", "roomCode", "1"))).Flag);
            Ok(c.ChargeAccountClosing(Form("accoCode", "2", "roomCode", "1")));
            string open = c.SeltYetChargeAccounts(Form("roomId", "1"));
            Assert.Contains("\"ACCO_CODE\":\"1\",\"ROOM_CODE\":\"1\",\"CHIT_CODE\":\"0\",\"CHIT_NAME\":\"基本账户\",\"ACCO_TYPE\":\"0\",\"ACCO_BALANCE\":\"50.000\"", open);
            Assert.DoesNotContain("\"ACCO_CODE\":\"2\"", open);
            Assert.Contains("\"ACCO_BALANCE\":\"0.000\"", c.SeltNoChargeAccounts(Form("roomId", "1")));

            // Reopening 2 and then closing 2 and 3 leaves only the basic account open; opening by
            // room list then gives room 1 its 3 accounts again and room 2 just one.
            Ok(c.ChargeAccountInfoOpen(Form("accountOpenCode", "2")));
            Ok(c.ChargeAccountInfoClose(Form("accountCloseCode", "2,3", "roomCode", "1")));
            Assert.StartsWith("{totalProperty:1,", c.SeltYetChargeAccounts(Form("roomId", "1")));
            Ok(c.ChargeAccountInfoListOpen(Form("roomCodeInfo", "1,2")));
            Assert.StartsWith("{totalProperty:3,", c.SeltYetChargeAccounts(Form("roomId", "1")));
            Assert.StartsWith("{totalProperty:1,", c.SeltYetChargeAccounts(Form("roomId", "2")));
        }

        [Fact]
        public void PrestoreDepositsAndRefundsShowInBalancesAndTheDetailHistory()
        {
            FakeSession admin = AdminWithType();
            ChargeForTypeController c = Open(new ChargeForTypeController(), admin);
            Ok(c.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "ROOMS")));
            Ok(c.ChargeAccountsAdd(Form("accoCode", "2,3")));
            // The serial from the prestore form starts 1501 when opened with userType add and 1601
            // otherwise; the deposit and the refund each use their own.
            string serial = (string)((ViewResult)Open(new ChargeForTypeController(), admin, "?userType", "add").ChargeAccountsPrestore()).ViewData["SERIALNUMBER"];
            Assert.StartsWith("1501", serial);
            Ok(c.SaveChargeAccountsPrestore(Form("accountSerialNumber", serial, "accoCodeAndDeposit", "1,100;2,20.5;", "accoCodeAndBalance", "1,100;2,20.5;")));
            string back = (string)((ViewResult)Open(new ChargeForTypeController(), admin).ChargeAccountsPrestore()).ViewData["SERIALNUMBER"];
            Assert.StartsWith("1601", back);
            // Account 2 holds 20.5, so a refund of 30 is refused with an error message.
            Assert.Equal("退费金额超过账户余额！", Data<Result>(c.BackChargeAccountsPrestore(Form("accountSerialNumber", back, "accoCodeAndDeposit", "2,30;", "accoCodeAndBalance", ""))).ErrorMsg);
            // Refunding 40 from account 1's 100 leaves 60, which is also the pair sent in
            // accoCodeAndBalance.
            Ok(c.BackChargeAccountsPrestore(Form("accountSerialNumber", back, "accoCodeAndDeposit", "1,40;", "accoCodeAndBalance", "1,60;")));

            string accounts = c.SeltExcessChargeAccounts(Form("roomCode", "1"));
            Assert.Contains("\"ACCO_CODE\":\"1\",\"ROOM_CODE\":\"1\",\"CHIT_CODE\":\"0\",\"CHIT_NAME\":\"基本账户\",\"ACCO_TYPE\":\"0\",\"ACCO_BALANCE\":\"60.000\"", accounts);
            Assert.Contains("\"ACCO_BALANCE\":\"20.500\"", accounts);
            // Room 1's history has 3 rows: two deposits and the refund. Filtered by the refund
            // serial, only the refund remains, as ACUD_TYPE 4 with an amount of 40 and a balance
            // of 60.
            Assert.StartsWith("{totalProperty:3,", c.SeltAccountsDetailInfo(Form("ROOM_CODE", "1", "indexPage", "1")));
            string refund = c.SeltAccountsDetailInfo(Form("CHIN_SEIRAL", back, "indexPage", "1"));
            Assert.StartsWith("{totalProperty:1,", refund);
            Assert.Contains("\"ACUD_TYPE\":\"4\",\"ACUD_MONEY\":\"40.000\",\"ACUD_BALANCE\":\"60.000\"", refund);
        }
    }
}
