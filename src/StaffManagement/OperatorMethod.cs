using System.Collections.Generic;
using Common;
using StaffManagement.Objects;

namespace StaffManagement
{
    /// <summary>
    /// 操作员
    /// </summary>
    public class OperatorMethod
    {
        /// <summary>
        /// 按登录名与加密后的密码查操作员（停用的也返回）
        /// </summary>
        public List<Operator> OperatorList(string operCode, string operPw)
        {
            return DbHelper.ToList<Operator>(DbHelper.Query(
                "SELECT * FROM POWER_OPERATORS WHERE OPER_CODE=@p0 AND OPER_PW=@p1", operCode, operPw));
        }

        /// <summary>
        /// 操作员是否有启用的角色
        /// </summary>
        public bool roleIfIn(string operId)
        {
            return System.Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM POWER_ROLE_ASSIGN A INNER JOIN POWER_ROLES R ON R.ROLE_ID=A.ROLE_ID AND R.ROLE_IS_USE=1 WHERE A.OPER_ID=@p0", operId)) > 0;
        }

        /// <summary>
        /// 操作员所属启用角色的功能，按上级菜单与顺序排列
        /// </summary>
        public List<Function> ReturnParentFunction(string operCode)
        {
            return DbHelper.ToList<Function>(DbHelper.Query(
                "SELECT DISTINCT F.*, P.MENU_SORT AS PARENT_SORT FROM POWER_FUNCTIONS F"
                + " INNER JOIN POWER_ROLE_FUNCTIONS RF ON RF.FUNC_ID=F.FUNC_ID"
                + " INNER JOIN POWER_ROLES R ON R.ROLE_ID=RF.ROLE_ID AND R.ROLE_IS_USE=1"
                + " INNER JOIN POWER_ROLE_ASSIGN A ON A.ROLE_ID=R.ROLE_ID"
                + " INNER JOIN POWER_OPERATORS O ON O.OPER_ID=A.OPER_ID AND O.OPER_CODE=@p0"
                + " LEFT JOIN POWER_FUNCTIONS P ON P.NODE_ID=F.PARENT_ID"
                + " ORDER BY PARENT_SORT, F.PARENT_ID, F.MENU_SORT, F.FUNC_ID", operCode));
        }

        /// <summary>
        /// 密码是否仍为默认密码：是则 Flag 为 true
        /// </summary>
        public Result operPwCheck(string operId, string defaultPw)
        {
            Result result = new Result();
            result.Flag = System.Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM POWER_OPERATORS WHERE OPER_ID=@p0 AND OPER_PW=@p1", operId, defaultPw)) > 0;
            result.ErrorMsg = result.Flag ? "您的密码仍为初始密码，请修改！" : "";
            return result;
        }

        public Result operPwInsert(string operId, string operPw)
        {
            Result result = new Result();
            result.Flag = DbHelper.Execute("UPDATE POWER_OPERATORS SET OPER_PW=@p0 WHERE OPER_ID=@p1", operPw, operId) > 0;
            result.ErrorMsg = result.Flag ? "操作员密码修改成功！" : "操作员密码修改失败！";
            return result;
        }
    }
}
