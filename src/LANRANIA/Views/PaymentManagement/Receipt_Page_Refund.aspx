<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>退费回单</title></head>
<body>
<h4>退费回单 <%= ViewData["CHIN_SEIRAL"] %></h4>
业主：<%= Html.Encode(ViewData["OWNE_NAME"]) %> 计费期：<%= ViewData["CHFE_TIME_S"] %> 退费时间：<%= ViewData["BACK_TIME"] %>
应收：<%= ViewData["CHIN_ACCO_TOTAL"] %> 退回现金：<%= ViewData["CHIN_FACT_TOTAL"] %>
<table border="1" cellspacing="0"><tr><th>项目</th><th>退回账户</th><th>退回现金</th></tr><%= ViewData["Page_Data"] %></table>
<input type="button" value="打印" onclick="window.print()" />
</body>
</html>
