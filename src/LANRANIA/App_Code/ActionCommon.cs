/*
 * Static helpers for MVC views and controllers: two methods build dropdown item lists, one from a
 * database lookup and one from XML base parameters, and both put a selected placeholder with an
 * empty value first. Others convert loosely typed values with numeric defaults for empty input,
 * and make time-based file names and bill serial numbers.
 */
using Bll;
using Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace LANRANIA.App_Code
{
    /// <summary>
    /// 公共类
    /// </summary>
    public class ActionCommon
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ActionCommon));

        /// <summary>
        /// 取参数应用公司下拉数据源
        /// </summary>
        public static List<SelectListItem> ParamRelevanceCompanysDDList(string tableName, string Value, string Text, string queryWhere)
        {
            List<SelectListItem> DDLlist = new List<SelectListItem>();
            try
            {
                // The placeholder comes first and is the only selected item, so an untouched
                // dropdown posts an empty value.
                DDLlist.Add(new SelectListItem { Text = "==请选择类别==", Value = "", Selected = true });
                DataTable dt = CommonBll.ILittleQuarterInfo.SeltDropDownList(tableName, Value, Text, queryWhere);
                foreach (DataRow dr in dt.Rows)
                {
                    // The Value and Text arguments double as the column names read from each
                    // returned row.
                    DDLlist.Add(new SelectListItem { Text = dr[Text].ToString(), Value = dr[Value].ToString(), Selected = false });
                }
            }
            catch (Exception ex) { throw ex; }
            return DDLlist;
        }
        /// <summary>
        /// 类型转换
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            // Null and empty strings are mapped to defaults: int becomes -1, decimal or double
            // becomes 0, and other types go straight to Convert.ChangeType.
            if (value == null || value.ToString() == "" || value.ToString() == string.Empty)
            {
                if (type == typeof(int))
                {
                    return Convert.ChangeType(-1, type);
                }
                else if (type == typeof(decimal) || type == typeof(double))
                {
                    return Convert.ChangeType(0, type);
                }
                else
                {
                    return Convert.ChangeType(value, type);
                }
            }
            else
                return Convert.ChangeType(value, type);
        }
        /// <summary>
        /// 根据参数取下拉数据源
        /// </summary>
        public static List<SelectListItem> SelectFromXml(string baseParametersName, string groupValue, string paramTypeValue)
        {
            List<SelectListItem> DDLlist = new List<SelectListItem>();
            try
            {
                DDLlist.Add(new SelectListItem { Text = "==请选择类别==", Value = "", Selected = true });
                Dictionary<string, string> Dic = OperateXML.GetBaseParametersByTypeValue(baseParametersName, groupValue, paramTypeValue);
                foreach (var item in Dic)
                {
                    // Dictionary keys become option values and dictionary values become the
                    // display text.
                    DDLlist.Add(new SelectListItem { Text = item.Value, Value = item.Key, Selected = false });
                }
            }
            catch (Exception ex) { throw ex; }
            return DDLlist;
        }
        /// <summary>
        /// 取一个文件名
        /// </summary>
        /// <returns>文件名</returns>
        public static string GetFileName()
        {
            Random ran = new Random();
            StringBuilder sb = new StringBuilder();
            sb.Append(System.DateTime.Now.ToString("yyyyMMddHHmmssff"));
            // The random part is not padded, so the 16-digit timestamp plus 0–999998 gives names
            // of 17 to 22 characters.
            sb.Append(ran.Next(0, 999999).ToString());
            return sb.ToString();
        }
        /// <summary>
        /// 账单单号规则 => 结算单位[2] + 到账日期[14] + [2]
        /// </summary>
        public static string CreateSerialNumber(string operId)
        {
            Random ran = new Random();
            // Next(99) yields 0–98; padding gives a two-digit suffix, e.g. 7 becomes "07".
            string serialNumber = ran.Next(99).ToString().PadLeft(2, '0');
            // operId is left-padded to at least two characters but never truncated; "5" with
            // suffix 7 gives "05" + 14 timestamp digits + "07", 18 characters.
            return operId.PadLeft(2, '0') + DateTime.Now.ToString("yyyyMMddHHmmss") + serialNumber;
        }
    }
}
