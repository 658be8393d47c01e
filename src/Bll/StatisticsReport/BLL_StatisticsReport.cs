/*
 * Builds the statistics reports as SQL over fees, receipts and account movements, aggregated by
 * room, charge item or operator. Every month input is normalized through FirstDay, either to a
 * yyyy-MM string compared with CHFE_TIME or to a date bound for time comparisons. Scope and
 * Rooms.NodeColumn pick the column that restricts rooms to a company, area, building, unit or
 * room. Amounts due use Due and amounts collected use Paid, so all reports count fees the same
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Common;

namespace Bll.StatisticsReport
{
    /// <summary>
    /// 统计报表。应收为有效费用（CHFE_STATUS 不为 0）的金额加滞纳金，实收为已收费（3）费用的账户支付额；
    /// 月份为 yyyy-MM，也收 yyyy-M
    /// </summary>
    public class BLL_StatisticsReport
    {
        /// <summary>
        /// Same owner lookup as in payment management, but correlated on R.ROOM_CODE, so it only
        /// works in queries that join ROOMS as R.
        /// </summary>
        private const string Owner = "(SELECT O.OWNE_NAME FROM ROOM_OWNER_JOIN J INNER JOIN OWNERS O ON O.OWNE_CODE=J.OWNE_CODE WHERE J.ROOM_CODE=R.ROOM_CODE AND J.OWJO_IFNOT=1 ORDER BY J.OWJO_CODE LIMIT 1)";

        private const string Due = "F.CHFE_TOTAL+F.CHFE_LATE_FEE";

        /// <summary>
        /// Fees not in status 3 add 0, so a room with only unpaid fees has CHFE_FACT_TOTAL 0, not
        /// NULL.
        /// </summary>
        private const string Paid = "CASE WHEN F.CHFE_STATUS=3 THEN F.CHFE_USE_ACCOUNT_TOTAL ELSE 0 END";

        /// <summary>
        /// yyyy-M 或 yyyy-MM 的第一天
        /// </summary>
        private static DateTime FirstDay(string month)
        {
            // Cuts the input to at most seven characters and drops a trailing '-', so a yyyy-M-d
            // value loses the day, and yyyy-MM-dd keeps only yyyy-MM; anything else that cannot
            // parse throws FormatException.
            return DateTime.ParseExact(month.Substring(0, Math.Min(month.Length, 7)).TrimEnd('-'), new[] { "yyyy-M", "yyyy-MM" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        private static string Month(string month)
        {
            // Normalizes to a two-digit month so that BETWEEN on the CHFE_TIME text orders
            // correctly; unpadded, month 5 would sort after month 10.
            return FirstDay(month).ToString("yyyy-MM");
        }

        /// <summary>
        /// 房屋所在范围的条件列：0 公司，1 小区，2 楼栋，3 单元，4 房屋
        /// </summary>
        private static string Scope(string type)
        {
            // Any value other than "0" to "3" falls through to the room code.
            return type == "0" ? "A.COMP_CODE" : type == "1" ? "A.AREA_CODE" : type == "2" ? "B.BUIL_CODE" : type == "3" ? "U.UNIT_CODE" : "R.ROOM_CODE";
        }

        /// <summary>
        /// 费用收缴：操作员所管小区（可选小区、楼栋）各房屋在期间内的应收、实收与欠收
        /// </summary>
        public DataTable SeltFeeReportInfo(string operId, string areaCode, string builCode, string start, string end)
        {
            // The LEFT JOIN keeps rooms without fees in the period and shows them with 0 due and 0
            // paid; an empty areaCode or builCode disables that filter.
            return DbHelper.Query("SELECT A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME, " + Owner + " AS OWNE_NAME, COALESCE(SUM(" + Due + "),0) AS CHFE_TOTAL,"
                + " COALESCE(SUM(" + Paid + "),0) AS CHFE_FACT_TOTAL, COALESCE(SUM(" + Due + "),0)-COALESCE(SUM(" + Paid + "),0) AS CHFE_W_TOTAL" + Rooms.Path
                + " LEFT JOIN CHARGE_FEE F ON F.ROOM_CODE=R.ROOM_CODE AND F.CHFE_STATUS<>0 AND F.CHFE_TIME BETWEEN @p3 AND @p4"
                + " WHERE A.AREA_CODE IN " + Rooms.OperatorAreas + " AND (@p1='' OR A.AREA_CODE=@p1) AND (@p2='' OR B.BUIL_CODE=@p2)"
                + " GROUP BY R.ROOM_CODE, A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME ORDER BY R.ROOM_CODE", operId, areaCode, builCode, Month(start), Month(end));
        }

        /// <summary>
        /// 各操作员期间内（含首尾月）开的收费单：张数、现金与应收
        /// </summary>
        public DataTable seltOperatorFeeReport(string operId, string start, string end)
        {
            // The range runs from the first day of the start month up to, but not including, the
            // first day of the month after the end month, so the whole end month is counted.
            return DbHelper.Query("SELECT O.OPER_NAME, COUNT(*) AS CHIN_COUNT, SUM(C.CHIN_FACT_TOTAL) AS CHIN_FACT_TOTAL, SUM(C.CHIN_ACCO_TOTAL) AS CHIN_ACCO_TOTAL"
                + " FROM CHARGE_INFO C INNER JOIN POWER_OPERATORS O ON O.OPER_ID=C.OPER_ID WHERE C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1 GROUP BY O.OPER_ID, O.OPER_NAME ORDER BY O.OPER_ID",
                FirstDay(start).ToString("yyyy-MM-dd"), FirstDay(end).AddMonths(1).ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 范围内的房屋及业主；("4", "") 为全部房屋
        /// </summary>
        public DataTable ROOMS(string type, string code)
        {
            // An empty code matches every room whatever type is given.
            return DbHelper.Query("SELECT R.ROOM_CODE, " + Owner + " AS OWNE_NAME" + Rooms.Path + " WHERE @p0='' OR " + Scope(type) + "=@p0 ORDER BY R.ROOM_CODE", code);
        }

        public DataTable ROOM_COMPANYS()
        {
            return DbHelper.Query("SELECT COMP_CODE, COMP_NAME FROM ROOM_COMPANYS ORDER BY COMP_CODE");
        }

        public DataTable ROOM_AREAS()
        {
            return DbHelper.Query("SELECT AREA_CODE, AREA_NAME FROM ROOM_AREAS ORDER BY AREA_CODE");
        }

        public DataTable ROOM_BUILDINGS()
        {
            return DbHelper.Query("SELECT BUIL_CODE, BUIL_NAME FROM ROOM_BUILDINGS ORDER BY BUIL_CODE");
        }

        public DataTable ROOM_UNITS()
        {
            return DbHelper.Query("SELECT UNIT_CODE, UNIT_NAME FROM ROOM_UNITS ORDER BY UNIT_CODE");
        }

        public DataTable CHARGE_ACCOUNTS(string roomCode)
        {
            return DbHelper.Query("SELECT ACCO_CODE FROM CHARGE_ACCOUNTS WHERE ROOM_CODE=@p0 ORDER BY ACCO_CODE", roomCode);
        }

        private const string BalanceAt = "COALESCE((SELECT D.ACUD_BALANCE FROM CHARGE_ACCOUNT_DETAIL D WHERE D.ACCO_CODE={0} AND D.ACUD_TIME<@p0 ORDER BY D.ACUD_TIME DESC, D.ACUD_ID DESC LIMIT 1),0)";

        /// <summary>
        /// 账户在此月一日零时的余额
        /// </summary>
        public decimal Beginning_Balance(string accoCode, string month)
        {
            // The first-day DateTime is bound as @p0 and the account code as @p1, matching the
            // "@p1" placed in BalanceAt.
            return Convert.ToDecimal(DbHelper.Scalar("SELECT " + string.Format(BalanceAt, "@p1"), FirstDay(month), accoCode));
        }

        /// <summary>
        /// 范围（0 公司，1 小区，2 楼栋）内各房屋此项目账户在此月一日零时的余额合计
        /// </summary>
        public decimal Beginning_Balance(string typeD, string typeList, string chitCode, string month)
        {
            // Only item accounts (ACCO_TYPE 1) of chitCode count, and each account's balance
            // before the month adds to the total.
            return Convert.ToDecimal(DbHelper.Scalar("SELECT COALESCE(SUM(" + string.Format(BalanceAt, "C.ACCO_CODE") + "),0) FROM CHARGE_ACCOUNTS C INNER JOIN ROOMS R ON R.ROOM_CODE=C.ROOM_CODE"
                + Rooms.Path.Replace(" FROM ROOMS R", "") + " WHERE C.ACCO_TYPE=1 AND C.CHIT_CODE=@p1 AND " + Scope(typeD) + "=@p2", FirstDay(month), chitCode, typeList));
        }

        /// <summary>
        /// 房屋期间内一类费用的数量与金额：cat 0 水、1 电、2 气（表计对象），4 非表计项目；flag 0 应收，1 实收
        /// </summary>
        public DataTable Sum_Data(string cat, string flag, string roomCode, string start, string end)
        {
            // For "0" to "2", cat itself is bound as @p3 and compared with MEOB_CODE; for "4", @p3
            // is still passed but unused.
            string kind = cat == "4" ? "I.CHIT_TYPE<>1" : "I.CHIT_TYPE=1 AND I.MEOB_CODE=@p3";
            // Any flag other than "1" reports amounts due.
            string status = flag == "1" ? "F.CHFE_STATUS=3" : "F.CHFE_STATUS<>0";
            // There is no COALESCE, so when no fee matches, SUM_NUM and SUM_FEE come back as
            // DBNull rather than 0.
            return DbHelper.Query("SELECT SUM(F.CHFE_NUM) AS SUM_NUM, SUM(" + (flag == "1" ? "F.CHFE_USE_ACCOUNT_TOTAL" : Due) + ") AS SUM_FEE FROM CHARGE_FEE F"
                + " INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=F.CHIT_CODE WHERE F.ROOM_CODE=@p0 AND F.CHFE_TIME BETWEEN @p1 AND @p2 AND " + status + " AND " + kind,
                roomCode, Month(start), Month(end), cat);
        }

        /// <summary>
        /// 范围（0 公司，1 小区，2 楼栋）内各收费项目期间内的应收、实收、数量与房屋数
        /// </summary>
        public DataTable CHARGE_ITEM(string typeD, string typeList, string start, string end)
        {
            // Only items with at least one fee in range appear; YJ_ROOM counts a room only when it
            // has a status-3 fee, because the CASE yields NULL otherwise and COUNT DISTINCT
            // ignores NULL.
            return DbHelper.Query("SELECT I.CHIT_CODE, I.CHIT_NAME, COALESCE(SUM(" + Due + "),0) AS CHFE_TOTAL, COALESCE(SUM(" + Paid + "),0) AS CHFE_FACT_TOTAL,"
                + " COALESCE(SUM(F.CHFE_NUM),0) AS CHFE_NUM, COALESCE(SUM(CASE WHEN F.CHFE_STATUS=3 THEN F.CHFE_NUM ELSE 0 END),0) AS YJ_CHFE_NUM,"
                + " CAST(COUNT(DISTINCT F.ROOM_CODE) AS SIGNED) AS Z_ROOM, CAST(COUNT(DISTINCT CASE WHEN F.CHFE_STATUS=3 THEN F.ROOM_CODE END) AS SIGNED) AS YJ_ROOM"
                + " FROM CHARGE_FEE F INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=F.CHIT_CODE INNER JOIN ROOMS R ON R.ROOM_CODE=F.ROOM_CODE" + Rooms.Path.Replace(" FROM ROOMS R", "")
                + " WHERE F.CHFE_STATUS<>0 AND F.CHFE_TIME BETWEEN @p0 AND @p1 AND " + Scope(typeD) + "=@p2 GROUP BY I.CHIT_CODE, I.CHIT_NAME ORDER BY I.CHIT_CODE",
                Month(start), Month(end), typeList);
        }

        /// <summary>
        /// 各操作员 [start, end) 日期内的收费：所收费用的应收，其中由本次现金付的（CHFE_FACT_TOTAL）与由原有余额付的（CHFE_USE_ACCOUNT_TOTAL），
        /// 收费单现金与张数（J_），退回的现金与退费单数（T_，按退费时间）
        /// </summary>
        public DataTable Operator_Fee_Report(string startDate, string endDate)
        {
            // Money moved by the receipt's type 2 account movements; it is split below into what
            // the receipt's cash covered and what earlier balance covered.
            const string drawn = "(SELECT COALESCE(SUM(D.ACUD_MONEY),0) FROM CHARGE_ACCOUNT_DETAIL D WHERE D.CHIN_SEIRAL=C.CHIN_SEIRAL AND D.ACUD_TYPE=2)";
            const string fees = "(SELECT COALESCE(SUM(F.CHFE_TOTAL+F.CHFE_LATE_FEE),0) FROM CHARGE_FEE F INNER JOIN CHARGE_FEE_DETAIL L ON L.CHFE_ID=F.CHFE_ID WHERE L.CHIN_SEIRAL=C.CHIN_SEIRAL)";
            // Type 4 movements of a receipt are summed as the cash returned when it is refunded.
            const string cashOut = "(SELECT COALESCE(SUM(D.ACUD_MONEY),0) FROM CHARGE_ACCOUNT_DETAIL D WHERE D.CHIN_SEIRAL=C.CHIN_SEIRAL AND D.ACUD_TYPE=4)";
            // With cash 100 and drawn 150, the cash part is 100 and the balance part is 50; with
            // cash 200, the cash part is 150 and the balance part is 0. A receipt opened before
            // the window but refunded inside it appears only in the T_ columns.
            return DbHelper.Query("SELECT O.OPER_NAME,"
                + " SUM(CASE WHEN C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1 THEN " + fees + " ELSE 0 END) AS CHFE_TOTAL,"
                + " SUM(CASE WHEN C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1 THEN LEAST(C.CHIN_FACT_TOTAL, " + drawn + ") ELSE 0 END) AS CHFE_FACT_TOTAL,"
                + " SUM(CASE WHEN C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1 THEN " + drawn + "-LEAST(C.CHIN_FACT_TOTAL, " + drawn + ") ELSE 0 END) AS CHFE_USE_ACCOUNT_TOTAL,"
                + " SUM(CASE WHEN C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1 THEN C.CHIN_FACT_TOTAL ELSE 0 END) AS J_CHIN_FACT_TOTAL,"
                + " SUM(CASE WHEN C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1 THEN 1 ELSE 0 END) AS J_CHIN_SEIRAL,"
                + " SUM(CASE WHEN C.BACK_TIME>=@p0 AND C.BACK_TIME<@p1 THEN " + cashOut + " ELSE 0 END) AS T_CHIN_FACT_TOTAL,"
                + " SUM(CASE WHEN C.BACK_TIME>=@p0 AND C.BACK_TIME<@p1 THEN 1 ELSE 0 END) AS T_CHIN_SEIRAL"
                + " FROM CHARGE_INFO C INNER JOIN POWER_OPERATORS O ON O.OPER_ID=C.OPER_ID"
                + " WHERE (C.CHIN_TIME>=@p0 AND C.CHIN_TIME<@p1) OR (C.BACK_TIME>=@p0 AND C.BACK_TIME<@p1) GROUP BY O.OPER_ID, O.OPER_NAME ORDER BY O.OPER_ID",
                DateTime.Parse(startDate, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"), DateTime.Parse(endDate, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 业主缴费情况：树节点（AREAS、BUILDINGS、UNITS、ROOMS）下操作员所管小区的房屋在期间内的应收、实收与是否缴清
        /// （handinFeeStatus 1 已缴清，0 未缴清，空为全部）；seltFlag 2 时起止为同一日期所在的月
        /// </summary>
        public DataSet seltOwnerHandinFee(Hashtable p, int indexPage, int pageSize)
        {
            // The INNER JOIN drops rooms with no fees in the period, and the operator area filter
            // is renumbered to @p2 because @p0 and @p1 hold the months.
            string rooms = "SELECT R.ROOM_CODE, A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME, " + Owner + " AS OWNE_NAME,"
                + " COALESCE(SUM(" + Due + "),0) AS CHFE_TOTAL, COALESCE(SUM(" + Paid + "),0) AS CHFE_FACT_TOTAL" + Rooms.Path
                + " INNER JOIN CHARGE_FEE F ON F.ROOM_CODE=R.ROOM_CODE AND F.CHFE_STATUS<>0 AND F.CHFE_TIME BETWEEN @p0 AND @p1"
                + " WHERE A.AREA_CODE IN " + Rooms.OperatorAreas.Replace("@p0", "@p2") + " AND (@p3='' OR " + Rooms.NodeColumn(p["nodeType"].ToString()) + "=@p3)"
                + " GROUP BY R.ROOM_CODE, A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME";
            // HANDIN_FEE_STATUS is a select alias that WHERE cannot see, so its filter sits in
            // HAVING; a room with 300 due and 300 paid gets status 1, and an empty handinFeeStatus
            // or ownerName keeps every row.
            return DbHelper.Page("SELECT T.*, CASE WHEN T.CHFE_FACT_TOTAL>=T.CHFE_TOTAL THEN 1 ELSE 0 END AS HANDIN_FEE_STATUS FROM (" + rooms + ") T"
                + " WHERE T.OWNE_NAME LIKE CONCAT('%',@p4,'%') OR @p4='' HAVING @p5='' OR HANDIN_FEE_STATUS=@p5", "ROOM_CODE", indexPage, pageSize,
                Month(p["accountingStartTime"].ToString()), Month(p["accountingEndTime"].ToString()), p["operId"], p["nodeId"], p["ownerName"], p["handinFeeStatus"]);
        }
    }
}
