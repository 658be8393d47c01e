/*
 * Handles owners and their occupancy of rooms. Saving an owner inserts the shared OWNERS row
 * first, then uses its new key for the personal or company detail row, and then links the owner to
 * a room through Join. Occupancy rows are never deleted here: moving out sets OWJO_IFNOT to 0, and
 * Join only blocks a duplicate while an active row exists. List methods combine Filters with a
 * fixed base query, and page by a key column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BDU.CustomersManage;
using Common;

namespace Bll.CustomersManage
{
    /// <summary>
    /// 业主与业主入伙
    /// </summary>
    public class BLL_CustomersManage
    {
        public DataSet GetOwnersInfo(Hashtable query, int pageSize)
        {
            // No fixed values come before the filters here, so the first condition binds @p0. The
            // WHERE 1=1 lets each filter begin with AND.
            List<object> values = new List<object>();
            string where = Filters.Where(query, values, new[] { "O.OWNE_TYPE", "O.OWNE_STATUS", "P.OWPE_SEX" }, new[] { "O.OWNE_NAME", "O.OWNE_PHONE" });
            return DbHelper.Page("SELECT O.*, P.OWPE_SEX, P.OWPE_IDCARD, C.COTY_CODE FROM OWNERS O LEFT JOIN OWNER_PEOPLE P ON P.OWNE_CODE=O.OWNE_CODE"
                + " LEFT JOIN OWNER_COMPANY C ON C.OWNE_CODE=O.OWNE_CODE WHERE 1=1" + where, "OWNE_CODE", int.Parse(query["indexPage"].ToString()), pageSize, values.ToArray());
        }

        public Result AddOwnerInfoByType(BDU_OWNERS owner, BDU_OWNER_PEOPLE people, string roomCode)
        {
            // The generated owner key is written into the detail object before it is inserted, so
            // both rows share OWNE_CODE.
            people.OWNE_CODE = (int)DbHelper.Insert(owner);
            DbHelper.Insert(people);
            Join(people.OWNE_CODE, roomCode);
            return new Result { Flag = true, ErrorMsg = "个人业主信息保存成功！" };
        }

        public Result EditOwnerInfoByType(BDU_OWNERS owner, BDU_OWNER_PEOPLE people)
        {
            DbHelper.Update(owner);
            // The detail update targets the same owner because its key is copied from the main
            // record.
            people.OWNE_CODE = owner.OWNE_CODE;
            DbHelper.Update(people);
            return new Result { Flag = true, ErrorMsg = "个人业主信息修改成功！" };
        }

        public Result AddCompanyInfoByType(BDU_OWNERS owner, BDU_OWNER_COMPANY company, string roomCode)
        {
            company.OWNE_CODE = (int)DbHelper.Insert(owner);
            DbHelper.Insert(company);
            Join(company.OWNE_CODE, roomCode);
            return new Result { Flag = true, ErrorMsg = "单位业主信息保存成功！" };
        }

        public Result EditCompanyInfoByType(BDU_OWNERS owner, BDU_OWNER_COMPANY company)
        {
            DbHelper.Update(owner);
            company.OWNE_CODE = owner.OWNE_CODE;
            DbHelper.Update(company);
            return new Result { Flag = true, ErrorMsg = "单位业主信息修改成功！" };
        }

        /// <summary>
        /// 业主入伙房屋（已在此房屋入伙的不重复）
        /// </summary>
        private static void Join(int owneCode, string roomCode)
        {
            // An empty room code means no room was chosen, so no occupancy row is written.
            if (roomCode == "") return;
            // The NOT EXISTS guard looks only at active rows (OWJO_IFNOT=1). An owner who moved
            // out of a room can therefore join it again as a new row. The join date is stored as a
            // yyyy-MM-dd string.
            DbHelper.Execute("INSERT INTO ROOM_OWNER_JOIN (OWNE_CODE, ROOM_CODE, OWJO_IFNOT, OWJO_TIME) SELECT @p0, @p1, 1, @p2 FROM DUAL"
                + " WHERE NOT EXISTS (SELECT 1 FROM ROOM_OWNER_JOIN WHERE OWNE_CODE=@p0 AND ROOM_CODE=@p1 AND OWJO_IFNOT=1)",
                owneCode, roomCode, DateTime.Now.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 业主及其个人（owneType 1）或单位资料
        /// </summary>
        public DataTable ReadOwnerInfo(string owneCode, string owneType)
        {
            // A type of "1" reads personal details; any other value reads company details. USING
            // joins on the shared OWNE_CODE column.
            return DbHelper.Query("SELECT * FROM OWNERS O LEFT JOIN " + (owneType == "1" ? "OWNER_PEOPLE" : "OWNER_COMPANY")
                + " D USING (OWNE_CODE) WHERE O.OWNE_CODE=@p0", owneCode);
        }

        /// <summary>
        /// 入伙列表：操作员所管小区的房屋
        /// </summary>
        public DataSet GetOwnerJoinInfo(Hashtable query, int pageSize)
        {
            // OPERID binds @p0 for the operator-area filter, so the form filters start at @p1.
            List<object> values = new List<object> { query["OPERID"] };
            string where = Filters.Where(query, values, new[] { "O.OWNE_TYPE", "J.OWJO_IFNOT", "J.ROOM_CODE" }, new[] { "O.OWNE_NAME", "R.ROOM_NAME" });
            // The Rooms.Path fragment supplies the area, building, unit and room aliases that the
            // selected columns and the area filter use.
            return DbHelper.Page("SELECT J.*, O.OWNE_NAME, O.OWNE_TYPE, R.ROOM_NAME, U.UNIT_NAME, B.BUIL_NAME, A.AREA_NAME" + Rooms.Path
                + " INNER JOIN ROOM_OWNER_JOIN J ON J.ROOM_CODE=R.ROOM_CODE INNER JOIN OWNERS O ON O.OWNE_CODE=J.OWNE_CODE"
                + " WHERE A.AREA_CODE IN " + Rooms.OperatorAreas + where,
                "OWJO_CODE", int.Parse(query["indexPage"].ToString()), pageSize, values.ToArray());
        }

        public Result AddOwnerJoinInfoByType(BDU_ROOM_OWNER_JOIN join)
        {
            DbHelper.Insert(join);
            return new Result { Flag = true, ErrorMsg = "业主入伙信息保存成功！" };
        }

        public Result SaveOwnerJoinInfoSpeed(string[] roomCodes, string owneCode)
        {
            foreach (string roomCode in roomCodes)
            {
                // The owner code is parsed for each room; empty room codes are skipped inside
                // Join.
                Join(int.Parse(owneCode), roomCode);
            }
            return new Result { Flag = true, ErrorMsg = "业主快速入伙信息保存成功！" };
        }

        /// <summary>
        /// 业主入伙树节点下的全部房屋：roomCodeArray 为 "业主编号,节点类型,节点编号"（AREAS、BUILDINGS、UNITS、ROOMS）
        /// </summary>
        public Result SaveOwnerJoinInfoTreeSpeed(string roomCodeArray)
        {
            // The parts are taken as owner code, node type and node code in that order. Fewer than
            // three comma-separated parts cause an index exception.
            string[] parts = roomCodeArray.Split(',');
            foreach (string room in Rooms.Under(parts[1], parts[2]))
            {
                Join(int.Parse(parts[0]), room);
            }
            return new Result { Flag = true, ErrorMsg = "业主快速入伙信息保存成功！" };
        }

        public DataTable ReadOwnerJoinInfo(string owjoCode)
        {
            return DbHelper.Query("SELECT J.*, O.OWNE_NAME, R.ROOM_NAME FROM ROOM_OWNER_JOIN J INNER JOIN OWNERS O ON O.OWNE_CODE=J.OWNE_CODE"
                + " INNER JOIN ROOMS R ON R.ROOM_CODE=J.ROOM_CODE WHERE J.OWJO_CODE=@p0", owjoCode);
        }

        public Result EditOwnerJoinInfoByType(BDU_ROOM_OWNER_JOIN join)
        {
            DbHelper.Update(join);
            return new Result { Flag = true, ErrorMsg = "业主入伙信息修改成功！" };
        }

        /// <summary>
        /// 迁出
        /// </summary>
        public Result OwnerJoinInfoDelt(string owjoCode, string owneCode)
        {
            // The row changes only if both the join code and the owner code match it.
            DbHelper.Execute("UPDATE ROOM_OWNER_JOIN SET OWJO_IFNOT=0 WHERE OWJO_CODE=@p0 AND OWNE_CODE=@p1", owjoCode, owneCode);
            return new Result { Flag = true, ErrorMsg = "业主已迁出！" };
        }

        /// <summary>
        /// 房屋是否有入伙中的业主
        /// </summary>
        public string OwnerJoinPresent(string roomCode)
        {
            // Returns "roomJoinFlag:1" when at least one active occupant exists and
            // "roomJoinFlag:0" otherwise.
            return "roomJoinFlag:" + (Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM ROOM_OWNER_JOIN WHERE ROOM_CODE=@p0 AND OWJO_IFNOT=1", roomCode)) > 0 ? 1 : 0);
        }

        /// <summary>
        /// 业主从全部房屋迁出，并删除业主
        /// </summary>
        public Result RowOwnersInfoDelt(string owneCode)
        {
            // Occupancy rows are kept as history with OWJO_IFNOT=0; only the OWNERS row itself is
            // deleted.
            DbHelper.Execute("UPDATE ROOM_OWNER_JOIN SET OWJO_IFNOT=0 WHERE OWNE_CODE=@p0; DELETE FROM OWNERS WHERE OWNE_CODE=@p0", owneCode);
            return new Result { Flag = true, ErrorMsg = "业主已迁出并删除！" };
        }
    }
}
