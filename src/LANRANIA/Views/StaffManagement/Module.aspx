<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模块功能管理</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>模块功能管理</h3>
<form method="post" action="/StaffManagement/Module">
  NODE_ID <input name="Node_ID" /> <label><input type="checkbox" name="Node_ID_Checkbox" value="E" />含下级与相近</label>
  <input type="submit" value="查询" /> <input type="button" value="新增" onclick="location.href='/StaffManagement/Module_Add'" />
</form>
<p>共 <%= ViewData["ListCount"] %> 条</p>
<table border="1" cellspacing="0">
  <tr><th>FUNC_ID</th><th>NODE_ID</th><th>PARENT_ID</th><th>名称</th><th>启用</th><th></th></tr>
  <%= ViewData["ThisList"] %>
</table>
<script>
function display_show(n) { location.href = '/StaffManagement/Module_Show?NODE_ID=' + n; }
function display_edit(n) { location.href = '/StaffManagement/Module_Edit?NODE_ID=' + n; }
function display_del(n) { location.href = '/StaffManagement/Module_Del?NODE_ID=' + n; }
</script>
</body>
</html>
