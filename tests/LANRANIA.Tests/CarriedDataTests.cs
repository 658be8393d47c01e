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
        /// <summary>
        /// Rooms 1-4 (80, 100, 80, 100 m²) in charge type 1 with 物业费 (1.5 a m²) and 水费 (meter, 3 a unit); room 1 has a water meter
        /// (initial reading 10) with a reviewed reading of 25 for 2026-11, room 2 an unreviewed one. All made through the controllers.
        /// </summary>
        private FakeSession AdminWithFees()
        {
            FakeSession admin = AdminWithRooms();
            ChargeForManageController items = Open(new ChargeForManageController(), admin);
            Ok(items.ChargeItemInfoSave(Form("AREA_CODE", "1", "CHIT_NAME", "物业费", "CHIT_TYPE", "0", "CHIT_PRECISION", "2", "CHIT_ROUND", "0", "CHIT_IS_USE", "1")));
            Ok(items.ChargeItemInfoSave(Form("AREA_CODE", "1", "CHIT_NAME", "水费", "CHIT_TYPE", "1", "CHIT_PRECISION", "2", "CHIT_ROUND", "0", "CHIT_IS_USE", "1", "MEOB_CODE", "0")));
            Ok(items.SaveItemPricesInfo(Form("hidchitCode", "1", "stepPrices", "{\"CHIT_CODE\":1,\"CHPR_NAME\":\"物业\",\"CHPR_TYPE\":0,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":1.5}")));
            Ok(items.SaveItemPricesInfo(Form("hidchitCode", "2", "stepPrices", "{\"CHIT_CODE\":2,\"CHPR_NAME\":\"水\",\"CHPR_TYPE\":0,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":3}")));
            ChargeForTypeController types = Open(new ChargeForTypeController(), admin);
            Ok(types.SaveChargeTypeInfo(Form("CHTY_NAME", "住宅", "AREA_CODE", "1")));
            Ok(types.ChargeTypeInfoSave(Form("chtyCode", "1", "chitCodeArray", "1,2", "chprCodeArray", "1,2")));
            Ok(types.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "UNITS")));

            Open(new MeterController(), admin, "MEOB_CODE", "0", "MEOB_NAME", "水").Meter_Objects_Add_Run();
            Open(new MeterController(), admin, "METY_CODE", "", "METY_NAME", "水表", "METY_TYPE", "0", "METY_MODEL", "", "METY_SPECS", "",
                "METY_MULTIPLYING_FACTOR", "1", "METY_INT_RANGE", "5", "METY_DEC_RANGE", "1").Meter_Type_Add_Run();
            Ok(Open(new MeterController(), admin, "AREA_CODE_D", "1", "MEMO_NAME_D", "住宅").Meter_Moulds_Add_Run());
            Ok(Open(new MeterController(), admin, "MEMO_CODE_D", "1", "METY_CODE_D", "1", "MEOB_CODE_D", "0", "MEMD_NAME_D", "冷水").Mould_Detail_Add_Run());
            Ok(Open(new MeterController(), admin, "OLD_MEAS_ID", "", "ROOM_CODE_D", "1,2", "MEMO_CODE_D", "1", "DETAIL_CODE_D", "1", "SITY_CODE_D", "",
                "MEAS_INIT_READ_NUM_D", "10", "MEAS_METER_STATUS_D", "3", "MEAS_TIME_D", "", "MEAS_IS_REMOTE_D", "0", "MEAS_REMOTE_TYPE_D", "", "MEAS_COLLECTOR_CODE_D", "",
                "MEAS_CHANNEL_NO_D", "", "MEAS_CODE_D", "1", "End_MEAS_CODE_D", "2", "MEAS_PASSWORD_D", "", "MEAS_MARKET_D", "").Meter_Assign_All_Add_Run());
            foreach (var reading in new[] { new[] { "1", "2" }, new[] { "2", "1" } })
                Open(new MeterController(), admin, "MEDO_ID", "", "MEAS_ID", reading[0], "MEDO_START_NUM", "10", "MEOD_END_NUM", "25", "MEOD_TIME", "2026-11", "MEOD_TOP_DOSAGE", "0",
                    "MEOD_PEAK_DOSAGE", "0", "MEOD_FLAT_DOSAGE", "0", "MEOD_VALLEY_DOSAGE", "0", "MEOD_INPUT_TIME", "", "MEOD_SOURCE_TYPE", "", "MEOD_STATUS", reading[1]).Meter_Dosage_Insert();
            return admin;
        }

        private static string Fees()
        {
            return string.Join(";", DbHelper.Query("SELECT ROOM_CODE, CHIT_CODE, MEDO_ID, CHFE_NUM, CHFE_TOTAL FROM CHARGE_FEE ORDER BY ROOM_CODE, CHIT_CODE")
                .Rows.Cast<System.Data.DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        [Fact]
        public void AnAreaIsCarriedRoomByRoomWithAreaAndMeterFeesAndCarryingAgainBillsOnce()
        {
            CarriedDataController c = Open(new CarriedDataController(), AdminWithFees());
            Assert.IsType<ViewResult>(c.CarriedData_Views());
            Assert.Equal("{'totalCount':4}", Data<string>(c.GetCarryCount(Form("areacode", "1", "carrydate", "2026-11"))));
            for (int i = 0; i < 4; i++)
                Assert.Equal("{\"Flag\":true,\"ErrorMsg\":null}", c.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", i.ToString())));
            string expected = "1,1,0,80.00,120.000;1,2,1,15.00,45.000;2,1,0,100.00,150.000;3,1,0,80.00,120.000;4,1,0,100.00,150.000";
            Assert.Equal(expected, Fees());
            c.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", "0"));
            Assert.Equal(expected, Fees());
        }

        [Fact]
        public void ZeroAmountsAreWrittenOnlyWhenAsked()
        {
            CarriedDataController c = Open(new CarriedDataController(), AdminWithFees());
            DbHelper.Execute("UPDATE CHARGE_PRICE SET CHPR_DEFAULT_PRICE=0 WHERE CHPR_CODE=1");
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
            Assert.False(bll.CarriedData("1", "2010-07"));
        }
    }
}
