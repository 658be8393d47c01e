/*
 * Manages charge categories for residential areas, the per-room accounts that hold prepaid
 * balances, and the ledger rows that record every balance change. Category queries feed a tree and
 * picking lists, and the save and delete methods edit the link rows between a category and its
 * charge items and prices. Deposits, refunds and account closings all go through Move, which reads
 * the current balance, writes the new one and appends one detail row. CreateAccounts adds any
 * missing accounts for a room when it is opened or given a category, so these calls expect that
 * routine to run first. Each statement runs on its own, so a failure partway through a loop leaves
 * the earlier rows written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;

namespace Bll.ChargeForType
{
    /// <summary>
    /// 收费类别、房屋账户与预存：账户 ACCO_TYPE 0 基本账户，1 项目账户；ACCO_STAU 1 开户，0 未开或已销户；
    /// 明细 ACUD_TYPE 0 补贴，1 预交，2 消费，3 转入，4 转出
    /// </summary>
    public class BLL_ChargeTypeInfo
    {
        /// <summary>
        /// 树（NODE_ID, NODE_TEXT, NODE_TYPE, AREA_CODE）：操作员所管小区（1）及其收费类别（2）
        /// </summary>
        public DataTable ChargeTypeInfoViewTree(string operId)
        {
            // Two selects are glued with UNION ALL into one node list: areas with NODE_TYPE 1 and
            // categories with NODE_TYPE 2. Sorting by AREA_CODE and then NODE_TYPE puts each area
            // directly before its own categories. Both halves use the same operator-area filter,
            // and operId is the only value passed.
            return DbHelper.Query("SELECT AREA_CODE AS NODE_ID, AREA_NAME AS NODE_TEXT, 1 AS NODE_TYPE, AREA_CODE FROM ROOM_AREAS WHERE AREA_CODE IN " + Rooms.OperatorAreas
                + " UNION ALL SELECT CHTY_CODE, CHTY_NAME, 2, AREA_CODE FROM CHARGE_TYPE WHERE AREA_CODE IN " + Rooms.OperatorAreas + " ORDER BY AREA_CODE, NODE_TYPE, NODE_ID", operId);
        }

        /// <summary>
        /// 类别中的收费项目及所用价格
        /// </summary>
        public DataTable SeltChargeTypeInfo(int chtyCode)
        {
            // The inner join drops any detail row whose charge item no longer exists. The left
            // join keeps items that have no matching price row; those come back with null price
            // name and null default price.
            return DbHelper.Query("SELECT D.CHTY_CODE, D.CHIT_CODE, I.CHIT_NAME, D.CHPR_CODE, P.CHPR_NAME, P.CHPR_DEFAULT_PRICE FROM CHARGE_TYPE_DETAIL D"
                + " INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=D.CHIT_CODE LEFT JOIN CHARGE_PRICE P ON P.CHPR_CODE=D.CHPR_CODE WHERE D.CHTY_CODE=@p0 ORDER BY D.CHIT_CODE", chtyCode);
        }

        /// <summary>
        /// 小区中还未加入此类别的收费项目
        /// </summary>
        public DataTable SeltChargeItemInfo(int areaCode, int chtyCode)
        {
            // The NOT IN subquery removes items already linked to this category, so the result is
            // the list of candidates that ChargeTypeInfoSave can add.
            return DbHelper.Query("SELECT CHIT_CODE, CHIT_NAME, CHIT_TYPE FROM CHARGE_ITEM WHERE AREA_CODE=@p0"
                + " AND CHIT_CODE NOT IN (SELECT CHIT_CODE FROM CHARGE_TYPE_DETAIL WHERE CHTY_CODE=@p1) ORDER BY CHIT_CODE", areaCode, chtyCode);
        }

        public DataTable SeltChargePriceInfo(int chitCode)
        {
            // Only prices flagged CHPR_IS_USE=1 are offered.
            return DbHelper.Query("SELECT CHPR_CODE, CHPR_NAME, CHPR_TYPE, CHPR_DEFAULT_PRICE FROM CHARGE_PRICE WHERE CHIT_CODE=@p0 AND CHPR_IS_USE=1 ORDER BY CHPR_CODE", chitCode);
        }

        /// <summary>
        /// 加入收费项目：chitCodeArray 与 chprCodeArray 为一一对应的逗号分隔编号
        /// </summary>
        public Result ChargeTypeInfoSave(int chtyCode, string chitCodeArray, string chprCodeArray)
        {
            // Items and prices are paired by position. Empty entries are removed from the item
            // list only, so a trailing comma on the items is tolerated. For example, "3,5," with
            // "10,12" saves item 3 at price 10 and item 5 at price 12. The price list must have a
            // numeric entry at every position the item list uses.
            string[] items = chitCodeArray.Split(',').Where(s => s != "").ToArray(), prices = chprCodeArray.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // Each pair goes through SaveChargeTypeDetailInfo. A non-numeric code makes
                // int.Parse throw, and the pairs saved before it stay saved.
                SaveChargeTypeDetailInfo(chtyCode, int.Parse(items[i]), int.Parse(prices[i]));
            }
            return new Result { Flag = true, ErrorMsg = "收费项目添加成功！" };
        }

        /// <summary>
        /// 设定类别中一个收费项目的价格
        /// </summary>
        public Result SaveChargeTypeDetailInfo(int chtyCode, int chitCode, int chprCode)
        {
            // REPLACE INTO is MySQL syntax. If a unique key covers the category and item, the
            // existing row is deleted and re-inserted with the new price instead of being
            // duplicated.
            DbHelper.Execute("REPLACE INTO CHARGE_TYPE_DETAIL (CHTY_CODE, CHIT_CODE, CHPR_CODE) VALUES (@p0, @p1, @p2)", chtyCode, chitCode, chprCode);
            return new Result { Flag = true, ErrorMsg = "收费项目添加成功！" };
        }

        public Result SaveChargeTypeInfo<T>(T type)
        {
            DbHelper.Insert(type);
            return new Result { Flag = true, ErrorMsg = "收费类别保存成功！" };
        }

        public Result EditChargeTypeInfo<T>(T type)
        {
            DbHelper.Update(type);
            return new Result { Flag = true, ErrorMsg = "收费类别修改成功！" };
        }

        public Result DelChargeTypeInfo(int chtyCode)
        {
            // Both deletes run in one command, and the detail rows go before the category row.
            // Rooms that still carry this CHTY_CODE are not changed here.
            DbHelper.Execute("DELETE FROM CHARGE_TYPE_DETAIL WHERE CHTY_CODE=@p0; DELETE FROM CHARGE_TYPE WHERE CHTY_CODE=@p0", chtyCode);
            return new Result { Flag = true, ErrorMsg = "收费类别删除成功！" };
        }

        public Result DelChargeItemInfo(int chtyCode, string chitCode)
        {
            // Codes are passed as strings, one delete per code; empty entries from stray commas
            // are skipped.
            foreach (string code in chitCode.Split(',').Where(s => s != ""))
                DbHelper.Execute("DELETE FROM CHARGE_TYPE_DETAIL WHERE CHTY_CODE=@p0 AND CHIT_CODE=@p1", chtyCode, code);
            return new Result { Flag = true, ErrorMsg = "收费项目已移出类别！" };
        }

        /// <summary>
        /// Base accounts (ACCO_TYPE 0) are created with CHIT_CODE 0 and have no item row. The left
        /// join keeps them in the result, and the CASE labels them with a fixed name instead of an
        /// item name.
        /// </summary>
        private const string Accounts = "SELECT A.ACCO_CODE, A.ROOM_CODE, A.CHIT_CODE, CASE WHEN A.ACCO_TYPE=0 THEN '基本账户' ELSE I.CHIT_NAME END AS CHIT_NAME,"
            + " A.ACCO_TYPE, A.ACCO_BALANCE, A.ACCO_STAU FROM CHARGE_ACCOUNTS A LEFT JOIN CHARGE_ITEM I ON I.CHIT_CODE=A.CHIT_CODE";

        /// <summary>
        /// 房屋已开的账户
        /// </summary>
        public DataTable SeltYetChargeAccounts(int roomId)
        {
            // Ordering by ACCO_TYPE lists the base account before the item accounts.
            return DbHelper.Query(Accounts + " WHERE A.ROOM_CODE=@p0 AND A.ACCO_STAU=1 ORDER BY A.ACCO_TYPE, A.ACCO_CODE", roomId);
        }

        /// <summary>
        /// 房屋未开或已销户的账户
        /// </summary>
        public DataTable SeltNoChargeAccounts(int roomId)
        {
            return DbHelper.Query(Accounts + " WHERE A.ROOM_CODE=@p0 AND A.ACCO_STAU=0 ORDER BY A.ACCO_TYPE, A.ACCO_CODE", roomId);
        }

        /// <summary>
        /// 开户：accoCode 为逗号分隔的账户编号
        /// </summary>
        public Result ChargeAccountsAdd(string accoCode)
        {
            // The status is set to 1 whatever the account's current state, so calling this again
            // is harmless. Amounts and ledger rows are left untouched.
            foreach (string code in accoCode.Split(',').Where(s => s != ""))
                DbHelper.Execute("UPDATE CHARGE_ACCOUNTS SET ACCO_STAU=1 WHERE ACCO_CODE=@p0", code);
            return new Result { Flag = true, ErrorMsg = "开户成功！" };
        }

        public Result ChargeAccountInfoOpen(string accoCode)
        {
            return ChargeAccountsAdd(accoCode);
        }

        /// <summary>
        /// 房屋已开户、可预存的账户及余额
        /// </summary>
        public DataTable SeltExcessChargeAccounts(int roomCode)
        {
            // The accounts that can take a deposit are the same open accounts that
            // SeltYetChargeAccounts returns.
            return SeltYetChargeAccounts(roomCode);
        }

        /// <summary>
        /// 预存：每项为 "账户编号,金额"，以 ; 分隔；余额在服务器上重算
        /// </summary>
        public Result SaveChargeAccountsPrestore(string operCode, string serialNumber, string[] codeAndDeposit, string[] codeAndBalance)
        {
            // Entries drops blank and zero-amount items. Each remaining deposit adds to the
            // balance and is logged with ACUD_TYPE 1 and a cash market label.
            foreach (string[] entry in Entries(codeAndDeposit))
                Move(entry[0], decimal.Parse(entry[1]), 1, serialNumber, operCode, "现金");
            return new Result { Flag = true, ErrorMsg = "预存成功！" };
        }

        /// <summary>
        /// 退预存款：金额不能超过余额
        /// </summary>
        public Result BackChargeAccountsPrestore(string operCode, string serialNumber, string[] codeAndDeposit, string[] codeAndBalance)
        {
            List<string[]> entries = Entries(codeAndDeposit);
            // Every amount is checked against its account's current balance before any money
            // moves. If one refund is too large, none are applied; for example, a balance of 50
            // with a refund of 80 is rejected.
            if (entries.Any(e => decimal.Parse(e[1]) > Balance(e[0])))
                return new Result { Flag = false, ErrorMsg = "退费金额超过账户余额！" };
            foreach (string[] entry in entries)
                Move(entry[0], -decimal.Parse(entry[1]), 4, serialNumber, operCode, "现金");
            return new Result { Flag = true, ErrorMsg = "退费成功！" };
        }

        private static List<string[]> Entries(string[] codeAndMoney)
        {
            // An item such as "1001,200" becomes ["1001","200"]. decimal.Parse throws if the
            // amount part is missing or not a number.
            return codeAndMoney.Where(s => s.Trim() != "").Select(s => s.Split(',')).Where(e => decimal.Parse(e[1]) != 0).ToList();
        }

        private static decimal Balance(object accoCode)
        {
            // If the scalar result is null, Convert.ToDecimal returns 0, so an unknown account
            // code reads as a zero balance.
            return Convert.ToDecimal(DbHelper.Scalar("SELECT ACCO_BALANCE FROM CHARGE_ACCOUNTS WHERE ACCO_CODE=@p0", accoCode));
        }

        /// <summary>
        /// 账户余额加 money，并记一条明细
        /// </summary>
        private static void Move(object accoCode, decimal money, int acudType, string serialNumber, string operCode, string market)
        {
            // The new balance is computed here from a fresh read and rounded to 3 decimals. For
            // example, 10.5 plus -3.25 gives 7.25.
            decimal balance = Math.Round(Balance(accoCode) + money, 3);
            DbHelper.Execute("UPDATE CHARGE_ACCOUNTS SET ACCO_BALANCE=@p0 WHERE ACCO_CODE=@p1", balance, accoCode);
            // The ledger stores the absolute amount together with the resulting balance. The
            // direction is carried only by ACUD_TYPE, so a refund of 3.25 is stored as 3.25 with
            // type 4.
            DbHelper.Execute("INSERT INTO CHARGE_ACCOUNT_DETAIL (ACCO_CODE, CHIN_SEIRAL, ACUD_TYPE, ACUD_MONEY, ACUD_BALANCE, OPER_ID, ACUD_MARKET, ACUD_TIME)"
                + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, NOW())", accoCode, serialNumber, acudType, Math.Abs(money), balance, operCode, market);
        }

        /// <summary>
        /// 销户：余额转入房屋的基本账户（转出 4、转入 3），账户停用；基本账户本身不能销户
        /// </summary>
        public Result ChargeAccountClosing(string operCode, string serialNumber, int accoCode, int roomCode)
        {
            // The room's base account is looked up first. If the room has none, or the account
            // being closed is the base account itself, the call is refused with the same message.
            object baseCode = DbHelper.Scalar("SELECT ACCO_CODE FROM CHARGE_ACCOUNTS WHERE ROOM_CODE=@p0 AND ACCO_TYPE=0", roomCode);
            if (baseCode == null || Convert.ToInt32(baseCode) == accoCode)
                return new Result { Flag = false, ErrorMsg = "基本账户不能销户！" };
            decimal balance = Balance(accoCode);
            // A nonzero balance is moved out as a type 4 row and in as a type 3 row under the same
            // serial number. For example, a balance of 30 leaves this account at 0 and adds 30 to
            // the base account. A negative balance moves the same way with the signs reversed.
            if (balance != 0)
            {
                Move(accoCode, -balance, 4, serialNumber, operCode, "销户转出");
                Move(baseCode, balance, 3, serialNumber, operCode, "销户转入");
            }
            // The account is marked closed even when there was no balance to move.
            DbHelper.Execute("UPDATE CHARGE_ACCOUNTS SET ACCO_STAU=0 WHERE ACCO_CODE=@p0", accoCode);
            return new Result { Flag = true, ErrorMsg = "销户成功！" };
        }

        public Result ChargeAccountInfoClose(string operCode, string serialNumber, string accoCode, int roomCode)
        {
            foreach (string code in accoCode.Split(',').Where(s => s != ""))
            {
                // Processing stops at the first refused account; accounts closed before it stay
                // closed.
                Result result = ChargeAccountClosing(operCode, serialNumber, int.Parse(code), roomCode);
                if (!result.Flag) return result;
            }
            return new Result { Flag = true, ErrorMsg = "销户成功！" };
        }

        /// <summary>
        /// 快速开户：逗号分隔的房屋，开基本账户及其收费类别中各项目的账户
        /// </summary>
        public Result ChargeAccountInfoListOpen(string roomCodeInfo)
        {
            foreach (string room in roomCodeInfo.Split(',').Where(s => s != ""))
            {
                // Missing accounts are created first, so the update below opens the base account
                // and every item account of the room's category.
                CreateAccounts(room);
                DbHelper.Execute("UPDATE CHARGE_ACCOUNTS SET ACCO_STAU=1 WHERE ROOM_CODE=@p0", room);
            }
            return new Result { Flag = true, ErrorMsg = "快速开户成功！" };
        }

        /// <summary>
        /// 补建房屋缺少的账户：基本账户开户，收费类别中的项目账户待开
        /// </summary>
        private static void CreateAccounts(object roomCode)
        {
            // The first insert adds a base account, with CHIT_CODE 0 and status open, only if the
            // room has none; FROM DUAL lets MySQL apply the NOT EXISTS guard to a constant row.
            // The second insert adds an unopened, zero-balance item account for each item in the
            // room's current category that the room lacks. Accounts for items outside the category
            // are kept.
            DbHelper.Execute("INSERT INTO CHARGE_ACCOUNTS (ROOM_CODE, CHIT_CODE, ACCO_TYPE, ACCO_BALANCE, ACCO_STAU) SELECT @p0, 0, 0, 0, 1 FROM DUAL"
                + " WHERE NOT EXISTS (SELECT 1 FROM CHARGE_ACCOUNTS WHERE ROOM_CODE=@p0 AND ACCO_TYPE=0);"
                + " INSERT INTO CHARGE_ACCOUNTS (ROOM_CODE, CHIT_CODE, ACCO_TYPE, ACCO_BALANCE, ACCO_STAU) SELECT R.ROOM_CODE, D.CHIT_CODE, 1, 0, 0"
                + " FROM ROOMS R INNER JOIN CHARGE_TYPE_DETAIL D ON D.CHTY_CODE=R.CHTY_CODE WHERE R.ROOM_CODE=@p0"
                + " AND D.CHIT_CODE NOT IN (SELECT CHIT_CODE FROM CHARGE_ACCOUNTS WHERE ROOM_CODE=@p0 AND ACCO_TYPE=1)", roomCode);
        }

        /// <summary>
        /// 账户明细：操作员所管小区，可按房屋、流水号、类型查
        /// </summary>
        public DataSet SeltAccountsDetailInfo(Hashtable query, int pageSize)
        {
            // OPERID goes in as the first value so that the operator-area filter sees it, and
            // Filters numbers its own parameters from @p1 upward.
            List<object> values = new List<object> { query["OPERID"] };
            string where = Filters.Where(query, values, new[] { "A.ROOM_CODE", "D.CHIN_SEIRAL", "D.ACUD_TYPE" }, new string[0]);
            // Paging is keyed on ACUD_ID, and the page number comes from the indexPage form field,
            // which must parse as an integer.
            return DbHelper.Page("SELECT D.ACUD_ID, D.ACCO_CODE, A.ROOM_CODE, R.ROOM_NAME, CASE WHEN A.ACCO_TYPE=0 THEN '基本账户' ELSE I.CHIT_NAME END AS CHIT_NAME,"
                + " D.ACUD_TYPE, D.ACUD_MONEY, D.ACUD_BALANCE, D.CHIN_SEIRAL, D.ACUD_MARKET, D.ACUD_TIME, O.OPER_NAME FROM CHARGE_ACCOUNT_DETAIL D"
                + " INNER JOIN CHARGE_ACCOUNTS A ON A.ACCO_CODE=D.ACCO_CODE INNER JOIN ROOMS R ON R.ROOM_CODE=A.ROOM_CODE"
                + " INNER JOIN ROOM_UNITS U ON U.UNIT_CODE=R.UNIT_CODE INNER JOIN ROOM_BUILDINGS B ON B.BUIL_CODE=U.BUIL_CODE"
                + " LEFT JOIN CHARGE_ITEM I ON I.CHIT_CODE=A.CHIT_CODE LEFT JOIN POWER_OPERATORS O ON O.OPER_ID=D.OPER_ID"
                + " WHERE B.AREA_CODE IN " + Rooms.OperatorAreas + where, "ACUD_ID", int.Parse(query["indexPage"].ToString()), pageSize, values.ToArray());
        }

        public DataTable SeltAreaChargeType(int areaCode)
        {
            return DbHelper.Query("SELECT * FROM CHARGE_TYPE WHERE AREA_CODE=@p0 ORDER BY CHTY_CODE", areaCode);
        }

        /// <summary>
        /// 分配收费类别：objFlag 为 ROOMS、UNITS 或 BUILDINGS，roomCodeArray 为其逗号分隔的编号；并补建房屋的账户
        /// </summary>
        public Result SaveChargeTypeAssigner(string roomCodeArray, string chtyCode, string objFlag)
        {
            foreach (string code in roomCodeArray.Split(',').Where(s => s != ""))
            {
                // Rooms.Under expands each area, building or unit code into its room codes.
                foreach (string room in Rooms.Under(objFlag, code))
                {
                    DbHelper.Execute("UPDATE ROOMS SET CHTY_CODE=@p0 WHERE ROOM_CODE=@p1", chtyCode, room);
                    // After the category changes, the room receives accounts for the new
                    // category's items. Its old item accounts and their balances remain.
                    CreateAccounts(room);
                }
            }
            return new Result { Flag = true, ErrorMsg = "收费类别分配成功！" };
        }
    }
}
