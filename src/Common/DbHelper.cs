/*
 * Runs parameterised SQL against MySQL and maps entities to rows by reflection. Every helper opens
 * its own connection through Open, which also sets the session's sql_mode, and disposes it when
 * done. Command binds the values array to @p0, @p1 … by position, so SQL text must number its
 * placeholders to match. Insert and Update build column lists from an entity's string and
 * value-type properties, and their one-argument overloads take table and key from TableOf and
 * KeyOf. ToList goes the other way, copying columns into properties of the same name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MySqlConnector;

namespace Common
{
    /// <summary>
    /// 数据访问：参数化 SQL（@p0、@p1 ...）与按实体反射的增改
    /// </summary>
    public static class DbHelper
    {
        public static MySqlConnection Open()
        {
            MySqlConnection conn = new MySqlConnection(PubConstant.ConnectionString);
            conn.Open();
            // The mode is a per-session setting, so it is set on each new connection before any
            // caller's SQL runs on it.
            using (MySqlCommand cmd = new MySqlCommand("SET sql_mode='MSSQL'", conn))
            {
                cmd.ExecuteNonQuery();
            }
            return conn;
        }

        private static MySqlCommand Command(MySqlConnection conn, string sql, object[] values)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                // Placeholder names come from array position, so values[0] binds to @p0; a null
                // value is sent as DBNull so it reaches SQL as NULL.
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }

        public static DataTable Query(string sql, params object[] values)
        {
            using (MySqlConnection conn = Open())
            using (MySqlDataAdapter da = new MySqlDataAdapter(Command(conn, sql, values)))
            {
                DataTable table = new DataTable();
                da.Fill(table);
                return table;
            }
        }

        public static int Execute(string sql, params object[] values)
        {
            using (MySqlConnection conn = Open())
            {
                return Command(conn, sql, values).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection conn = Open())
            {
                return Command(conn, sql, values).ExecuteScalar();
            }
        }

        /// <summary>
        /// 分页查询：表0为第 indexPage 页（从1起）的数据，表1为总条数
        /// </summary>
        public static DataSet Page(string sql, string orderBy, int indexPage, int pageSize, params object[] values)
        {
            DataSet set = new DataSet();
            // Limit and offset are appended after the caller's values so their placeholders follow
            // on: with two values, page 3 and size 20, @p2=20 and @p3=(3-1)*20=40; a page below 1
            // is treated as page 1.
            object[] pageValues = values.Concat(new object[] { pageSize, (Math.Max(indexPage, 1) - 1) * pageSize }).ToArray();
            // The caller's SQL is wrapped as a derived table so ordering, paging and counting all
            // apply to its whole result; orderBy is concatenated as text rather than bound.
            set.Tables.Add(Query("SELECT * FROM (" + sql + ") T ORDER BY " + orderBy + " LIMIT @p" + values.Length + " OFFSET @p" + (values.Length + 1), pageValues));
            // The count query binds only the caller's values, without the two paging ones.
            set.Tables.Add(Query("SELECT COUNT(*) FROM (" + sql + ") T", values));
            return set;
        }

        /// <summary>
        /// 行转为实体，列名即属性名，文本属性的 NULL 为空串
        /// </summary>
        public static List<T> ToList<T>(DataTable table) where T : new()
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in table.Rows)
            {
                T item = new T();
                // Only properties with a column of the same name are set; columns without a
                // property are ignored.
                foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => table.Columns.Contains(p.Name)))
                {
                    // String properties go through Josn.Text, so NULL becomes an empty string and
                    // dates get its fixed format; other properties keep their default on NULL and
                    // are otherwise converted with the invariant culture.
                    if (p.PropertyType == typeof(string))
                        p.SetValue(item, Josn.Text(dr[p.Name]), null);
                    else if (dr[p.Name] != DBNull.Value)
                        p.SetValue(item, Convert.ChangeType(dr[p.Name], p.PropertyType, CultureInfo.InvariantCulture), null);
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 实体中对应列的属性：文本与数值
        /// </summary>
        private static IEnumerable<PropertyInfo> Columns(object entity)
        {
            // Only value types and strings count as columns, so any other reference-typed property
            // is left out of inserts and updates.
            return entity.GetType().GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string));
        }

        private static bool IsEmpty(object value)
        {
            // For example a key of null, "" or an int 0 counts as empty, while "0" as a string or
            // an int 5 does not.
            return value == null || value.ToString() == "" || (value is int && (int)value <= 0);
        }

        /// <summary>
        /// 插入实体的非空属性；主键为空时由数据库生成，返回新主键
        /// </summary>
        public static long Insert(string table, object entity, string key)
        {
            // Null properties are skipped so the database applies its defaults, and the key column
            // is dropped when IsEmpty says so, letting the database generate it; a non-empty key
            // is inserted as given.
            List<PropertyInfo> props = Columns(entity)
                .Where(p => p.GetValue(entity, null) != null && !(p.Name == key && IsEmpty(p.GetValue(entity, null)))).ToList();
            string sql = "INSERT INTO " + table + " (" + string.Join(",", props.Select(p => p.Name)) + ") VALUES ("
                + string.Join(",", props.Select((p, i) => "@p" + i)) + "); SELECT LAST_INSERT_ID();";
            // The INSERT returns no result set, so ExecuteScalar reads the LAST_INSERT_ID row,
            // which comes from the same connection and so reports this insert's generated id.
            return Convert.ToInt64(Scalar(sql, props.Select(p => p.GetValue(entity, null)).ToArray()));
        }

        /// <summary>
        /// 按主键更新实体的非空属性
        /// </summary>
        public static int Update(string table, object entity, string key)
        {
            // Every non-null property except the key is written: a null leaves its column
            // unchanged, while an empty string overwrites it.
            List<PropertyInfo> props = Columns(entity)
                .Where(p => p.Name != key && p.GetValue(entity, null) != null).ToList();
            // The key takes the placeholder after the last column: with three columns set, SET
            // uses @p0 to @p2 and WHERE uses @p3.
            string sql = "UPDATE " + table + " SET " + string.Join(",", props.Select((p, i) => p.Name + "=@p" + i))
                + " WHERE " + key + "=@p" + props.Count;
            return Execute(sql, props.Select(p => p.GetValue(entity, null)).Concat(new[] { entity.GetType().GetProperty(key).GetValue(entity, null) }).ToArray());
        }
    
        /// <summary>
        /// 实体对应的表：类名去掉 BDU_
        /// </summary>
        public static string TableOf(Type type)
        {
            // For example a type named BDU_ROLES maps to table ROLES; other type names are used
            // unchanged.
            return type.Name.StartsWith("BDU_") ? type.Name.Substring(4) : type.Name;
        }

        /// <summary>
        /// 实体的主键：标有 [Primary] 的属性
        /// </summary>
        public static string KeyOf(Type type)
        {
            // First throws InvalidOperationException when no property carries [Primary]; with
            // several, whichever GetProperties returns first is used.
            return type.GetProperties().First(p => p.IsDefined(typeof(PrimaryAttribute), false)).Name;
        }

        public static long Insert(object entity)
        {
            return Insert(TableOf(entity.GetType()), entity, KeyOf(entity.GetType()));
        }

        public static int Update(object entity)
        {
            return Update(TableOf(entity.GetType()), entity, KeyOf(entity.GetType()));
        }

        /// <summary>
        /// 按实体主键查一行
        /// </summary>
        public static DataTable Select(object entity)
        {
            string key = KeyOf(entity.GetType());
            return Query("SELECT * FROM " + TableOf(entity.GetType()) + " WHERE " + key + "=@p0", entity.GetType().GetProperty(key).GetValue(entity, null));
        }

        /// <summary>
        /// 删除主键在 ids（逗号分隔）中的行
        /// </summary>
        public static int Delete(string table, string key, string ids)
        {
            // Ids are trimmed and blanks dropped, so "3, ,5," deletes 3 and 5 as two bound values;
            // input with no ids returns 0 without opening a connection.
            object[] values = ids.Split(',').Where(id => id.Trim() != "").Select(id => (object)id.Trim()).ToArray();
            if (values.Length == 0) return 0;
            return Execute("DELETE FROM " + table + " WHERE " + key + " IN (" + string.Join(",", values.Select((v, i) => "@p" + i)) + ")", values);
        }
    }
}
