/*
 * Data access for areas, buildings, units and rooms, using DbHelper queries whose @p0, @p1 …
 * parameters are filled from the trailing arguments in order. Area-level lists pass operId first
 * so the Rooms.OperatorAreas fragment limits them to the operator's areas. Add and edit methods
 * save the row first, then the photos under its key. Speed-build inserts a building, its units and
 * its rooms in nested loops, and FindRoomsCode reports which of the given names already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BDU.BuildingManage;
using Common;

namespace Bll.BuildingManage
{
    /// <summary>
    /// 楼栋、单元、房屋
    /// </summary>
    public class BLL_BuildingManage
    {
        public string SeltUnitCode(string roomCode)
        {
            // Convert.ToString turns a null or DBNull scalar into an empty string, so an unknown
            // room gives "" instead of throwing.
            return Convert.ToString(DbHelper.Scalar("SELECT UNIT_CODE FROM ROOMS WHERE ROOM_CODE=@p0", roomCode));
        }

        public DataTable SeltAreasAndBuildings(string unitCode)
        {
            return DbHelper.Query("SELECT A.AREA_CODE, A.AREA_NAME, B.BUIL_CODE, B.BUIL_NAME FROM ROOM_UNITS U"
                + " INNER JOIN ROOM_BUILDINGS B ON B.BUIL_CODE=U.BUIL_CODE INNER JOIN ROOM_AREAS A ON A.AREA_CODE=B.AREA_CODE WHERE U.UNIT_CODE=@p0", unitCode);
        }

        public Result AddRoomBuildingsInfo<T>(T building, string[] images)
        {
            // Insert's return value is the new key the photos are stored under, so the row must be
            // inserted before the photos are saved.
            Photos.Save("ROOM_BUILDINGS_PHOTO", "BUIL_CODE", DbHelper.Insert(building), images);
            return new Result { Flag = true, ErrorMsg = "楼宇信息保存成功！" };
        }

        /// <summary>
        /// 操作员所管小区的楼栋，areaCode 为空时为全部
        /// </summary>
        public DataSet GetRoomBuildingsInfo(string areaCode, string operId, int indexPage, int pageSize)
        {
            // operId is @p0 for the OperatorAreas fragment and areaCode is @p1. "@p1=''" makes the
            // area filter a no-op for an empty code. The type joins are LEFT joins, so a building
            // with an unknown type still appears in the list.
            return DbHelper.Page("SELECT B.*, A.AREA_NAME, T.BUTY_NAME, S.STTY_NAME FROM ROOM_BUILDINGS B INNER JOIN ROOM_AREAS A ON A.AREA_CODE=B.AREA_CODE"
                + " LEFT JOIN PARAM_BUILDING_TYPE T ON T.BUTY_CODE=B.BUTY_CODE LEFT JOIN PARAM_STRUCTURE_TYPE S ON S.STTY_CODE=B.STTY_CODE"
                + " WHERE B.AREA_CODE IN " + Rooms.OperatorAreas + " AND (@p1='' OR B.AREA_CODE=@p1)", "BUIL_CODE", indexPage, pageSize, operId, areaCode);
        }

        public DataTable SeltRoomBuildingsInfoByType<T>(T building)
        {
            return DbHelper.Select(building);
        }

        public DataTable SeltRoomBuildingsPhoto(string buildCode, int count)
        {
            return Photos.Select("ROOM_BUILDINGS_PHOTO", "BUIL_CODE", buildCode, count);
        }

        public Result EditRoomBuildingsInfo(BDU_ROOM_BUILDINGS building, string[] images)
        {
            DbHelper.Update(building);
            Photos.Save("ROOM_BUILDINGS_PHOTO", "BUIL_CODE", building.BUIL_CODE, images);
            return new Result { Flag = true, ErrorMsg = "楼宇信息修改成功！" };
        }

        public Result DeltBuildInfoByType(string tableName, string primaryName, string ids)
        {
            DbHelper.Delete(tableName, primaryName, ids);
            return new Result { Flag = true, ErrorMsg = "楼宇信息删除成功！" };
        }

        public DataTable SeltRoomUnitsInfo(string buildCode)
        {
            return DbHelper.Query("SELECT * FROM ROOM_UNITS WHERE BUIL_CODE=@p0 ORDER BY UNIT_CODE", buildCode);
        }

        public Result AddRoomUnitsInfo<T>(T unit)
        {
            DbHelper.Insert(unit);
            return new Result { Flag = true, ErrorMsg = "单元信息保存成功！" };
        }

        public Result EditRoomUnitsInfo<T>(T unit)
        {
            DbHelper.Update(unit);
            return new Result { Flag = true, ErrorMsg = "单元信息修改成功！" };
        }

        public Result DeltUnitInfoByType(string tableName, string primaryName, string ids)
        {
            DbHelper.Delete(tableName, primaryName, ids);
            return new Result { Flag = true, ErrorMsg = "单元信息删除成功！" };
        }

        /// <summary>
        /// 树的下一级（NODE_ID, NODE_TEXT, NODE_TYPE）：ROOT → AREAS → BUILDINGS → UNITS → ROOMS
        /// </summary>
        public DataTable RoomsInfoViewTree(string nodeId, string nodeType, string operId)
        {
            // nodeType is the type of the node being expanded. Any other value, including null,
            // "ROOT" or "ROOMS", returns the operator's areas.
            switch (nodeType)
            {
                case "AREAS":
                    // operId comes first as @p0 for the OperatorAreas fragment and nodeId second
                    // as @p1, so an area outside the operator's set returns no buildings.
                    return DbHelper.Query("SELECT BUIL_CODE AS NODE_ID, BUIL_NAME AS NODE_TEXT, 'BUILDINGS' AS NODE_TYPE FROM ROOM_BUILDINGS WHERE AREA_CODE=@p1 AND AREA_CODE IN " + Rooms.OperatorAreas + " ORDER BY BUIL_CODE", operId, nodeId);
                case "BUILDINGS":
                    // Below area level no operator filter is applied; the parent code alone
                    // selects the rows.
                    return DbHelper.Query("SELECT UNIT_CODE AS NODE_ID, UNIT_NAME AS NODE_TEXT, 'UNITS' AS NODE_TYPE FROM ROOM_UNITS WHERE BUIL_CODE=@p0 ORDER BY UNIT_CODE", nodeId);
                case "UNITS":
                    return DbHelper.Query("SELECT ROOM_CODE AS NODE_ID, ROOM_NAME AS NODE_TEXT, 'ROOMS' AS NODE_TYPE FROM ROOMS WHERE UNIT_CODE=@p0 ORDER BY ROOM_NAME", nodeId);
                default:
                    return DbHelper.Query("SELECT AREA_CODE AS NODE_ID, AREA_NAME AS NODE_TEXT, 'AREAS' AS NODE_TYPE FROM ROOM_AREAS WHERE AREA_CODE IN " + Rooms.OperatorAreas + " ORDER BY AREA_CODE", operId);
            }
        }

        public Result AddRoomsInfo(BDU_ROOMS room, string[] images)
        {
            // As with buildings, the insert returns the ROOM_CODE that the photos are filed under.
            Photos.Save("ROOMS_PHOTO", "ROOM_CODE", DbHelper.Insert(room), images);
            return new Result { Flag = true, ErrorMsg = "套户信息保存成功！" };
        }

        /// <summary>
        /// 房屋查询：表单中有值的查询项为条件，indexPage 为页码，只查操作员所管小区
        /// </summary>
        public DataSet GetRoomsInfo(Hashtable query, int pageSize)
        {
            // OPERID is the first value, @p0, for OperatorAreas. Filters.Where gets the same list,
            // so any values it adds follow OPERID in @p numbering.
            List<object> values = new List<object> { query["OPERID"] };
            string where = " WHERE B.AREA_CODE IN " + Rooms.OperatorAreas + Filters.Where(query, values,
                new[] { "B.AREA_CODE", "B.BUIL_CODE", "R.UNIT_CODE", "R.ROTY_CODE", "R.ORTY_CODE", "R.CHTY_CODE", "R.ROOM_STATUS" }, new[] { "R.ROOM_NAME" });
            // query["indexPage"] must be present and numeric: a missing key throws on ToString,
            // and a non-number throws in int.Parse.
            return DbHelper.Page("SELECT R.*, A.AREA_NAME, B.BUIL_NAME, U.UNIT_NAME, T.ROTY_NAME, C.CHTY_NAME" + Rooms.Path
                + " LEFT JOIN PARAM_ROOM_TYPE T ON T.ROTY_CODE=R.ROTY_CODE"
                + " LEFT JOIN CHARGE_TYPE C ON C.CHTY_CODE=R.CHTY_CODE" + where,
                "ROOM_CODE", int.Parse(query["indexPage"].ToString()), pageSize, values.ToArray());
        }

        public DataTable SeltRoomsInfoByType<T>(T room)
        {
            return DbHelper.Select(room);
        }

        public DataTable SeltRoomsPhoto(string roomCode, int count)
        {
            return Photos.Select("ROOMS_PHOTO", "ROOM_CODE", roomCode, count);
        }

        public Result EditRoomsInfo(BDU_ROOMS room, string[] images)
        {
            DbHelper.Update(room);
            Photos.Save("ROOMS_PHOTO", "ROOM_CODE", room.ROOM_CODE, images);
            return new Result { Flag = true, ErrorMsg = "套户信息修改成功！" };
        }

        public Result DeltRoomInfoByType(string tableName, string primaryName, string ids)
        {
            DbHelper.Delete(tableName, primaryName, ids);
            return new Result { Flag = true, ErrorMsg = "套户信息删除成功！" };
        }

        /// <summary>
        /// 快速构建一栋楼：各单元（"n单元"）各层的房屋，房号为 层号 + 两位 ROOM_NO
        /// </summary>
        public Result RoomSpeedBuildMake(BDU_ROOMAREA area, BDU_ROOMCOUNT count, List<BDU_ROOMCONTENT> content)
        {
            // The new building's key comes back as a long and is narrowed to int for its units;
            // BUIL_FLOORS records FLOOR_COUNT.
            long builCode = DbHelper.Insert(new BDU_ROOM_BUILDINGS { AREA_CODE = area.AREA_CODE, BUIL_NAME = area.BUIL_NAME, BUTY_CODE = area.BUTY_CODE, STTY_CODE = area.STTY_CODE, BUIL_FLOORS = count.FLOOR_COUNT });
            // For example, 2 units, 6 floors and 3 content rows insert 1 building, 2 units and 2 ×
            // 6 × 3 = 36 rooms. A unit count of zero inserts only the building row.
            for (int unit = 1; unit <= count.UNIT_COUNT; unit++)
            {
                int unitCode = (int)DbHelper.Insert(new BDU_ROOM_UNITS { BUIL_CODE = (int)builCode, UNIT_NAME = unit + "单元" });
                for (int floor = 1; floor <= count.FLOOR_COUNT; floor++)
                {
                    foreach (BDU_ROOMCONTENT room in content)
                    {
                        // Room names are floor*100 + ROOM_NO, so floor 12 with ROOM_NO 3 gives
                        // "1203". Names stay distinct only while ROOM_NO is 0–99, because floor 1
                        // with 101 equals floor 2 with 1. Fields not set here, such as CHTY_CODE,
                        // stay 0.
                        DbHelper.Insert(new BDU_ROOMS { UNIT_CODE = unitCode, ROOM_NAME = (floor * 100 + room.ROOM_NO).ToString(), ROOM_FLOOR = floor,
                            ROTY_CODE = room.ROTY_CODE, ORTY_CODE = room.ORTY_CODE, ROOM_BUILD_ACREAGE = room.ROOM_BUILD_ACREAGE, ROOM_USE_ACREAGE = room.ROOM_USE_ACREAGE });
                    }
                }
            }
            return new Result { Flag = true, ErrorMsg = "小区快速构建保存成功！" };
        }

        /// <summary>
        /// 小区中已有的楼栋、单元、房屋：roomUnits 与 rooms 为逗号分隔的名称
        /// </summary>
        public DataTable FindRoomsCode(string roomAreas, string roomBuildings, string roomUnits, string rooms)
        {
            // roomAreas and roomBuildings become @p0 and @p1. In then appends the unit names and
            // room names after them, numbering from the list's count.
            List<object> values = new List<object> { roomAreas, roomBuildings };
            // Units are built before room names, so their parameters come first: "1单元,2单元" and
            // "101" give (NULL,@p2,@p3) and (NULL,@p4).
            string units = In(roomUnits, values), roomNames = In(rooms, values);
            // LEFT joins keep the building row even when no unit or room name matches, leaving the
            // U and R columns null.
            return DbHelper.Query("SELECT B.BUIL_CODE, B.BUIL_NAME, U.UNIT_NAME, R.ROOM_NAME FROM ROOM_BUILDINGS B"
                + " LEFT JOIN ROOM_UNITS U ON U.BUIL_CODE=B.BUIL_CODE AND U.UNIT_NAME IN " + units
                + " LEFT JOIN ROOMS R ON R.UNIT_CODE=U.UNIT_CODE AND R.ROOM_NAME IN " + roomNames
                + " WHERE B.AREA_CODE=@p0 AND B.BUIL_NAME=@p1 ORDER BY U.UNIT_CODE, R.ROOM_NAME", values.ToArray());
        }

        private static string In(string list, List<object> values)
        {
            // NULL seeds the list so that an empty input still yields a valid "(NULL)", which
            // matches nothing.
            List<string> names = new List<string> { "NULL" };
            // Empty pieces are skipped, so "a,,b" adds two parameters; a null list throws on
            // Split.
            foreach (string name in list.Split(',').Where(n => n != ""))
            {
                // Each name's parameter number is the value count before the name is added, which
                // keeps names and values aligned.
                names.Add("@p" + values.Count);
                values.Add(name);
            }
            return "(" + string.Join(",", names) + ")";
        }
    }
}
