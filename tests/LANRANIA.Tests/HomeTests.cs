/*
 * Covers the home controller: the log-on page, the main page with and without a session, the
 * administrator's log-on and its session values, refused log-ons, password changes and the error
 * pages.
 */
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class HomeTests : TestBase
    {
        [Fact]
        public void LogOnPageOpensAndClearsTheSessionSoTheMainPageAsksToLogOn()
        {
            HomeController home = Open(new HomeController());
            ViewResult view = (ViewResult)home.LogOn();
            Assert.Equal("", view.ViewData["LogOn_Message"]);
            // After LogOn the same controller's main page returns the LogOn view, while a
            // logged-on session gets the default view with an empty name.
            Assert.Equal("LogOn", ((ViewResult)home.Default()).ViewName);
            Assert.Equal("", ((ViewResult)Open(new HomeController(), Admin()).Default()).ViewName);
        }

        [Fact]
        public void AdminLogsInWithLabelMenuAndCount()
        {
            FakeSession session = Admin();
            Assert.Equal("[系统超级管理员]", session["User_Msg"]);
            Assert.Equal("1", session["User_LOGIN_ONCE"]);
            Assert.Contains("<a href=\"/StaffManagement/Operator\">操作员管理</a>", (string)session["Main_Menu"]);
            // Logging on again raises the log-on count from 1 to 2 and fills the last log-on time.
            session = Admin();
            Assert.Equal("2", session["User_LOGIN_ONCE"]);
            Assert.NotEqual("", session["User_LAST_TIME"]);
        }

        [Fact]
        public void WrongPasswordDisabledOperatorAndDisabledRoleAreRefused()
        {
            HomeController home = Open(new HomeController());
            Assert.Equal("您的操作员用户名或密码不正确，请重新登录！", Data<Result>(home.UserLogon(Form("userName", "admin", "userPass", "bad"))).ErrorMsg);
            DbHelper.Execute("UPDATE POWER_ROLES SET ROLE_IS_USE='0'");
            Assert.Equal("您的操作员用户名所属的角色已停用，请与管理员联系！", Data<Result>(home.UserLogon(Form("userName", "admin", "userPass", "aaa111"))).ErrorMsg);
            // With both role and operator disabled the operator message comes back, so the
            // operator's own status is checked before its role's.
            DbHelper.Execute("UPDATE POWER_OPERATORS SET OPER_IS_USE='0'");
            Assert.Equal("您的操作员用户名被停用，请与管理员联系！", Data<Result>(home.UserLogon(Form("userName", "admin", "userPass", "aaa111"))).ErrorMsg);
        }

        [Fact]
        public void DefaultPasswordIsReportedThenChangedTwiceInOneSession()
        {
            HomeController home = Open(new HomeController(), Admin());
            // operPwCheck is true while the original password is in use and false once it is
            // changed.
            Assert.True(Data<Result>(home.operPwCheck()).Flag);
            Assert.Equal("原始密码错误", Data<Result>(home.operPwInsert(Form("oldPwd", "wrong", "operPw", "bbb222"))).ErrorMsg);
            Assert.True(Data<Result>(home.operPwInsert(Form("oldPwd", "aaa111", "operPw", "bbb222"))).Flag);
            Assert.False(Data<Result>(home.operPwCheck()).Flag);
            // The second change is checked against the password set just before in the same
            // session.
            Assert.True(Data<Result>(home.operPwInsert(Form("oldPwd", "bbb222", "operPw", "ccc333"))).Flag);
            Assert.True(Data<Result>(home.ClearSession()).Flag);
            // After the session is cleared the original password no longer logs on; the last call
            // logs on with the newest one.
            Assert.False(Data<Result>(Open(new HomeController()).UserLogon(Form("userName", "admin", "userPass", "aaa111"))).Flag);
            Admin("admin", "ccc333");
        }

        [Fact]
        public void ErrorPagesOpen()
        {
            Assert.Equal("Error", ((ViewResult)new ErrorController().ErrorPage()).ViewName);
            Assert.IsType<ViewResult>(new ErrorController().Error());
        }
    }
}
