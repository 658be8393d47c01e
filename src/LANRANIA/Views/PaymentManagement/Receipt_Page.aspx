<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>回单</title></head>
<body>
<h4>收费回单</h4>
<table border="1" cellspacing="0"><%= ViewData["HEAD_LIST"] %></table>
<table border="1" cellspacing="0">
  <tr><th>计费期</th><th>项目</th><th>表计</th><th>类型</th><th>单价</th><th>数量</th><th>滞纳金</th><th>金额</th><th>账户支付</th></tr>
  <%= ViewData["CHARGE_FEE_DETAIL_LIST"] %>
</table>
<input type="button" value="打印" onclick="window.print()" />
</body>
</html>
