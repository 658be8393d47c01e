/*
 * Tests the statistics report actions against data built through the site's own controllers.
 * AdminWithPayments stacks on the TestBase fixtures: it carries fees for 2026-11, then pays rooms
 * 1 and 2 now, and returns that logged-in session. Each test opens a StatisticsReportController on
 * the session and compares exact JSON fragments or HTML row strings. Ranges run from 2026-11 to
 * ThisMonth so that the payments, made during the run, fall inside them.
 */
using System;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class StatisticsReportTests : TestBase
    {
        /// <summary>
        /// Read from the clock once, when the class loads; the operator report test uses it as both
        /// bounds and still expects both of the payments made during the run.
        /// </summary>
        private static readonly string ThisMonth = DateTime.Now.ToString("yyyy-MM");

        /// <summary>
        /// All four rooms carried for 2026-11 (room 1: 120 + 45 water, room 2: 150, room 3: 120, room 4: 150); rooms 1 and 2
        /// paid now with 165 and 200 in cash, so 50 stays in room 2's basic account.
        /// </summary>
        private FakeSession AdminWithPayments()
        {
            FakeSession admin = AdminWithFees();
            CarriedDataController carry = Open(new CarriedDataController(), admin);
            // Runs the carry for area 1 and 2026-11 four times, with value 0 to 3; the four-room
            // totals asserted below depend on all four runs.
            for (int i = 0; i < 4; i++) carry.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", i.ToString()));
            PaymentManagementController pay = Open(new PaymentManagementController(), admin);
            // Room 1 owes 80 m² × 1.5 = 120 in property fee plus (25 − 10) × 3 = 45 in water, so
            // 165 in cash settles it exactly.
            Assert.StartsWith("OK", pay.Charge_Fee_Run("2026-11,", "1", "165", "0", "165"));
            System.Threading.Thread.Sleep(1000); // a receipt's serial is the operator and the second, plus two random digits
            // Room 2 owes 100 × 1.5 = 150; paying 200 leaves the 50 over, which the operator
            // report later shows apart from the fee total.
            Assert.StartsWith("OK", pay.Charge_Fee_Run("2026-11,", "2", "200", "0", "150"));
            return admin;
        }

        [Fact]
        public void FeeReportsAgreeWithTheFeesAndPayments()
        {
            StatisticsReportController c = Open(new StatisticsReportController(), AdminWithPayments());
            Assert.IsType<ViewResult>(c.Fee_Report());
            // An empty BUIL_CODE is passed; room 101 shows 165 due and paid, and room 201 (80 m²,
            // so 120) shows nothing paid and 120 still owed.
            string rooms = c.SeltFeeReportInfo(Form("AREA_CODE", "1", "BUIL_CODE", "", "FEE_STARTTIME", "2026-11", "FEE_ENDTIME", ThisMonth));
            Assert.Contains("\"ROOM_NAME\":\"101\",\"OWNE_NAME\":\"\",\"CHFE_TOTAL\":\"165.000\",\"CHFE_FACT_TOTAL\":\"165.000\",\"CHFE_W_TOTAL\":\"0.000\"", rooms);
            Assert.Contains("\"ROOM_NAME\":\"201\",\"OWNE_NAME\":\"\",\"CHFE_TOTAL\":\"120.000\",\"CHFE_FACT_TOTAL\":\"0.000\",\"CHFE_W_TOTAL\":\"120.000\"", rooms);

            // Angle brackets in the area name check that the HTML list escapes it as &lt; and
            // &gt;.
            DbHelper.Execute("UPDATE ROOM_AREAS SET AREA_NAME='花园<小区>'");
            // Line breaks and spaces are stripped so the comparison ignores the markup's layout.
            string area = c.Fee_Report_List("1", "2026-11", ThisMonth).Replace("\r\n", "").Replace(" ", "");
            Assert.StartsWith("<tr><td>花园&lt;小区&gt;</td><td>0</td><td>50</td><td>15</td><td>15</td><td>45</td><td>45</td><td>0</td>", area);
            // Totals: 120+150+120+150 = 540 property fee, 270 paid and 270 owed; with water 585
            // due, 165+150 = 315 paid, and 315 / 585 = 53.85%.
            Assert.EndsWith("<td>540</td><td>270</td><td>270</td><td>585</td><td>315</td><td>270</td><td>&nbsp;53.85%</td></tr>", area);
        }

        [Fact]
        public void TheProjectReportListsItemsAndExportsToExcel()
        {
            FakeSession admin = AdminWithPayments();
            StatisticsReportController c = Open(new StatisticsReportController(), admin);
            Assert.Equal("<option value=\"1\">花园小区</option>", c.Type_Data("1"));
            string items = c.Project_Report_List("1", "1", "2026-11", ThisMonth);
            // The property-fee row has 540 due, 270 collected and 270 outstanding over the four
            // rooms.
            Assert.StartsWith("<tr><td>物业费</td><td>0.000</td><td>0.000</td><td>540.000</td><td>270.000</td><td>270</td>", items);
            // Four rooms charged, two paid and two not.
            Assert.Contains("<td>4</td><td>2</td><td>2</td>", items);

            // The table text arrives with 《 》 in place of < >, and the expected body has real
            // angle brackets, so the export turns them back.
            StatisticsReportController export = Open(new StatisticsReportController(), admin, "FileName", "项目收款统计", "TextData", "《table》《tr》《td》物业费《/td》《/tr》《/table》", "?browserType", "Mozilla");
            export.Project_Report();
            FakeResponse response = ((FakeContext)export.HttpContext).FakeResponse;
            Assert.Equal("attachment;filename=项目收款统计.xls", response.HeaderValues["content-disposition"]);
            Assert.Equal("application/vnd.xls", response.ContentType);
            // Code page 936 is the Simplified Chinese GBK encoding, so the Chinese file name and
            // cells are written in it.
            Assert.Equal(936, response.ContentEncoding.CodePage);
            Assert.Equal("<table><tr><td>物业费</td></tr></table>" + Environment.NewLine, response.Body.ToString());
        }

        [Fact]
        public void TheOperatorReportSplitsCashFromBalances()
        {
            StatisticsReportController c = Open(new StatisticsReportController(), AdminWithPayments());
            string row = c.Operator_Fee_Report_List(ThisMonth, ThisMonth).Replace("\r\n", "").Replace(" ", "");
            // 315 is the fees settled (165 + 150), 365 the cash taken (165 + 200), and the 50
            // difference is the last column.
            Assert.Equal("<tr><td>系统管理员</td><td>315.000</td><td>315.000</td><td>0.000</td><td>365.000</td><td>2</td><td>0.000</td><td>0</td><td>50</td></tr>", row);
            Assert.Contains("\"OPER_NAME\":\"系统管理员\",\"CHIN_COUNT\":\"2\",\"CHIN_FACT_TOTAL\":\"365.000\"", c.seltOperatorFeeReport(Form("FEE_STARTTIME", ThisMonth, "FEE_ENDTIME", ThisMonth)));
        }

        [Fact]
        public void OwnersPaymentChecksListWhoPaidAndWhoDidNot()
        {
            StatisticsReportController c = Open(new StatisticsReportController(), AdminWithPayments());
            Assert.IsType<ViewResult>(c.Owners_Pay_Check_Page());
            string unpaid = c.SeltOwnerPayCheckPageInfo(Form("nodeType", "UNITS", "nodeId", "1", "OWNER_NAME", "", "FEE_STARTTIME", "2026-11", "FEE_ENDTIME", "2026-11",
                "HANDIN_FEE_STATUS", "0", "pagesize", "15", "indexPage", "1"));
            // With status 0 under unit 1, only rooms 3 and 4 remain unpaid, listed from room 3.
            Assert.StartsWith("{totalProperty:2,root:[{\"ROOM_CODE\":\"3\"", unpaid);
            // With no filters all four rooms are counted.
            Assert.StartsWith("{totalProperty:4,root:[{\"ROOM_CODE\":\"1\"", c.SeltOwnerPayCheckPageInfo(Form("nodeType", "", "nodeId", "", "OWNER_NAME", "",
                "FEE_STARTTIME", "2026-11", "FEE_ENDTIME", "2026-11", "HANDIN_FEE_STATUS", "", "pagesize", "15", "indexPage", "1")));
            Assert.IsType<ViewResult>(c.Date_Pay_Check_Page());
            // With one row a page, page 2 of the two paid rooms is room 2.
            string paid = c.SeltDatePayCheckPageInfo(Form("nodeType", "", "nodeId", "", "OWNER_NAME", "", "FEE_TIME", "2026-11-20", "HANDIN_FEE_STATUS", "1", "pagesize", "1", "indexPage", "2"));
            Assert.StartsWith("{totalProperty:2,root:[{\"ROOM_CODE\":\"2\"", paid);
        }
    }
}
