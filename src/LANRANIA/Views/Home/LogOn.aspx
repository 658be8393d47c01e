<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>LANRANIA 物业管理系统 - 登录</title><script src="/Content/site.js"></script></head>
<body>
<h2>LANRANIA 物业管理系统</h2>
<form id="logon" onsubmit="return logon(this)">
  用户名 <input name="userName" /><br />
  密码 <input name="userPass" type="password" /><br />
  <input type="submit" value="登录" />
</form>
<div id="message"><%= ViewData["LogOn_Message"] %></div>
<script>
function logon(form) {
    post('/Home/UserLogon', formFields(form), function (r) {
        if (r && r.Flag) location.href = '/Home/Default'; else showResult(r);
    });
    return false;
}
</script>
</body>
</html>
