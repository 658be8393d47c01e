/*
 * Builds the optional AND clauses for list pages from the form values. It numbers the placeholders
 * after any values the caller has already queued, so base-query parameters and filters share one
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bll
{
    /// <summary>
    /// 查询页面的条件
    /// </summary>
    internal static class Filters
    {
        /// <summary>
        /// 表单中有值的查询项：列 "别名.列名" 对应表单项 "列名"，equal 为等于，like 为包含；值依次加入 values（@p 编号接着排）
        /// </summary>
        public static string Where(Hashtable query, List<object> values, string[] equal, string[] like)
        {
            string where = "";
            foreach (string column in equal.Concat(like))
            {
                object value = query[column.Substring(column.IndexOf('.') + 1)];
                if (value != null && value.ToString() != "")
                {
                    where += " AND " + column + (like.Contains(column) ? " LIKE CONCAT('%',@p" + values.Count + ",'%')" : "=@p" + values.Count);
                    values.Add(value);
                }
            }
            return where;
        }
    }
}
