<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %><% if (Request.Form["TextData"] != null) return; /* OutExcel has answered the export; the host does not stop the request at Response.End */ %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>操作员收款统计</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>操作员收款统计</h3>
从 <select id="sYear"><%= ViewData["YearList"] %></select>-<select id="sMonth"><%= ViewData["MonthList"] %></select>
到 <select id="eYear"><%= ViewData["YearList"] %></select>-<select id="eMonth"><%= ViewData["MonthList"] %></select>
<input type="button" value="查询" onclick="load()" /> <input type="button" value="导出Excel" onclick="exportTable('report', '操作员收款统计', '/StatisticsReport/Operator_Fee_Report')" />
<table id="report" border="1" cellspacing="0">
  <tr><th>操作员</th><th>应收</th><th>现金付</th><th>余额付</th><th>收款现金</th><th>收款单数</th><th>退回现金</th><th>退费单数</th><th>余额变动</th></tr>
  <tbody id="rows"></tbody>
</table>
<h4>收费单</h4>
<div id="grid"></div>
<script>
function v(id) { return document.getElementById(id).value; }
function load() {
    var s = v('sYear') + '-' + v('sMonth'), e = v('eYear') + '-' + v('eMonth');
    post('/StatisticsReport/Operator_Fee_Report_List?S_TIME=' + s + '&E_TIME=' + e, {}, function (r, text) { document.getElementById('rows').innerHTML = text; });
    grid('grid', '/StatisticsReport/seltOperatorFeeReport', { FEE_STARTTIME: s, FEE_ENDTIME: e });
}
</script>
</body>
</html>
