/*
 * Manages POWER_ROLES and the tables linking roles to functions and operators, and renders the
 * function checkbox tree for editing a role. RoleInfoTree loads the viewer's functions and Tree
 * nests them by matching PARENT_ID to NODE_ID; roleAllSave replaces a role's functions and
 * operators from comma-separated ids.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Common;
using StaffManagement.Objects;

namespace StaffManagement
{
    /// <summary>
    /// 角色
    /// </summary>
    public class RoleMethod
    {
        /// <summary>
        /// 功能树（复选框 Role_checkbox，值为 FUNC_ID）：超级管理员为全部功能，其他人为其角色的功能
        /// </summary>
        public string RoleInfoTree(string userId, string userType)
        {
            // Unlike ReturnParentFunction, roles here are not filtered by ROLE_IS_USE, so disabled
            // roles still contribute functions.
            List<Function> list = DbHelper.ToList<Function>(DbHelper.Query("SELECT * FROM POWER_FUNCTIONS WHERE @p0='0' OR FUNC_ID IN"
                + " (SELECT RF.FUNC_ID FROM POWER_ROLE_FUNCTIONS RF INNER JOIN POWER_ROLE_ASSIGN A ON A.ROLE_ID=RF.ROLE_ID WHERE A.OPER_ID=@p1)"
                + " ORDER BY MENU_SORT, FUNC_ID", userType, userId));
            return Tree(list, list.Where(f => !list.Any(p => p.NODE_ID == f.PARENT_ID))); // the top level: functions whose parent is not held
        }

        private string Tree(List<Function> list, IEnumerable<Function> level)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Function f in level)
            {
                // Each item nests its children's list inside itself, scanning the whole list once
                // per item; children keep the MENU_SORT then FUNC_ID order of the query.
                sb.Append("<li><input name=\"Role_checkbox\" type=\"checkbox\" value=\"" + f.FUNC_ID + "\" />" + HttpUtility.HtmlEncode(f.MENU_TEXT) + Tree(list, list.Where(c => c.PARENT_ID == f.NODE_ID)) + "</li>");
            }
            // A level with no functions gives an empty string, so leaf items get no empty list.
            return sb.Length == 0 ? "" : "<ul>" + sb + "</ul>";
        }

        /// <summary>
        /// 此操作员建的角色（保留角色 1 除外）
        /// </summary>
        public List<Role> RoleAllList(string userId)
        {
            // ROLE_ID>1 keeps role 1 out of every creator's list.
            return DbHelper.ToList<Role>(DbHelper.Query("SELECT * FROM POWER_ROLES WHERE OPER_ID=@p0 AND ROLE_ID>1 ORDER BY ROLE_ID", userId));
        }

        public List<Role> RoleInfo(string roleId)
        {
            return DbHelper.ToList<Role>(DbHelper.Query("SELECT * FROM POWER_ROLES WHERE ROLE_ID=@p0", roleId));
        }

        public Result RoleInfoSave(Role role)
        {
            // The generated ROLE_ID is discarded, so the Result does not carry it.
            DbHelper.Insert("POWER_ROLES", role, "ROLE_ID");
            return new Result { Flag = true, ErrorMsg = "角色新增信息保存成功！" };
        }

        public Result RoleInfoEdit(Role role)
        {
            DbHelper.Update("POWER_ROLES", role, "ROLE_ID");
            return new Result { Flag = true, ErrorMsg = "角色信息修改保存成功！" };
        }

        /// <summary>
        /// 角色的功能
        /// </summary>
        public DataTable SeltRoleInfoId(string roleId)
        {
            return DbHelper.Query("SELECT FUNC_ID FROM POWER_ROLE_FUNCTIONS WHERE ROLE_ID=@p0", roleId);
        }

        /// <summary>
        /// 角色关联的操作员
        /// </summary>
        public DataTable SeltOperatorId(string roleId)
        {
            return DbHelper.Query("SELECT OPER_ID FROM POWER_ROLE_ASSIGN WHERE ROLE_ID=@p0", roleId);
        }

        /// <summary>
        /// 重设角色的功能与操作员：roleInfo、operatorInfo 为逗号分隔的 FUNC_ID、OPER_ID
        /// </summary>
        public Result roleAllSave(string roleInfo, string operatorInfo, string roleId)
        {
            // Both link tables are cleared for the role first, so ids missing from the new lists
            // are unlinked; an empty list leaves that side with no rows.
            DbHelper.Execute("DELETE FROM POWER_ROLE_FUNCTIONS WHERE ROLE_ID=@p0; DELETE FROM POWER_ROLE_ASSIGN WHERE ROLE_ID=@p0", roleId);
            // Empty items from doubled or trailing commas are skipped; unlike DbHelper.Delete,
            // items are bound untrimmed.
            foreach (string funcId in roleInfo.Split(',').Where(s => s != ""))
                DbHelper.Execute("INSERT INTO POWER_ROLE_FUNCTIONS (ROLE_ID, FUNC_ID) VALUES (@p0, @p1)", roleId, funcId);
            foreach (string operId in operatorInfo.Split(',').Where(s => s != ""))
                DbHelper.Execute("INSERT INTO POWER_ROLE_ASSIGN (ROLE_ID, OPER_ID) VALUES (@p0, @p1)", roleId, operId);
            // Both lists are rewritten in full each time, so saving an unchanged form still
            // deletes and reinserts every link.
            return new Result { Flag = true, ErrorMsg = "角色信息保存成功！" };
        }
    }
}
