/*
 * Reads and changes operators and their area and role assignments, each DbHelper call on its own
 * connection. Save and update write the operator row first, then Assign replaces its assignments.
 * Except operPwInsert, writes report success without checking affected rows; database errors
 * propagate as exceptions.
 */
using System.Collections.Generic;
using System.Data;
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
            // OPER_PW is compared as stored, so the password must arrive in stored form; disabled
            // operators still match.
            return DbHelper.ToList<Operator>(DbHelper.Query(
                "SELECT * FROM POWER_OPERATORS WHERE OPER_CODE=@p0 AND OPER_PW=@p1", operCode, operPw));
        }

        /// <summary>
        /// 操作员是否有启用的角色
        /// </summary>
        public bool roleIfIn(string operId)
        {
            // Only roles with ROLE_IS_USE=1 count, so an operator whose roles are all disabled
            // gives false.
            return System.Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM POWER_ROLE_ASSIGN A INNER JOIN POWER_ROLES R ON R.ROLE_ID=A.ROLE_ID AND R.ROLE_IS_USE=1 WHERE A.OPER_ID=@p0", operId)) > 0;
        }

        /// <summary>
        /// 操作员所属启用角色的功能（超级管理员为全部功能），按上级菜单与顺序排列
        /// </summary>
        public List<Function> ReturnParentFunction(string operCode)
        {
            // OPER_TYPE '0' yields every function; otherwise a function is kept when an enabled
            // role assigned to this operator grants it. PARENT_SORT orders children by their
            // parent's position but has no Function property, so ToList drops it. An unknown
            // operCode joins no row and gives an empty list.
            return DbHelper.ToList<Function>(DbHelper.Query(
                "SELECT DISTINCT F.*, P.MENU_SORT AS PARENT_SORT FROM POWER_FUNCTIONS F"
                + " INNER JOIN POWER_OPERATORS O ON O.OPER_CODE=@p0"
                + " LEFT JOIN POWER_FUNCTIONS P ON P.NODE_ID=F.PARENT_ID"
                + " WHERE O.OPER_TYPE='0' OR F.FUNC_ID IN (SELECT RF.FUNC_ID FROM POWER_ROLE_FUNCTIONS RF"
                + " INNER JOIN POWER_ROLES R ON R.ROLE_ID=RF.ROLE_ID AND R.ROLE_IS_USE=1"
                + " INNER JOIN POWER_ROLE_ASSIGN A ON A.ROLE_ID=R.ROLE_ID AND A.OPER_ID=O.OPER_ID)"
                + " ORDER BY PARENT_SORT, F.PARENT_ID, F.MENU_SORT, F.FUNC_ID", operCode));
        }

        /// <summary>
        /// 密码是否仍为默认密码：是则 Flag 为 true
        /// </summary>
        public Result operPwCheck(string operId, string defaultPw)
        {
            Result result = new Result();
            // Flag is true only when defaultPw equals the stored password exactly, so pass it in
            // stored form.
            result.Flag = System.Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM POWER_OPERATORS WHERE OPER_ID=@p0 AND OPER_PW=@p1", operId, defaultPw)) > 0;
            result.ErrorMsg = result.Flag ? "您的密码仍为初始密码，请修改！" : "";
            return result;
        }

        public Result operPwInsert(string operId, string operPw)
        {
            Result result = new Result();
            // Flag follows the affected row count, so an operId matching no row reports failure.
            result.Flag = DbHelper.Execute("UPDATE POWER_OPERATORS SET OPER_PW=@p0 WHERE OPER_ID=@p1", operPw, operId) > 0;
            result.ErrorMsg = result.Flag ? "操作员密码修改成功！" : "操作员密码修改失败！";
            return result;
        }
    
        /// <summary>
        /// 操作员分页列表：超级管理员看全部，其他人看自己建的
        /// </summary>
        public DataSet GetOperatorInfo(string userId, string userType, string operCode, string operName, string operIsUse, int indexPage, int pageSize)
        {
            // @p0 '0' lists all operators, otherwise only those with OPER_PRAENT_ID equal to
            // userId. Empty code or name match every non-null value, an empty operIsUse skips the
            // status filter, and Page appends paging as @p5 and @p6.
            return DbHelper.Page("SELECT OPER_ID, OPER_CODE, OPER_NAME, OPER_TYPE, OPER_IS_USE, OPER_LAST_TIME, OPER_LOGIN_ONCE, OPER_MARKET FROM POWER_OPERATORS"
                + " WHERE (@p0='0' OR OPER_PRAENT_ID=@p1) AND OPER_CODE LIKE CONCAT('%',@p2,'%') AND OPER_NAME LIKE CONCAT('%',@p3,'%') AND (@p4='' OR OPER_IS_USE=@p4)",
                "OPER_ID", indexPage, pageSize, userType, userId, operCode, operName, operIsUse);
        }

        /// <summary>
        /// 一个操作员的信息及其区域、角色
        /// </summary>
        public DataTable SeltOperatorInForm(string operId)
        {
            // The subqueries keep the smallest area and role, so one row results even with several
            // assignments; with none, those columns are NULL.
            return DbHelper.Query("SELECT OPER_ID, OPER_CODE, OPER_NAME, OPER_TYPE, OPER_IS_USE, OPER_MARKET,"
                + " (SELECT MIN(AREA_CODE) FROM POWER_AREA_ASSIGN A WHERE A.OPER_ID=O.OPER_ID) AS AREA_CODE,"
                + " (SELECT MIN(ROLE_ID) FROM POWER_ROLE_ASSIGN R WHERE R.OPER_ID=O.OPER_ID) AS ROLE_ID"
                + " FROM POWER_OPERATORS O WHERE OPER_ID=@p0", operId);
        }

        public Result SaveOperatorIndo(Operator oper, string powerAreaId, string powerRoleId)
        {
            // An empty OPER_ID is left out so the database generates it, and the new id is stored
            // on oper before Assign needs it.
            oper.OPER_ID = DbHelper.Insert("POWER_OPERATORS", oper, "OPER_ID").ToString();
            return Assign(oper.OPER_ID, powerAreaId, powerRoleId, "操作员新增信息保存成功！");
        }

        /// <summary>
        /// 只改状态、类型、备注，并重设区域与角色
        /// </summary>
        public Result UpdataOperatorIndo(Operator oper, string powerAreaId, string powerRoleId)
        {
            DbHelper.Update("POWER_OPERATORS", oper, "OPER_ID");
            return Assign(oper.OPER_ID, powerAreaId, powerRoleId, "操作员修改信息保存成功！");
        }

        private Result Assign(string operId, string powerAreaId, string powerRoleId, string message)
        {
            // Both assignments are cleared first, so the operator ends with at most one area and
            // one role; an empty id leaves that one removed.
            DbHelper.Execute("DELETE FROM POWER_AREA_ASSIGN WHERE OPER_ID=@p0; DELETE FROM POWER_ROLE_ASSIGN WHERE OPER_ID=@p0", operId);
            if (powerAreaId != "") DbHelper.Execute("INSERT INTO POWER_AREA_ASSIGN (AREA_CODE, OPER_ID) VALUES (@p0, @p1)", powerAreaId, operId);
            if (powerRoleId != "") DbHelper.Execute("INSERT INTO POWER_ROLE_ASSIGN (ROLE_ID, OPER_ID) VALUES (@p0, @p1)", powerRoleId, operId);
            return new Result { Flag = true, ErrorMsg = message };
        }

        public Result DeltOperatorInFo(string operId)
        {
            // Assignments are deleted before the operator row within one command.
            DbHelper.Execute("DELETE FROM POWER_AREA_ASSIGN WHERE OPER_ID=@p0; DELETE FROM POWER_ROLE_ASSIGN WHERE OPER_ID=@p0; DELETE FROM POWER_OPERATORS WHERE OPER_ID=@p0", operId);
            return new Result { Flag = true, ErrorMsg = "操作员信息删除成功！" };
        }

        /// <summary>
        /// 启用
        /// </summary>
        public Result RowDataContentUse(string operId)
        {
            DbHelper.Execute("UPDATE POWER_OPERATORS SET OPER_IS_USE='1' WHERE OPER_ID=@p0", operId);
            return new Result { Flag = true, ErrorMsg = "操作员已启用！" };
        }

        public Result OperatorInFoReset(string operId, string operPw)
        {
            DbHelper.Execute("UPDATE POWER_OPERATORS SET OPER_PW=@p0 WHERE OPER_ID=@p1", operPw, operId);
            return new Result { Flag = true, ErrorMsg = "操作员密码已初始化！" };
        }

        /// <summary>
        /// 此操作员建的操作员
        /// </summary>
        public List<Operator> OperatorAllList(string userId)
        {
            return DbHelper.ToList<Operator>(DbHelper.Query("SELECT * FROM POWER_OPERATORS WHERE OPER_PRAENT_ID=@p0 ORDER BY OPER_ID", userId));
        }
    }
}
