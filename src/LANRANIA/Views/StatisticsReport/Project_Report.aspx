<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %><% if (Request.Form["TextData"] != null) return; /* OutExcel has answered the export; the host does not stop the request at Response.End */ %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>项目收款统计</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>项目收款统计</h3>
<select id="typeD" onchange="typeData()"><option value="2">楼栋</option><option value="1">小区</option><option value="0">公司</option></select>
<select id="typeList"><%= ViewData["Type_Data"] %></select>
从 <select id="sYear"><%= ViewData["YearList"] %></select>-<select id="sMonth"><%= ViewData["MonthList"] %></select>
到 <select id="eYear"><%= ViewData["YearList"] %></select>-<select id="eMonth"><%= ViewData["MonthList"] %></select>
<input type="button" value="查询" onclick="load()" /> <input type="button" value="导出Excel" onclick="exportTable('report', '项目收款统计', '/StatisticsReport/Project_Report')" />
<table id="report" border="1" cellspacing="0">
  <tr><th>项目</th><th>期初</th><th>期末</th><th>应收</th><th>实收</th><th>欠收</th><th>应收量</th><th>实收量</th><th>欠收量</th><th>户数</th><th>已缴户数</th><th>未缴户数</th><th>收缴率</th></tr>
  <tbody id="rows"></tbody>
</table>
<script>
function v(id) { return document.getElementById(id).value; }
function typeData() { post('/StatisticsReport/Type_Data?TYPE=' + v('typeD'), {}, function (r, text) { document.getElementById('typeList').innerHTML = text; }); }
function load() {
    post('/StatisticsReport/Project_Report_List?Type_D=' + v('typeD') + '&Type_List=' + v('typeList') + '&S_TIME=' + v('sYear') + '-' + v('sMonth') + '&E_TIME=' + v('eYear') + '-' + v('eMonth'), {},
        function (r, text) { document.getElementById('rows').innerHTML = text; });
}
</script>
</body>
</html>
