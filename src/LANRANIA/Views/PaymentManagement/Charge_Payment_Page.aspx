<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>计费明细</title></head>
<body>
<h4><%= Html.Encode(ViewData["OWNE_NAME"]) %> <%= ViewData["CHFE_TIME"] %> 计费明细</h4>
<table border="1" cellspacing="0">
  <tr><th>项目</th><th>表计</th><th>类型</th><th>单价</th><th>数量</th><th>滞纳金</th><th>金额</th><th>状态</th></tr>
  <%= ViewData["ThisList"] %>
</table>
</body>
</html>
