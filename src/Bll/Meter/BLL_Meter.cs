/*
 * Manages meter types, meter objects, meter templates and their detail lines, the meters assigned
 * to rooms, and monthly readings. The constant SQL fragments join each meter to its room path,
 * lookups and current occupant, and the list and detail queries reuse them. A meter with status
 * '4' counts as replaced: listing, bulk editing and monthly usage skip it. Readings are stored
 * once per meter per month, as yyyy-MM text; the insert path turns a second save for the same
 * month into an update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BDU.Meter;
using Common;

namespace Bll.Meter
{
    /// <summary>
    /// 表计：类型、对象、模板、分配到房屋的表具与每月用量
    /// </summary>
    public class BLL_Meter
    {
        /// <summary>
        /// Adds the meter and its lookups to the room path. The owner join uses only active
        /// occupancy rows, and each active owner of a room yields its own result row.
        /// </summary>
        private const string MeterRooms = Rooms.Path + " INNER JOIN METER_ASSIGN M ON M.ROOM_CODE=R.ROOM_CODE"
            + " LEFT JOIN METER_TYPE T ON T.METY_CODE=M.METY_CODE LEFT JOIN METER_OBJECTS O ON O.MEOB_CODE=M.MEOB_CODE"
            + " LEFT JOIN METER_MOULD_DETAIL D ON D.DETAIL_CODE=M.DETAIL_CODE LEFT JOIN PARAM_SITE_TYPE S ON S.SITY_CODE=M.SITY_CODE"
            + " LEFT JOIN ROOM_OWNER_JOIN J ON J.ROOM_CODE=M.ROOM_CODE AND J.OWJO_IFNOT=1 LEFT JOIN OWNERS W ON W.OWNE_CODE=J.OWNE_CODE";

        private const string MeterColumns = "SELECT M.*, A.AREA_CODE, A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME, W.OWNE_NAME, T.METY_NAME, T.METY_TYPE,"
            + " O.MEOB_NAME, D.MEMO_CODE, D.MEMD_NAME, S.SITY_NAME";

        /// <summary>
        /// Wraps a success message in a Result; every caller passes a flag of true.
        /// </summary>
        private static Result Done(string message)
        {
            return new Result { Flag = true, ErrorMsg = message };
        }

        /// <summary>
        /// 表具列表：操作员所管小区，可按表类型、是否远传、表号、房号查
        /// </summary>
        public DataSet GetMeterAssignInfo(Hashtable query, int indexPage, int pageSize)
        {
            // OPERID is @p0 for the area filter, and the form filters start at @p1.
            List<object> values = new List<object> { query["OPERID"] };
            string where = Filters.Where(query, values, new[] { "M.METY_CODE", "M.MEAS_IS_REMOTE", "M.MEAS_CODE", "A.AREA_CODE", "M.MEAS_METER_STATUS" }, new[] { "R.ROOM_NAME" });
            return DbHelper.Page(MeterColumns + MeterRooms + " WHERE A.AREA_CODE IN " + Rooms.OperatorAreas + where, "MEAS_ID", indexPage, pageSize, values.ToArray());
        }

        public DataTable Meter_Moulds_Data(string areaCode)
        {
            return DbHelper.Query("SELECT MEMO_CODE, MEMO_NAME, AREA_CODE FROM METER_MOULDS WHERE AREA_CODE=@p0 ORDER BY MEMO_CODE", areaCode);
        }

        public DataTable Param_Site_Type_Data()
        {
            return DbHelper.Query("SELECT SITY_CODE, SITY_NAME FROM PARAM_SITE_TYPE ORDER BY SITY_CODE");
        }

        public DataTable Meter_Mould_Detail_List(string detailCode)
        {
            return DbHelper.Query("SELECT * FROM METER_MOULD_DETAIL WHERE DETAIL_CODE=@p0", detailCode);
        }

        public DataTable Meter_Mould_Detail_Data(string memoCode)
        {
            return DbHelper.Query("SELECT DETAIL_CODE, MEMD_NAME, METY_CODE, MEOB_CODE FROM METER_MOULD_DETAIL WHERE MEMO_CODE=@p0 ORDER BY DETAIL_CODE", memoCode);
        }

        public DataTable Meter_Moulds_List(string memoCode)
        {
            return DbHelper.Query("SELECT * FROM METER_MOULDS WHERE MEMO_CODE=@p0", memoCode);
        }

        public Result Meter_Moulds_Add(string memoName, string areaCode)
        {
            DbHelper.Execute("INSERT INTO METER_MOULDS (MEMO_NAME, AREA_CODE) VALUES (@p0, @p1)", memoName, areaCode);
            return Done("表模板保存成功！");
        }

        /// <summary>
        /// 删除模板及其明细；有表具用着它的明细时不删
        /// </summary>
        public Result Meter_Moulds_Del(string memoCode)
        {
            // The check counts meters that use any detail line of this template. Only when there
            // are none are the detail lines and then the template deleted, in one command.
            if (Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM METER_ASSIGN M INNER JOIN METER_MOULD_DETAIL D ON D.DETAIL_CODE=M.DETAIL_CODE WHERE D.MEMO_CODE=@p0", memoCode)) > 0)
                return new Result { Flag = false, ErrorMsg = "表模板已被表具使用，不能删除！" };
            DbHelper.Execute("DELETE FROM METER_MOULD_DETAIL WHERE MEMO_CODE=@p0; DELETE FROM METER_MOULDS WHERE MEMO_CODE=@p0", memoCode);
            return Done("表模板删除成功！");
        }

        public Result Meter_Mould_Detail_Add(string memoCode, string metyCode, string meobCode, string memdName)
        {
            DbHelper.Execute("INSERT INTO METER_MOULD_DETAIL (MEMO_CODE, METY_CODE, MEOB_CODE, MEMD_NAME) VALUES (@p0, @p1, @p2, @p3)", memoCode, metyCode, meobCode, memdName);
            return Done("表模板明细保存成功！");
        }

        public Result Meter_Mould_Detail_Del(string detailCode)
        {
            if (Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM METER_ASSIGN WHERE DETAIL_CODE=@p0", detailCode)) > 0)
                return new Result { Flag = false, ErrorMsg = "表模板明细已被表具使用，不能删除！" };
            DbHelper.Execute("DELETE FROM METER_MOULD_DETAIL WHERE DETAIL_CODE=@p0", detailCode);
            return Done("表模板明细删除成功！");
        }

        public DataTable Meter_Type_Data()
        {
            // METER_TYPE.METY_TYPE holds a meter-object code, which is why it is joined to
            // MEOB_CODE.
            return DbHelper.Query("SELECT T.*, O.MEOB_NAME FROM METER_TYPE T LEFT JOIN METER_OBJECTS O ON O.MEOB_CODE=T.METY_TYPE ORDER BY T.METY_CODE");
        }

        public DataTable Meter_Type_Data(string metyCode)
        {
            return DbHelper.Query("SELECT T.*, O.MEOB_NAME FROM METER_TYPE T LEFT JOIN METER_OBJECTS O ON O.MEOB_CODE=T.METY_TYPE WHERE T.METY_CODE=@p0", metyCode);
        }

        public string Meter_Type_Add(Meter_Type type)
        {
            // The third argument names the key column for the insert.
            DbHelper.Insert("METER_TYPE", type, "METY_CODE");
            return "表类型保存成功！";
        }

        /// <summary>
        /// 只改型号、规格、倍率与量程；编号、名称、类型不改
        /// </summary>
        public string Meter_Type_Edit(Meter_Type type)
        {
            type.METY_NAME = type.METY_TYPE = null;
            DbHelper.Update("METER_TYPE", type, "METY_CODE");
            return "表类型修改成功！";
        }

        public string Meter_Type_Del(string metyCode)
        {
            // The two counts are added, so a type used by either a template line or a meter is
            // kept.
            if (Convert.ToInt32(DbHelper.Scalar("SELECT (SELECT COUNT(*) FROM METER_MOULD_DETAIL WHERE METY_CODE=@p0) + (SELECT COUNT(*) FROM METER_ASSIGN WHERE METY_CODE=@p0)", metyCode)) > 0)
                return "表类型已被使用，不能删除！";
            DbHelper.Execute("DELETE FROM METER_TYPE WHERE METY_CODE=@p0", metyCode);
            return "表类型删除成功！";
        }

        public DataTable Meter_Objects_Data()
        {
            return DbHelper.Query("SELECT MEOB_CODE, MEOB_NAME FROM METER_OBJECTS ORDER BY MEOB_CODE");
        }

        public DataTable Meter_Objects_Data(string meobCode)
        {
            return DbHelper.Query("SELECT MEOB_CODE, MEOB_NAME FROM METER_OBJECTS WHERE MEOB_CODE=@p0", meobCode);
        }

        public string Meter_Objects_Add(Meter_Objects obj)
        {
            DbHelper.Insert("METER_OBJECTS", obj, null);
            return "表计对象保存成功！";
        }

        public string Meter_Objects_Del(string meobCode)
        {
            // A meter object can be referenced from three places: a meter type's METY_TYPE, a
            // template line or an assigned meter. Any reference blocks the delete.
            if (Convert.ToInt32(DbHelper.Scalar("SELECT (SELECT COUNT(*) FROM METER_TYPE WHERE METY_TYPE=@p0) + (SELECT COUNT(*) FROM METER_MOULD_DETAIL WHERE MEOB_CODE=@p0)"
                + " + (SELECT COUNT(*) FROM METER_ASSIGN WHERE MEOB_CODE=@p0)", meobCode)) > 0)
                return "表计对象已被使用，不能删除！";
            DbHelper.Execute("DELETE FROM METER_OBJECTS WHERE MEOB_CODE=@p0", meobCode);
            return "表计对象删除成功！";
        }

        /// <summary>
        /// 给房屋（逗号分隔）装表，表号（若有）从 MEAS_CODE 起逐个加一；MEAS_ID 不空时为换表：原表改为旧表
        /// </summary>
        public Result Meter_Assign_Add(Meter_Assign meter)
        {
            // When replacing a meter, the old meter is marked '4' before the new ones are
            // inserted, which removes it from current listings and usage entry.
            if (!string.IsNullOrEmpty(meter.MEAS_ID))
                DbHelper.Execute("UPDATE METER_ASSIGN SET MEAS_METER_STATUS='4' WHERE MEAS_ID=@p0", meter.MEAS_ID);
            AddToRooms(meter, meter.ROOM_CODE.Split(',').Where(r => r != ""));
            return Done("表具保存成功！");
        }

        private static void AddToRooms(Meter_Assign meter, IEnumerable<string> rooms)
        {
            long code;
            // If MEAS_CODE is numeric, each room gets the next number. For example, "1001" for
            // rooms 5, 6 and 7 gives 1001, 1002 and 1003. Otherwise every room gets the same
            // MEAS_CODE text.
            bool numbered = long.TryParse(meter.MEAS_CODE, out code);
            foreach (string room in rooms)
            {
                // The one meter object is reused for every room. MEAS_ID is cleared each time so
                // that every insert creates a new row. After the loop, the object holds the last
                // room and code.
                meter.MEAS_ID = null;
                meter.ROOM_CODE = room;
                if (numbered) meter.MEAS_CODE = (code++).ToString();
                DbHelper.Insert("METER_ASSIGN", meter, "MEAS_ID");
            }
        }

        /// <summary>
        /// 给树节点（objFlag 为 AREAS、BUILDINGS、UNITS、ROOMS，meter.ROOM_CODE 为节点编号）下的每间房屋装表
        /// </summary>
        public Result MeterAssignAllAddRun(string objFlag, Meter_Assign meter)
        {
            // Rooms.Under expands the node into its rooms, and every room gets the same
            // numbered-code treatment as in Meter_Assign_Add.
            AddToRooms(meter, Rooms.Under(objFlag, meter.ROOM_CODE));
            return Done("表具批量增加成功！");
        }

        /// <summary>
        /// 删除这些房屋中用此模板明细的表具
        /// </summary>
        public Result Meter_Assign_Del(string roomCodes, string detailCode)
        {
            foreach (string room in roomCodes.Split(',').Where(r => r != ""))
                DbHelper.Execute("DELETE FROM METER_ASSIGN WHERE ROOM_CODE=@p0 AND DETAIL_CODE=@p1", room, detailCode);
            return Done("表具批量删除成功！");
        }

        public Result Meter_Assign_Del(string measId)
        {
            DbHelper.Execute("DELETE FROM METER_ASSIGN WHERE MEAS_ID=@p0", measId);
            return Done("表具删除成功！");
        }

        /// <summary>
        /// 批量修改这些房屋中用原模板明细的表具（旧表不改）
        /// </summary>
        public Result Meter_Assign_Edit(Meter_Assign meter, string roomCodes, string oldDetailCode)
        {
            foreach (string room in roomCodes.Split(',').Where(r => r != ""))
            {
                // Only meters that are not replaced are matched. The shared meter object is
                // pointed at each MEAS_ID in turn, and the same field values are written to each
                // one.
                foreach (DataRow row in DbHelper.Query("SELECT MEAS_ID FROM METER_ASSIGN WHERE ROOM_CODE=@p0 AND DETAIL_CODE=@p1 AND MEAS_METER_STATUS<>'4'", room, oldDetailCode).Rows)
                {
                    meter.MEAS_ID = row["MEAS_ID"].ToString();
                    DbHelper.Update("METER_ASSIGN", meter, "MEAS_ID");
                }
            }
            return Done("表具批量修改成功！");
        }

        public Result Meter_Assign_Edit(Meter_Assign meter)
        {
            DbHelper.Update("METER_ASSIGN", meter, "MEAS_ID");
            return Done("表具修改成功！");
        }

        /// <summary>
        /// 表号范围内已有表具（旧表也算）时为 ERROR
        /// </summary>
        public string FIND_MEAS_CODE(int start, int end)
        {
            // The range is inclusive and covers replaced meters too. For example, 1001 to 1003
            // reports ERROR if any of those three codes is already in use.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM METER_ASSIGN WHERE MEAS_CODE BETWEEN @p0 AND @p1", start, end)) > 0 ? "ERROR" : "OK";
        }

        public DataTable Meter_Assign_Data_Meas_ID(string measId)
        {
            return DbHelper.Query(MeterColumns + MeterRooms + " WHERE M.MEAS_ID=@p0", measId);
        }

        public DataTable Meter_Assign_Data_Room(string roomCode)
        {
            return DbHelper.Query(MeterColumns + MeterRooms + " WHERE M.ROOM_CODE=@p0 ORDER BY M.MEAS_ID", roomCode);
        }

        public DataTable Meter_Assign_Data_Unit(string unitCode)
        {
            return DbHelper.Query(MeterColumns + MeterRooms + " WHERE R.UNIT_CODE=@p0 ORDER BY M.MEAS_ID", unitCode);
        }

        public DataTable Meter_Assign_Data_Buil(string builCode)
        {
            return DbHelper.Query(MeterColumns + MeterRooms + " WHERE U.BUIL_CODE=@p0 ORDER BY M.MEAS_ID", builCode);
        }

        public DataTable Meter_Assign_Data_Owners(string owneCode)
        {
            // Only meters in rooms the owner currently occupies are returned, because the owner
            // join uses only active rows.
            return DbHelper.Query(MeterColumns + MeterRooms + " WHERE W.OWNE_CODE=@p0 ORDER BY M.MEAS_ID", owneCode);
        }

        public string Meter_Assign_STATUS(string measId)
        {
            // Convert.ToString returns an empty string when no meter matches.
            return Convert.ToString(DbHelper.Scalar("SELECT MEAS_METER_STATUS FROM METER_ASSIGN WHERE MEAS_ID=@p0", measId));
        }

        public DataTable Room_Areas_Data_New(string operId)
        {
            return DbHelper.Query("SELECT AREA_CODE, AREA_NAME FROM ROOM_AREAS WHERE AREA_CODE IN " + Rooms.OperatorAreas + " ORDER BY AREA_CODE", operId);
        }

        public DataTable Room_Areas_Data(string areaCode)
        {
            return DbHelper.Query("SELECT AREA_CODE, AREA_NAME FROM ROOM_AREAS WHERE AREA_CODE=@p0", areaCode);
        }

        /// <summary>
        /// 月份统一为 yyyy-MM（也收 yyyyMM）
        /// </summary>
        private static string Period(string period)
        {
            // A six-character value such as YYYYMM becomes YYYY-MM; any other length is returned
            // unchanged.
            return period.Length == 6 ? period.Substring(0, 4) + "-" + period.Substring(4) : period;
        }

        private static string ThisMonth
        {
            // Uses the server clock, so the current month for new readings follows the server's
            // date.
            get { return DateTime.Now.ToString("yyyy-MM"); }
        }

        /// <summary>
        /// 树节点（AREAS、BUILDINGS、UNITS、ROOMS）下在用的表具及本月用量，可按业主、表类型、用量状态查
        /// </summary>
        public DataSet SeltMeterDesageData(string nodeId, string nodeType, string owneName, string metyCode, string meodStatus, string operId, int indexPage, int pageSize)
        {
            // The parameters are: @p0 operator, @p1 current month, then the node, owner name,
            // meter type and status filters, each turned off by an empty string. NodeColumn picks
            // the column that the node code is compared with. The start reading uses this month's
            // row if there is one, otherwise the meter's latest end reading, otherwise its initial
            // reading. Sorting yyyy-MM text in descending order gives the latest month. With no
            // row for this month, the usage values show 0 and the status shows 1.
            return DbHelper.Page("SELECT M.MEAS_ID, M.MEAS_CODE, M.MEAS_IS_REMOTE, A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME, W.OWNE_NAME, T.METY_NAME, D.MEMD_NAME,"
                + " COALESCE(G.MEDO_ID,'') AS MEDO_ID, COALESCE(G.MEDO_START_NUM, (SELECT L.MEOD_END_NUM FROM METER_DOSAGE L WHERE L.MEAS_ID=M.MEAS_ID ORDER BY L.MEOD_TIME DESC LIMIT 1), M.MEAS_INIT_READ_NUM) AS MEDO_START_NUM,"
                + " COALESCE(G.MEOD_END_NUM,'') AS MEOD_END_NUM, COALESCE(G.MEOD_TOP_DOSAGE,0) AS MEOD_TOP_DOSAGE, COALESCE(G.MEOD_PEAK_DOSAGE,0) AS MEOD_PEAK_DOSAGE,"
                + " COALESCE(G.MEOD_FLAT_DOSAGE,0) AS MEOD_FLAT_DOSAGE, COALESCE(G.MEOD_VALLEY_DOSAGE,0) AS MEOD_VALLEY_DOSAGE, COALESCE(G.MEOD_STATUS,1) AS MEOD_STATUS,"
                + " COALESCE(G.MEOD_SOURCE_TYPE,'') AS MEOD_SOURCE_TYPE, COALESCE(G.MEOD_MARKET,'') AS MEOD_MARKET"
                + MeterRooms + " LEFT JOIN METER_DOSAGE G ON G.MEAS_ID=M.MEAS_ID AND G.MEOD_TIME=@p1"
                + " WHERE A.AREA_CODE IN " + Rooms.OperatorAreas + " AND M.MEAS_METER_STATUS<>'4' AND (@p2='' OR " + Rooms.NodeColumn(nodeType) + "=@p2)"
                + " AND (@p3='' OR W.OWNE_NAME LIKE CONCAT('%',@p3,'%')) AND (@p4='' OR M.METY_CODE=@p4) AND (@p5='' OR COALESCE(G.MEOD_STATUS,1)=@p5)",
                "MEAS_ID", indexPage, pageSize, operId, ThisMonth, nodeId, owneName, metyCode, meodStatus);
        }

        /// <summary>
        /// 用量表格中保存：没有 MEDO_ID 时为本月新增
        /// </summary>
        public Result MeterDosagePageSave(Meter_Dosage dosage)
        {
            // Saves from the usage grid always go to the current month, whatever month the input
            // carries.
            dosage.MEOD_TIME = ThisMonth;
            // The message from the insert or update is wrapped as a successful Result.
            return Done(string.IsNullOrEmpty(dosage.MEDO_ID) ? Meter_Dosage_Insert(dosage) : Meter_Dosage_UpDate(dosage));
        }

        public DataTable Meter_Dosage_Data(string measId, string period)
        {
            return DbHelper.Query("SELECT * FROM METER_DOSAGE WHERE MEAS_ID=@p0 AND MEOD_TIME=@p1", measId, Period(period));
        }

        /// <summary>
        /// 没有本月用量时的默认读数（kind 1 起数，2 止数）：上次的止数，没有则为初始读数
        /// </summary>
        public decimal Meter_Dosage_Max_Data(string measId, int kind)
        {
            // The latest reading is chosen by sorting months as zero-padded yyyy-MM text. If the
            // meter has no readings, the initial reading is used, then 0.
            return Convert.ToDecimal(DbHelper.Scalar("SELECT COALESCE((SELECT MEOD_END_NUM FROM METER_DOSAGE WHERE MEAS_ID=@p0 ORDER BY MEOD_TIME DESC LIMIT 1),"
                + " (SELECT MEAS_INIT_READ_NUM FROM METER_ASSIGN WHERE MEAS_ID=@p0), 0)", measId));
        }

        public int Meter_Dosage_Max_ID()
        {
            // The next id is the current maximum plus one, so an empty table yields 1.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COALESCE(MAX(MEDO_ID),0)+1 FROM METER_DOSAGE"));
        }

        /// <summary>
        /// 新增用量；此表此月已有一条时改那一条
        /// </summary>
        public string Meter_Dosage_Insert(Meter_Dosage dosage)
        {
            dosage.MEOD_TIME = Period(dosage.MEOD_TIME);
            if (string.IsNullOrEmpty(dosage.MEOD_INPUT_TIME)) dosage.MEOD_INPUT_TIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The month is normalized before the lookup, so YYYYMM and YYYY-MM inputs find the
            // same existing row. Finding one turns the insert into an update, which keeps one row
            // per meter per month.
            object existing = DbHelper.Scalar("SELECT MEDO_ID FROM METER_DOSAGE WHERE MEAS_ID=@p0 AND MEOD_TIME=@p1", dosage.MEAS_ID, dosage.MEOD_TIME);
            if (existing != null)
            {
                dosage.MEDO_ID = existing.ToString();
                return Meter_Dosage_UpDate(dosage);
            }
            // A new id is generated only if the caller did not supply one.
            if (string.IsNullOrEmpty(dosage.MEDO_ID)) dosage.MEDO_ID = Meter_Dosage_Max_ID().ToString();
            DbHelper.Insert("METER_DOSAGE", dosage, "MEDO_ID");
            return "表用量保存成功！";
        }

        public string Meter_Dosage_UpDate(Meter_Dosage dosage)
        {
            // The month is normalized here too, because callers can reach the update directly,
            // without going through the insert.
            dosage.MEOD_TIME = Period(dosage.MEOD_TIME);
            DbHelper.Update("METER_DOSAGE", dosage, "MEDO_ID");
            return "表用量修改成功！";
        }
    }
}
