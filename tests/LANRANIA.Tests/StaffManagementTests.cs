/*
 * Drives StaffManagementController as the administrator through menu functions, operators and
 * roles, and compares results with direct queries on the power tables. Function builds a full form
 * for one menu function, and Message reads the ReturnMessage a view carries. The last test logs in
 * as a new operator to show that the role's functions decide his menu, buttons and role tree.
 */
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class StaffManagementTests : TestBase
    {
        private static string[] Function(string funcId, string nodeId, string parentId, string text = "测试")
        {
            // A function form with a fixed link, sort order and in-use flag; the ids and caption
            // vary per call.
            return new[] { "FUNC_ID", funcId, "NODE_ID", nodeId, "PARENT_ID", parentId, "MENU_TEXT", text,
                "MENU_VALUE", "href=/Test/It", "MENU_SORT", "9", "MENU_IS_USE", "是" };
        }

        private string Message(ActionResult result)
        {
            // Throws if the result is not a ViewResult or the message is not a string.
            return (string)((ViewResult)result).ViewData["ReturnMessage"];
        }

        [Fact]
        public void FunctionsAreListedSearchedAddedEditedAndDeleted()
        {
            FakeSession admin = Admin();
            // Without a filter, the list count equals all rows in POWER_FUNCTIONS.
            Assert.Equal(DbHelper.Scalar("SELECT COUNT(*) FROM POWER_FUNCTIONS").ToString(), ((ViewResult)Open(new StaffManagementController(), admin).Module()).ViewData["ListCount"]);
            Assert.Equal("1", ((ViewResult)Open(new StaffManagementController(), admin, "Node_ID", "Module").Module()).ViewData["ListCount"]);
            // The checkbox value E widens the same Node_ID search from 1 row to 3.
            Assert.Equal("3", ((ViewResult)Open(new StaffManagementController(), admin, "Node_ID", "Module", "Node_ID_Checkbox", "E").Module()).ViewData["ListCount"]);
            string max = ((ViewResult)Open(new StaffManagementController(), admin).Module_Add()).ViewData["MAX"].ToString();
            // MAX is the next free function id, the largest FUNC_ID plus 1.
            Assert.Equal(DbHelper.Scalar("SELECT MAX(FUNC_ID) + 1 FROM POWER_FUNCTIONS").ToString(), max);

            // A node that is its own parent and an empty caption are both refused.
            Assert.Equal("保存失败，填写数据不合法或为空", Message(Open(new StaffManagementController(), admin, Function(max, "Same", "Same")).Module_Save()));
            Assert.Equal("保存失败，填写数据不合法或为空", Message(Open(new StaffManagementController(), admin, Function(max, "Test", "系统管理", "")).Module_Save()));
            Assert.StartsWith("保存成功", Message(Open(new StaffManagementController(), admin, Function(max, "Test", "系统管理")).Module_Save()));
            // Functions are shown and edited by NODE_ID, not by FUNC_ID.
            Assert.Equal("测试", ((ViewResult)Open(new StaffManagementController(), admin).Module_Show("Test")).ViewData["MENU_TEXT"]);
            Assert.Equal("修改成功", Message(Open(new StaffManagementController(), admin, Function(max, "Test", "系统管理", "改过")).Module_UpDate()));
            Assert.Equal("改过", ((ViewResult)Open(new StaffManagementController(), admin).Module_Edit("Test")).ViewData["MENU_TEXT"]);

            DbHelper.Execute("INSERT INTO POWER_ROLE_FUNCTIONS (ROLE_ID, FUNC_ID) VALUES (1, @p0)", max);
            // A function linked to a role cannot be deleted; removing the link lets the delete
            // through.
            Assert.Equal("模块功能已被使用或发生异常，删除失败", Message(Open(new StaffManagementController(), admin, Function(max, "Test", "系统管理")).Module_RunDel()));
            DbHelper.Execute("DELETE FROM POWER_ROLE_FUNCTIONS");
            Assert.Equal("删除成功", Message(Open(new StaffManagementController(), admin, Function(max, "Test", "系统管理")).Module_RunDel()));
        }

        [Fact]
        public void OperatorsAreAddedListedEditedEnabledResetAndDeleted()
        {
            FakeSession admin = Admin();
            StaffManagementController c = Open(new StaffManagementController(), admin);
            // Area 7 and role 2 exist only through these rows, for the operator form below.
            DbHelper.Execute("INSERT INTO ROOM_AREAS (AREA_CODE, AREA_NAME) VALUES (7, '花园'); INSERT INTO POWER_ROLES (ROLE_ID, ROLE_NAME, ROLE_IS_USE, OPER_ID) VALUES (2, '收费', '1', 1)");
            FormCollection add = Form("OPER_CODE", "op1", "OPER_NAME", "张三", "OPER_IS_USE", "0", "OPER_TYPE", "2", "powerAreaId", "7", "powerRoleId", "2", "OPER_MARKET", "");
            Ok(c.SaveOperatorIndo(add));
            // Saving the same operator code again fails, and the message starts with a space.
            Assert.Equal(" 操作员新增信息保存失败，请重新填写！", Data<Result>(c.SaveOperatorIndo(add)).ErrorMsg);
            // OPER_CODE matches on part of the code, so op finds op1; the new operator gets row id
            // 2.
            Assert.Contains("\"OPER_CODE\":\"op1\"", c.SeltOperatorInfo(Form("OPER_CODE", "op", "OPER_NAME", "", "OPER_IS_USE", "0", "indexPage", "1")));
            Assert.Equal("{totalProperty:0,root:[]}", c.SeltOperatorInfo(Form("OPER_CODE", "zz", "OPER_NAME", "", "OPER_IS_USE", "", "indexPage", "1")));
            Assert.Contains("\"AREA_CODE\":\"7\",\"ROLE_ID\":\"2\"", c.SeltOperatorInForm(Form("rowId", "2")));

            Ok(c.UpdataOperatorIndo(Form("rowId", "2", "OPER_IS_USE", "0", "OPER_TYPE", "3", "powerAreaId", "", "powerRoleId", "2", "OPER_MARKET", "备注")));
            // The update cleared powerAreaId, so the operator reads back with an empty area.
            Assert.Contains("\"OPER_NAME\":\"张三\",\"OPER_TYPE\":\"3\",\"OPER_IS_USE\":\"0\",\"OPER_MARKET\":\"备注\",\"AREA_CODE\":\"\"", c.SeltOperatorInForm(Form("rowId", "2")));
            // The operator is still disabled, so logging in with aaa111 fails.
            Assert.False(Data<Result>(Open(new HomeController()).UserLogon(Form("userName", "op1", "userPass", "aaa111"))).Flag);
            Ok(c.RowDataContentUse(Form("rowId", "2")));
            DbHelper.Execute("UPDATE POWER_OPERATORS SET OPER_PW='x' WHERE OPER_ID=2");
            Ok(c.OperatorInFoReset(Form("rowId", "2")));
            // After the password is overwritten and reset, aaa111 is used to log in again.
            Admin("op1", "aaa111");

            Ok(c.DeltOperatorInFo(Form("rowId", "2")));
            Assert.Equal("{totalProperty:0,root:[]}", c.SeltOperatorInForm(Form("rowId", "2")));
        }

        [Fact]
        public void OperatorPageNeedsItsRowType()
        {
            FakeSession admin = Admin();
            // With userType add the page renders; with no userType it redirects to the Error
            // controller.
            Assert.IsType<ViewResult>(Open(new StaffManagementController(), admin, "?userType", "add").Operator_Page());
            Assert.Equal("Error", ((RedirectToRouteResult)Open(new StaffManagementController(), admin).Operator_Page()).RouteValues["controller"]);
        }

        [Fact]
        public void RolesAreSavedAndDecideTheMenuAndButtons()
        {
            FakeSession admin = Admin();
            StaffManagementController c = Open(new StaffManagementController(), admin);
            Ok(c.SaveOperatorIndo(Form("OPER_CODE", "op1", "OPER_NAME", "张三", "OPER_IS_USE", "1", "OPER_TYPE", "2", "powerAreaId", "", "powerRoleId", "", "OPER_MARKET", "")));
            Ok(c.RoleInfoSave(Form("roleName", "收费", "roleIsUse", "0")));
            // A disabled role is listed with a stopped mark after its link.
            Assert.Contains("收费</a> [停用]", Data<string>(c.RoleInfoSelt()));
            Ok(c.RoleInfoEdit(Form("roleId", "2", "roleName", "收费员", "roleIsUse", "1")));
            Assert.Equal("收费员", Data<System.Collections.Generic.List<StaffManagement.Objects.Role>>(c.RoleUpdate(Form("rowId", "2")))[0].ROLE_NAME);
            Assert.Contains("value=\"2\"", (string)((ViewResult)c.Role()).ViewData["OperatorList"]);

            // Role 2 is given functions 2 and 5 and operator 2, which the two queries below read
            // back in that order.
            Ok(c.roleAllSave(Form("roleInfo", "2,5", "operatorInfo", "2", "roleId", "2")));
            Assert.Equal("{totalProperty:2,root:[{\"FUNC_ID\":\"2\"},{\"FUNC_ID\":\"5\"}]}", c.SeltRoleInfoId(Form("roleId", "2")));
            Assert.Equal("{totalProperty:1,root:[{\"OPER_ID\":\"2\"}]}", c.SeltOperatorId(Form("roleId", "2")));

            FakeSession op = Admin("op1", "aaa111");
            // The operator's menu comes from his role's functions, nested under their caption.
            Assert.Equal("<li><a href=\"/StaffManagement/Module\">系统管理</a><ul><li><a href=\"/StaffManagement/Module\">模块功能管理</a></li></ul></li>", op["Main_Menu"]);
            // Each button name is followed by @.
            Assert.Equal("Module_Del@Role_Edit@", op["Fun_Button"]);
            // his role tree starts at his functions, though his role lacks their caption 系统管理
            Assert.Equal("<ul><li><input name=\"Role_checkbox\" type=\"checkbox\" value=\"2\" />模块功能管理<ul><li><input name=\"Role_checkbox\" type=\"checkbox\" value=\"5\" />修改模块功能</li></ul></li></ul>",
                ((ViewResult)Open(new StaffManagementController(), op).Role()).ViewData["Tree_Page"]);
        }
    }
}
