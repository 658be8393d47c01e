<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>LANRANIA 物业管理系统</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<div>
  <span id="userMsg"><%= Session["User_Msg"] %> <%= Session["UserName"] %></span>
  上次登录：<span id="lastTime"><%= Session["User_LAST_TIME"] %></span>
  登录次数：<span id="loginOnce"><%= Session["User_LOGIN_ONCE"] %></span>
  <button onclick="post('/Home/ClearSession', {}, function () { location.href = '/Home/LogOn'; })">退出</button>
  <button onclick="document.getElementById('pwForm').style.display = ''">修改密码</button>
</div>
<ul id="menu"><%= Session["Main_Menu"] %></ul>
<form id="pwForm" style="display:none" onsubmit="return changePw(this)">
  原密码 <input name="oldPwd" type="password" /> 新密码 <input name="operPw" type="password" />
  <input type="submit" value="保存" />
</form>
<div id="message"></div>
<iframe name="main" style="width:100%;height:600px;border:0"></iframe>
<script>
var links = document.querySelectorAll('#menu a');
for (var i = 0; i < links.length; i++) links[i].target = 'main';
post('/Home/operPwCheck', {}, function (r) {
    if (r && r.Flag) { showResult(r); document.getElementById('pwForm').style.display = ''; }
});
function changePw(form) {
    post('/Home/operPwInsert', formFields(form, true), showResult);
    return false;
}
</script>
</body>
</html>
