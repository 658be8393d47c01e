/*
 * Checks the monthly carry that turns an area's rooms and prices into CHARGE_FEE rows, both
 * through the controller one room per call and through the business class directly. Fees renders
 * that table in a fixed order so a whole result can be compared as one string.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Bll.CarriedData;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class CarriedDataTests : TestBase
    {
        private static string Fees()
        {
            // Columns are joined by commas and rows by semicolons; with no rows the result is an
            // empty string.
            return string.Join(";", DbHelper.Query("SELECT ROOM_CODE, CHIT_CODE, MEDO_ID, CHFE_NUM, CHFE_TOTAL FROM CHARGE_FEE ORDER BY ROOM_CODE, CHIT_CODE")
                .Rows.Cast<System.Data.DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        [Fact]
        public void AnAreaIsCarriedRoomByRoomWithAreaAndMeterFeesAndCarryingAgainBillsOnce()
        {
            CarriedDataController c = Open(new CarriedDataController(), AdminWithFees());
            Assert.IsType<ViewResult>(c.CarriedData_Views());
            Assert.Equal("{\"totalCount\":4}", Newtonsoft.Json.JsonConvert.SerializeObject(Data<object>(c.GetCarryCount(Form("areacode", "1", "carrydate", "2026-11")))));
            // value picks one of the 4 counted rooms per call, from 0 to 3.
            for (int i = 0; i < 4; i++)
                Assert.Equal("{\"Flag\":true,\"ErrorMsg\":null}", c.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", i.ToString())));
            // Area fees come to 1.5 a unit, 80 × 1.5 = 120 and 100 × 1.5 = 150, with MEDO_ID 0;
            // room 1 also gets a meter fee, 15 × 3 = 45, with MEDO_ID 1.
            string expected = "1,1,0,80.00,120.000;1,2,1,15.00,45.000;2,1,0,100.00,150.000;3,1,0,80.00,120.000;4,1,0,100.00,150.000";
            Assert.Equal(expected, Fees());
            // Carrying room 0 again for the same month must leave the table unchanged.
            c.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", "0"));
            Assert.Equal(expected, Fees());
        }

        [Fact]
        public void ZeroAmountsAreWrittenOnlyWhenAsked()
        {
            CarriedDataController c = Open(new CarriedDataController(), AdminWithFees());
            DbHelper.Execute("UPDATE CHARGE_PRICE SET CHPR_DEFAULT_PRICE=0 WHERE CHPR_CODE=1");
            // With the price at zero, value 2 (room 3) writes nothing unless nochargevalue is 1,
            // which then writes a 0.000 fee.
            c.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", "2"));
            Assert.Equal("", Fees());
            c.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", "2", "nochargevalue", "1"));
            Assert.Equal("3,1,0,80.00,0.000", Fees());
        }

        [Fact]
        public void TheBatchPageCarriesArea7AndReportsAFailedRoom()
        {
            AdminWithFees();
            DbHelper.Execute("UPDATE ROOM_AREAS SET AREA_CODE=7; UPDATE ROOM_BUILDINGS SET AREA_CODE=7");
            BLL_CarriedData bll = new BLL_CarriedData();
            Assert.Equal(4, bll.Get_RoomList("7").Count);
            Assert.True(bll.CarriedData(bll.Get_RoomList("7")[0].ToString(), "2010-07"));
            Assert.Equal("1,1,0,80.00,120.000", Fees());
            DbHelper.Execute("DROP TABLE CHARGE_FEE");
            // With CHARGE_FEE dropped, the carry reports failure as false rather than throwing.
            Assert.False(bll.CarriedData("1", "2010-07"));
        }
    }
}
