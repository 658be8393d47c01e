/*
 * Reads, inserts and updates property-company records through the generic entity helpers, and
 * converts query results to a table whose columns are all strings.
 */
using System.Data;
using Common;

namespace Bll.CommunityInfo
{
    /// <summary>
    /// 代表物业公司
    /// </summary>
    public class BLL_CommunityInfo
    {
        /// <summary>
        /// 按主键查；列都为文本，没有数据时页面可以加一个空行
        /// </summary>
        public DataTable SeltCommunityInfo<T>(T entity)
        {
            // The typed result is copied into a new table with every column typed as string.
            // DataTable converts each value on the way in, and database nulls stay DBNull.
            DataTable typed = DbHelper.Select(entity), table = new DataTable();
            foreach (DataColumn dc in typed.Columns) table.Columns.Add(dc.ColumnName, typeof(string));
            foreach (DataRow dr in typed.Rows) table.Rows.Add(dr.ItemArray);
            return table;
        }

        public Result AddCommunityInfo<T>(T entity)
        {
            DbHelper.Insert(entity);
            return new Result { Flag = true, ErrorMsg = "物业公司信息保存成功！" };
        }

        public Result EditCommunityInfo<T>(T entity)
        {
            DbHelper.Update(entity);
            return new Result { Flag = true, ErrorMsg = "物业公司信息修改成功！" };
        }
    }
}
