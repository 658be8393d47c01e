/*
 * Supplies the room-to-area join chain, the operator's area filter and the tree-node column
 * mapping that the statistics queries splice into their SQL. Under uses the same pieces to list
 * the rooms below a node.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;

namespace Bll
{
    /// <summary>
    /// 房屋及其单元、楼栋、小区（别名 R、U、B、A），与房屋树的节点类型 AREAS、BUILDINGS、UNITS、ROOMS
    /// </summary>
    internal static class Rooms
    {
        /// <summary>
        /// Begins with a space and FROM so it can be appended directly after a column list; other
        /// queries strip " FROM ROOMS R" to continue the chain from a ROOMS join of their own.
        /// </summary>
        public const string Path = " FROM ROOMS R INNER JOIN ROOM_UNITS U ON U.UNIT_CODE=R.UNIT_CODE INNER JOIN ROOM_BUILDINGS B ON B.BUIL_CODE=U.BUIL_CODE"
            + " INNER JOIN ROOM_AREAS A ON A.AREA_CODE=B.AREA_CODE";

        /// <summary>
        /// 操作员（@p0）所管的小区
        /// </summary>
        public const string OperatorAreas = "(SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=@p0)";

        /// <summary>
        /// Any node type other than the three named ones, including null, maps to the room code.
        /// </summary>
        public static string NodeColumn(string nodeType)
        {
            return nodeType == "AREAS" ? "A.AREA_CODE" : nodeType == "BUILDINGS" ? "B.BUIL_CODE" : nodeType == "UNITS" ? "U.UNIT_CODE" : "R.ROOM_CODE";
        }

        /// <summary>
        /// 节点下的房屋编号
        /// </summary>
        public static List<string> Under(string nodeType, object code)
        {
            // Returns room codes as strings in code order, and an empty list when the node has no
            // rooms.
            return DbHelper.Query("SELECT R.ROOM_CODE" + Path + " WHERE " + NodeColumn(nodeType) + "=@p0 ORDER BY R.ROOM_CODE", code)
                .Rows.Cast<DataRow>().Select(r => r["ROOM_CODE"].ToString()).ToList();
        }
    }
}
