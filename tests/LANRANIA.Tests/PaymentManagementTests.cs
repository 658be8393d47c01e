/*
 * Takes room 1 through payment, refund and the receipt pages of PaymentManagementController.
 * AdminWithRoomToPay carries two months of fees for area 1 and prestores money in two of the
 * room's accounts. Paid then settles both months, so most tests start from a paid bill and its
 * serial. Results are checked through returned messages, view data and direct queries on accounts,
 * fees and readings.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class PaymentManagementTests : TestBase
    {
        /// <summary>
        /// Room 1 carried for 2026-10 (物业费 120) and 2026-11 (物业费 120, 水费 45 from its reviewed reading), with 50 prestored
        /// in the basic account (1) and 10 in the opened water account (3).
        /// </summary>
        private FakeSession AdminWithRoomToPay()
        {
            FakeSession admin = AdminWithFees();
            CarriedDataController carry = Open(new CarriedDataController(), admin);
            carry.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-10", "value", "0"));
            carry.CarrryDataMethod(Form("areacode", "1", "carrydate", "2026-11", "value", "0"));
            ChargeForTypeController accounts = Open(new ChargeForTypeController(), admin);
            Ok(accounts.ChargeAccountsAdd(Form("accoCode", "3")));
            Ok(accounts.SaveChargeAccountsPrestore(Form("accountSerialNumber", "15pre", "accoCodeAndDeposit", "1,50;3,10;", "accoCodeAndBalance", "")));
            return admin;
        }

        private static string Balances()
        {
            // Room 1's account balances in account-code order, joined by commas, so the first
            // figure is the basic account and the last the water account.
            return string.Join(",", DbHelper.Query("SELECT ACCO_BALANCE FROM CHARGE_ACCOUNTS WHERE ROOM_CODE=1 ORDER BY ACCO_CODE").Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()));
        }

        private string Paid(FakeSession admin)
        {
            PaymentManagementController c = Open(new PaymentManagementController(), admin);
            // The counts are fees due 120 + 120 + 45 = 285, account money 50 + 10 = 60, and cash
            // still needed 285 − 60 = 225.
            Assert.Equal("285,60,225", c.Charge_Fee_Count("2026-10,2026-11,", "1"));
            // The arguments after the months and room are cash, account money and total, matching
            // the counts above.
            Assert.Equal("OK,1,2026-10,2026-11,", c.Charge_Fee_Run("2026-10,2026-11,", "1", "225", "60", "285"));
            // A single receipt exists at this point, so the scalar is its serial.
            return (string)DbHelper.Scalar("SELECT CHIN_SEIRAL FROM CHARGE_INFO");
        }

        [Fact]
        public void TwoMonthsArePaidFromAccountsAndCashAndTheReceiptShowsThem()
        {
            FakeSession admin = AdminWithRoomToPay();
            // The owner's name carries angle brackets so the lists below can show it HTML-encoded.
            Ok(Open(new CustomersManageController(), admin).SaveOwnerInfoForm(Form("roomCode", "1", "OWNERS_OWNE_NAME", "张<三>", "OWNERS_OWNE_TYPE", "1", "OWNERS_OWNE_STATUS", "1", "PEOPLE_OWPE_SEX", "1", "PEOPLE_TITY_CODE", "")));
            PaymentManagementController c = Open(new PaymentManagementController(), admin);
            Assert.IsType<ViewResult>(c.Charge_Payment());
            string months = (string)((ViewResult)c.Charge_Fee_Chfe_Time("1", "1")).ViewData["ThisList"];
            Assert.Equal(2, months.Split(new[] { "未结清" }, StringSplitOptions.None).Length - 1);
            // Both unpaid months show the owner on their row.
            Assert.Equal(2, months.Split(new[] { "<lable>张&lt;三&gt;</lable></td><td><lable>2026-1" }, StringSplitOptions.None).Length - 1);
            Assert.Equal("没有选择有效计费期", c.Charge_Fee_Run("", "1", "0", "0", "0"));
            // A session with no login is turned away before any payment is made.
            Assert.Equal("登陆超时，请重新登陆", Open(new PaymentManagementController(), new FakeSession()).Charge_Fee_Run("2026-10,", "1", "0", "0", "120"));
            string serial = Paid(admin);

            Assert.Equal(2, ((string)((ViewResult)c.Charge_Fee_Chfe_Time("1", "1")).ViewData["ThisList"]).Split(new[] { "已结清" }, StringSplitOptions.None).Length - 1);
            // The payment uses up both prestored balances.
            Assert.Equal("0.000,0.000,0.000", Balances());
            Assert.Equal("0", ((ViewResult)c.Charge_Accounts_Page("1")).ViewData["ACCO_BALANCE_Count"]);
            // Paying moves meter 1's reviewed reading to status 3, and a refund puts it back to 1.
            Assert.Equal(3, Convert.ToInt32(DbHelper.Scalar("SELECT MEOD_STATUS FROM METER_DOSAGE WHERE MEAS_ID=1")));
            Assert.Contains("水费", (string)((ViewResult)c.Charge_Payment_Page("2026-11", "1")).ViewData["ThisList"]);

            ViewResult receipt = (ViewResult)c.Receipt_Page("1", "2026-11");
            Assert.Contains("<td>业主：张&lt;三&gt;</td>", (string)receipt.ViewData["HEAD_LIST"]);
            // The cash is shown as prestored and all 285 as drawn from accounts, so 225 in cash
            // plus the 60 already held covers the fees.
            Assert.Contains("预存现金：225.000元</td><td>账户扣除：285元</td><td>计费期：2026-10,2026-11</td>", (string)receipt.ViewData["HEAD_LIST"]);
            Assert.Contains(serial, (string)receipt.ViewData["HEAD_LIST"]);
            Assert.Equal("285", receipt.ViewData["CHFE_TOTAL_Count"]);
            Assert.Equal("285", receipt.ViewData["CHFE_USE_ACCOUNT_TOTAL_Count"]);
        }

        [Fact]
        public void ARefundWithCashBackRestoresFeesReadingsAndAccounts()
        {
            FakeSession admin = AdminWithRoomToPay();
            string serial = Paid(admin);
            PaymentManagementController c = Open(new PaymentManagementController(), admin);
            Assert.IsType<ViewResult>(c.Charge_Refund());
            Assert.Contains("Data_Run('Charge_Refund_Run?CHIN_SEIRAL=" + serial + "&ROOM_CODE=1')", (string)((ViewResult)c.Charge_Info("1")).ViewData["ThisList"]);
            // A null refund mode fails and, as the balances show, changes nothing.
            Assert.Equal("退费失败，发生异常", c.Charge_Refund_Run(serial, "1", null));
            Assert.Equal("0.000,0.000,0.000", Balances());
            Assert.Equal("退费成功," + serial, c.Charge_Refund_Run(serial, "1", "0"));
            // A second refund of the same receipt is refused.
            Assert.Equal("退费失败，该账单已退费", c.Charge_Refund_Run(serial, "1", "0"));

            // With mode 0 the cash goes back out and the accounts return to their prestored 50 and
            // 10. The three fee rows are marked 4 with no account use.
            Assert.Equal("50.000,0.000,10.000", Balances());
            Assert.Equal(3, Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM CHARGE_FEE WHERE CHFE_STATUS=4 AND CHFE_USE_ACCOUNT_TOTAL=0")));
            Assert.Equal(1, Convert.ToInt32(DbHelper.Scalar("SELECT MEOD_STATUS FROM METER_DOSAGE WHERE MEAS_ID=1")));
            Assert.Contains("回单", (string)((ViewResult)c.Charge_Info("1")).ViewData["ThisList"]);
            ViewResult slip = (ViewResult)c.Receipt_Page_Refund(serial);
            Assert.Equal("225", slip.ViewData["CHIN_FACT_TOTAL"]);
            Assert.Contains("<td>合计：</td><td>285</td><td>225</td>", (string)slip.ViewData["Page_Data"]);
            Assert.Contains("转出", (string)((ViewResult)c.CHARGE_ACCOUNT_DETAIL_LIST(serial)).ViewData["ThisList"]);
            // The counts match those before payment, so the two months can be paid again.
            Assert.Equal("285,60,225", c.Charge_Fee_Count("2026-10,2026-11,", "1"));
        }

        [Fact]
        public void ARefundIntoTheAccountsKeepsTheCashAndCreditsTheBasicAccountForAClosedOne()
        {
            FakeSession admin = AdminWithRoomToPay();
            string serial = Paid(admin);
            // The water account is closed after its balance was used, so the refund into accounts
            // with mode 1 credits the whole 285 to the basic account.
            Ok(Open(new ChargeForTypeController(), admin).ChargeAccountClosing(Form("accoCode", "3", "roomCode", "1")));
            Assert.Equal("退费成功," + serial, Open(new PaymentManagementController(), admin).Charge_Refund_Run(serial, "1", "1"));
            Assert.Equal("285.000,0.000,0.000", Balances());
        }

        [Fact]
        public void OnlyTheNewestReceiptCanBeRefunded()
        {
            FakeSession admin = AdminWithRoomToPay();
            PaymentManagementController c = Open(new PaymentManagementController(), admin);
            Assert.StartsWith("OK", c.Charge_Fee_Run("2026-10,", "1", "100", "0", "120"));
            // Backdating the first receipt makes the second one the newest.
            DbHelper.Execute("UPDATE CHARGE_INFO SET CHIN_TIME='2026-12-01 10:00:00'");
            System.Threading.Thread.Sleep(1000); // a receipt's serial is the operator and the second, plus two random digits
            Assert.StartsWith("OK", c.Charge_Fee_Run("2026-11,", "1", "200", "0", "165"));
            string list = (string)((ViewResult)c.Charge_Info("1")).ViewData["ThisList"];
            // Only one refund link appears, and the other receipt is marked as not refundable.
            Assert.Equal(1, list.Split(new[] { "Data_Run(" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("禁止退费", list);
        }
    }
}
