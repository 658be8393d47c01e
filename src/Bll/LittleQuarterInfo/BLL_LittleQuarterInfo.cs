using System.Data;
using Common;

namespace Bll.LittleQuarterInfo
{
    /// <summary>
    /// 小区（区域）信息
    /// </summary>
    public class BLL_LittleQuarterInfo
    {
        /// <summary>
        /// 下拉数据源：表的值列与文本列，queryWhere 为空或以 AND 起的条件
        /// </summary>
        public DataTable SeltDropDownList(string tableName, string value, string text, string queryWhere)
        {
            return DbHelper.Query("SELECT " + value + "," + text + " FROM " + tableName + " WHERE 1=1 " + queryWhere);
        }
    }
}
