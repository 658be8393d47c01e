/*
 * Formats DataTables as store text {totalProperty:N,root:[...]}, where root is a
 * Newtonsoft-serialized array of row objects whose values are all strings from Text.
 * TableToJosnStore counts the table's own rows, while TableToJosnForPage takes the total from the
 * count table that DbHelper.Page adds second.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// 表转为 {totalProperty:N,root:[...]} 格式的 json 字符串
    /// </summary>
    public class Josn
    {
        public static string TableToJosnStore(DataTable table)
        {
            // The outer braces and property names are concatenated by hand without quotes; only
            // the root array comes from the serializer.
            return "{totalProperty:" + table.Rows.Count + ",root:" + Rows(table) + "}";
        }

        /// <summary>
        /// 分页数据：表0为当页数据，表1的第一格为总条数
        /// </summary>
        public static string TableToJosnForPage(DataSet set)
        {
            return "{totalProperty:" + set.Tables[1].Rows[0][0] + ",root:" + Rows(set.Tables[0]) + "}";
        }

        private static string Rows(DataTable table)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            foreach (DataRow dr in table.Rows)
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (DataColumn dc in table.Columns)
                {
                    row[dc.ColumnName] = Text(dr[dc]);
                }
                rows.Add(row);
            }
            return JsonConvert.SerializeObject(rows);
        }

        /// <summary>
        /// 数据库值转文本，NULL 为空串
        /// </summary>
        public static string Text(object value)
        {
            if (value == null || value == DBNull.Value) return "";
            // Dates use a fixed 24-hour format and all other values use the invariant culture, so
            // output does not vary with server locale.
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
