/*
 * Reads and writes the fee, receipt and account data behind charging and refunding a room. The
 * query methods build SQL from shared column fragments and return DataTables, so callers receive
 * owner names and item, price and meter labels already joined in. The write methods each run one
 * statement through DbHelper, so a payment or refund is recorded by several calls. Keeping fee
 * rows, the receipt, fee-to-receipt links, account balances and account detail rows consistent
 * with each other is up to the caller. Receipts are matched back to fees through CHARGE_FEE_DETAIL
 * and to account movements through CHIN_SEIRAL.
 */
using System;
using System.Data;
using Common;

namespace Bll.PaymentManagement
{
    /// <summary>
    /// 收费与退费：费用（CHARGE_FEE）、收费单（CHARGE_INFO，CHIN_TYPE 0 收费，1 已退费）、费用与收费单的关联（CHARGE_FEE_DETAIL）、
    /// 账户及其明细。金额列都不为 NULL
    /// </summary>
    public class BLL_PaymentManagement
    {
        private const string Owner = "(SELECT O.OWNE_NAME FROM ROOM_OWNER_JOIN J INNER JOIN OWNERS O ON O.OWNE_CODE=J.OWNE_CODE WHERE J.ROOM_CODE=@p0 AND J.OWJO_IFNOT=1 ORDER BY J.OWJO_CODE LIMIT 1)";

        /// <summary>
        /// Starts at the column list, so callers prefix SELECT and append WHERE; the left joins
        /// keep fees that have no price detail or meter reading, and those rows get '' for
        /// OPPR_PRICE_TYPE and MEMD_NAME.
        /// </summary>
        private const string FeeColumns = "F.CHFE_ID, F.MEDO_ID, F.CHIT_CODE, I.CHIT_NAME, I.CHIT_TYPE, I.CHIT_ACCOUNT_USE_TYPE, COALESCE(P.OPPR_PRICE_TYPE,'') AS OPPR_PRICE_TYPE,"
            + " COALESCE(D.MEMD_NAME,'') AS MEMD_NAME, F.CHFE_TIME, F.CHFE_PRICE, F.CHFE_NUM, F.CHFE_LATE_FEE, F.CHFE_TOTAL, F.CHFE_USE_ACCOUNT_TOTAL, F.CHFE_FACT_TOTAL, F.CHFE_STATUS"
            + " FROM CHARGE_FEE F INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=F.CHIT_CODE LEFT JOIN CHARGE_PRICE_DETAIL P ON P.OPPR_ID=F.OPPR_ID"
            + " LEFT JOIN METER_DOSAGE G ON G.MEDO_ID=F.MEDO_ID LEFT JOIN METER_ASSIGN M ON M.MEAS_ID=G.MEAS_ID LEFT JOIN METER_MOULD_DETAIL D ON D.DETAIL_CODE=M.DETAIL_CODE";

        /// <summary>
        /// A basic account (ACCO_TYPE 0) always shows a blank item name even if CHIT_CODE is set;
        /// item accounts whose item row is missing also show ''.
        /// </summary>
        private const string AccountColumns = "SELECT A.ACCO_CODE, A.ROOM_CODE, A.CHIT_CODE, CASE WHEN A.ACCO_TYPE=0 THEN '' ELSE COALESCE(I.CHIT_NAME,'') END AS CHIT_NAME,"
            + " A.ACCO_TYPE, A.ACCO_BALANCE, A.ACCO_STAU FROM CHARGE_ACCOUNTS A LEFT JOIN CHARGE_ITEM I ON I.CHIT_CODE=A.CHIT_CODE";

        /// <summary>
        /// 房屋各计费期的合计
        /// </summary>
        public DataTable CHARGE_FEE_CHFE_TIME(string roomCode)
        {
            // Returns one row per billing period that has non-zero-status fees, each carrying the
            // same owner name; a room with no such fees returns no rows.
            return DbHelper.Query("SELECT " + Owner + " AS OWNE_NAME, CHFE_TIME, SUM(CHFE_LATE_FEE) AS CHFE_LATE_FEE, SUM(CHFE_TOTAL) AS CHFE_TOTAL,"
                + " SUM(CHFE_USE_ACCOUNT_TOTAL) AS CHFE_USE_ACCOUNT_TOTAL FROM CHARGE_FEE WHERE ROOM_CODE=@p0 AND CHFE_STATUS<>0 GROUP BY CHFE_TIME ORDER BY CHFE_TIME", roomCode);
        }

        /// <summary>
        /// 房屋一个计费期的有效费用
        /// </summary>
        public DataTable CHARGE_FEE_DATA(string chfeTime, string roomCode)
        {
            // roomCode goes first because both the Owner subquery and the room filter read @p0.
            return DbHelper.Query("SELECT " + Owner + " AS OWNE_NAME, " + FeeColumns + " WHERE F.ROOM_CODE=@p0 AND F.CHFE_TIME=@p1 AND F.CHFE_STATUS<>0 ORDER BY F.CHFE_ID", roomCode, chfeTime);
        }

        public DataTable CHARGE_ACCOUNTS_DATA(string roomCode)
        {
            // Sorting by ACCO_TYPE puts the basic account (type 0) ahead of the item accounts.
            return DbHelper.Query(AccountColumns + " WHERE A.ROOM_CODE=@p0 ORDER BY A.ACCO_TYPE, A.ACCO_CODE", roomCode);
        }

        /// <summary>
        /// 房屋某收费项目已开的账户
        /// </summary>
        public DataTable CHARGE_ACCOUNTS_DATA(string roomCode, string chitCode)
        {
            return DbHelper.Query(AccountColumns + " WHERE A.ROOM_CODE=@p0 AND A.ACCO_TYPE=1 AND A.CHIT_CODE=@p1 AND A.ACCO_STAU=1", roomCode, chitCode);
        }

        /// <summary>
        /// 房屋的基本账户
        /// </summary>
        public DataTable CHARGE_ACCOUNTS_DATA_ACCO_TYPE(string roomCode)
        {
            return DbHelper.Query(AccountColumns + " WHERE A.ROOM_CODE=@p0 AND A.ACCO_TYPE=0", roomCode);
        }

        /// <summary>
        /// 已开的账户；已销户的没有行
        /// </summary>
        public DataTable CHARGE_ACCOUNTS_ACCO_BALANCE(string accoCode)
        {
            // An account whose ACCO_STAU is not 1 gives an empty table, which is how callers can
            // tell it is closed.
            return DbHelper.Query(AccountColumns + " WHERE A.ACCO_CODE=@p0 AND A.ACCO_STAU=1", accoCode);
        }

        public void CHARGE_ACCOUNTS_UPDATE_ACCO_BALANCE(string accoCode, string balance)
        {
            // Writes the new balance exactly as passed; the method does not add or subtract, so
            // the caller must compute the resulting balance itself.
            DbHelper.Execute("UPDATE CHARGE_ACCOUNTS SET ACCO_BALANCE=@p0 WHERE ACCO_CODE=@p1", balance, accoCode);
        }

        public void CHARGE_ACCOUNT_DETAIL_INST(string accoCode, string serial, string acudType, string money, string balance, string operId, string market)
        {
            // ACUD_TIME comes from the database clock; the serial ties the movement to a receipt,
            // and CHARGE_ACCOUNT_DETAIL_DATA and the operator report in the statistics class read
            // movements back by that serial.
            DbHelper.Execute("INSERT INTO CHARGE_ACCOUNT_DETAIL (ACCO_CODE, CHIN_SEIRAL, ACUD_TYPE, ACUD_MONEY, ACUD_BALANCE, OPER_ID, ACUD_MARKET, ACUD_TIME)"
                + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, NOW())", accoCode, serial, acudType, money, balance, operId, market);
        }

        /// <summary>
        /// 收费单：chfeTimeList 为以逗号结尾的计费期，factTotal 为现金，total 为应收合计
        /// </summary>
        public void CHARGE_INFO_INSERT(string serial, string roomCode, string chfeTimeList, string operId, string factTotal, string total)
        {
            // total is stored in CHIN_ACCO_TOTAL and factTotal in CHIN_FACT_TOTAL; every new
            // receipt starts with CHIN_TYPE 0.
            DbHelper.Execute("INSERT INTO CHARGE_INFO (CHIN_SEIRAL, ROOM_CODE, CHFE_TIME_S, OPER_ID, CHIN_FACT_TOTAL, CHIN_ACCO_TOTAL, CHIN_TIME, CHIN_TYPE)"
                + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 0)", serial, roomCode, chfeTimeList, operId, factTotal, total, Now());
        }

        private static string Now()
        {
            // Local time as zero-padded text, so comparing two such strings gives the same order
            // as comparing the times, which the CHIN_TIME comparison in CHARGE_INFO_DATA_NUM
            // depends on.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public void CHARGE_FEE_UPDATE(string chfeId, string factTotal, string useAccountTotal, string status)
        {
            DbHelper.Execute("UPDATE CHARGE_FEE SET CHFE_FACT_TOTAL=@p0, CHFE_USE_ACCOUNT_TOTAL=@p1, CHFE_STATUS=@p2 WHERE CHFE_ID=@p3", factTotal, useAccountTotal, status, chfeId);
        }

        public void CHARGE_FEE_DETAIL_UPDATE(string chfeId, string serial)
        {
            // Inserts a new link row instead of updating one; CHARGE_FEE_DETAIL_DATA and the
            // statistics report find a receipt's fees only through these rows.
            DbHelper.Execute("INSERT INTO CHARGE_FEE_DETAIL (CHFE_ID, CHIN_SEIRAL) VALUES (@p0, @p1)", chfeId, serial);
        }

        public void METER_DOSAGE_MEOD_STATUS_UPDATE(string medoId, string status)
        {
            DbHelper.Execute("UPDATE METER_DOSAGE SET MEOD_STATUS=@p0 WHERE MEDO_ID=@p1", status, medoId);
        }

        /// <summary>
        /// Declared static readonly because the string.Replace call cannot go into a const; the
        /// replace turns Owner into a subquery correlated on each receipt's own room.
        /// </summary>
        private static readonly string InfoColumns = "SELECT C.CHIN_SEIRAL, C.ROOM_CODE, C.CHFE_TIME_S, C.OPER_ID, C.CHIN_FACT_TOTAL, C.CHIN_ACCO_TOTAL, C.CHIN_TIME, C.CHIN_TYPE,"
            + " COALESCE(C.BACK_TIME,'') AS BACK_TIME, " + Owner.Replace("@p0", "C.ROOM_CODE") + " AS OWNE_NAME FROM CHARGE_INFO C";

        /// <summary>
        /// 房屋含此计费期的收费单
        /// </summary>
        public DataTable CHARGE_INFO_DATA(string roomCode, string chfeTime)
        {
            // Because CHFE_TIME_S ends with a comma, prepending one encloses every entry in
            // commas: a list "A,B," becomes ",A,B," and the pattern "%,B,%" matches whole entries
            // only, so a period that is a prefix of another does not match.
            return DbHelper.Query(InfoColumns + " WHERE C.ROOM_CODE=@p0 AND CONCAT(',', C.CHFE_TIME_S) LIKE CONCAT('%,', @p1, ',%') ORDER BY C.CHIN_TIME", roomCode, chfeTime);
        }

        public DataTable CHARGE_INFO_DATA(string roomCode)
        {
            return DbHelper.Query(InfoColumns + " WHERE C.ROOM_CODE=@p0 ORDER BY C.CHIN_TIME DESC", roomCode);
        }

        /// <summary>
        /// 此时间之后房屋未退费的收费单数：只有最新的收费单可以退
        /// </summary>
        public int CHARGE_INFO_DATA_NUM(string roomCode, string chinTime)
        {
            // A result of 0 means no unrefunded receipt of this room is newer than chinTime, so
            // the receipt opened at that time is the latest one.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM CHARGE_INFO WHERE ROOM_CODE=@p0 AND CHIN_TYPE=0 AND CHIN_TIME>@p1", roomCode, chinTime));
        }

        public DataTable CHARGE_FEE_DETAIL_DATA(string serial)
        {
            return DbHelper.Query("SELECT " + FeeColumns + " INNER JOIN CHARGE_FEE_DETAIL L ON L.CHFE_ID=F.CHFE_ID WHERE L.CHIN_SEIRAL=@p0 ORDER BY F.CHFE_TIME, F.CHFE_ID", serial);
        }

        public DataTable CHARGE_ACCOUNT_DETAIL_DATA(string serial)
        {
            // Rows come out in ACUD_ID order, and a basic account is shown under a fixed label
            // instead of an item name.
            return DbHelper.Query("SELECT D.ACCO_CODE, D.ACUD_TYPE, D.ACUD_MONEY, D.ACUD_BALANCE, COALESCE(D.ACUD_MARKET,'') AS ACUD_MARKET,"
                + " CASE WHEN A.ACCO_TYPE=0 THEN '基本账户' ELSE COALESCE(I.CHIT_NAME,'') END AS CHIT_NAME FROM CHARGE_ACCOUNT_DETAIL D"
                + " INNER JOIN CHARGE_ACCOUNTS A ON A.ACCO_CODE=D.ACCO_CODE LEFT JOIN CHARGE_ITEM I ON I.CHIT_CODE=A.CHIT_CODE WHERE D.CHIN_SEIRAL=@p0 ORDER BY D.ACUD_ID", serial);
        }

        public void CHARGE_INFO_CHIN_TYPE(string chinType, string serial)
        {
            // BACK_TIME is stamped whatever chinType is passed; the operator report counts a
            // refund by this BACK_TIME, not by CHIN_TIME.
            DbHelper.Execute("UPDATE CHARGE_INFO SET CHIN_TYPE=@p0, BACK_TIME=@p1 WHERE CHIN_SEIRAL=@p2", chinType, Now(), serial);
        }

        public DataTable CHARGE_INFO_DATA_SEIRAL(string serial)
        {
            return DbHelper.Query(InfoColumns + " WHERE C.CHIN_SEIRAL=@p0", serial);
        }
    }
}
