/*
 * Reads POWER_FUNCTIONS rows into Function objects through DbHelper: all rows, rows selected by
 * NODE_ID, or the highest FUNC_ID.
 */
using System;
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

        /// <summary>
        /// 按 NODE_ID 查：精确查找；wide 为 true 时查含此值的节点及其下级
        /// </summary>
        public List<Function> FunctionList(string nodeId, bool wide)
        {
            // The wide form matches NODE_ID as a substring or PARENT_ID exactly, so 01 also
            // returns nodes such as 0102 or 101, plus direct children of 01.
            return DbHelper.ToList<Function>(wide
                ? DbHelper.Query("SELECT * FROM POWER_FUNCTIONS WHERE NODE_ID LIKE CONCAT('%',@p0,'%') OR PARENT_ID=@p0 ORDER BY FUNC_ID", nodeId)
                : DbHelper.Query("SELECT * FROM POWER_FUNCTIONS WHERE NODE_ID=@p0", nodeId));
        }

        public int Function_MAX()
        {
            // COALESCE gives 0 instead of NULL when the table is empty.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COALESCE(MAX(FUNC_ID),0) FROM POWER_FUNCTIONS"));
        }
    }
}
