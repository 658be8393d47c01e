<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>账户</title></head>
<body>
<h4>账户（余额合计 <%= ViewData["ACCO_BALANCE_Count"] %>）</h4>
<table border="1" cellspacing="0">
  <tr><th>项目</th><th>账户类型</th><th>余额</th><th>状态</th></tr>
  <%= ViewData["ThisList"] %>
</table>
</body>
</html>
