using System.Collections.Generic;
using Common;
using StaffManagement.Objects;

namespace StaffManagement
{
    /// <summary>
    /// 功能（菜单与按钮）
    /// </summary>
    public class FunctionMethod
    {
        /// <summary>
        /// 全部功能，含停用的
        /// </summary>
        public List<Function> FunctionList()
        {
            return DbHelper.ToList<Function>(DbHelper.Query("SELECT * FROM POWER_FUNCTIONS ORDER BY FUNC_ID"));
        }
    }
}
