/*
 * Generic read and write for lookup tables. Reads take their columns from an XML parameter file,
 * and writes hand the entity, or the table and key names, to DbHelper. Each write returns a
 * success Result once DbHelper returns, and any exception from DbHelper propagates to the caller.
 */
using System.Data;
using System.Linq;
using Common;

namespace Bll.BaseParameters
{
    /// <summary>
    /// 基础参数：参数表的列由 XML 参数文件给出
    /// </summary>
    public class BLL_BaseParameter
    {
        public DataTable GetBaseParametersByXml(string fileName, string groupValue, string tableName)
        {
            // The keys of the XML group give the column list, and the first key is the sort
            // column, so a group with no keys makes First() throw.
            var columns = OperateXML.GetBaseParametersByTypeValue(fileName, groupValue, tableName).Keys;
            return DbHelper.Query("SELECT " + string.Join(",", columns) + " FROM " + tableName + " ORDER BY " + columns.First());
        }

        public Result AddBaseParametersByType(object entity)
        {
            DbHelper.Insert(entity);
            return new Result { Flag = true, ErrorMsg = "新增数据保存成功！" };
        }

        public Result EditBaseParametersByType(object entity)
        {
            DbHelper.Update(entity);
            return new Result { Flag = true, ErrorMsg = "数据修改成功！" };
        }

        public Result DeltBaseParametersByType(string tableName, string primaryName, string ids)
        {
            DbHelper.Delete(tableName, primaryName, ids);
            return new Result { Flag = true, ErrorMsg = "数据删除成功！" };
        }
    }
}
