<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>费用收缴统计</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>费用收缴统计</h3>
<form id="search" onsubmit="return load()">
  公司 <%= Html.DropDownList("COMP_CODE") %> 小区 <%= Html.DropDownList("AREA_CODE", null, new { onchange = "buildings(this.value)" }) %> 楼栋 <select name="BUIL_CODE"></select>
  起 <input name="FEE_STARTTIME" value="<%= DateTime.Now.ToString("yyyy-MM") %>" /> 止 <input name="FEE_ENDTIME" value="<%= DateTime.Now.ToString("yyyy-MM") %>" />
  <input type="submit" value="查询" />
  按 <select id="type"><option value="0">公司</option><option value="1">小区</option><option value="2">楼栋</option><option value="3">单元</option><option value="4">房屋</option></select>
  <input type="button" value="分类统计" onclick="byType()" />
</form>
<div id="grid"></div>
<table id="typeTable" border="1" cellspacing="0">
  <tr><th rowspan="2">名称</th><th rowspan="2">期初</th><th rowspan="2">期末</th><th colspan="5">水</th><th colspan="5">电</th><th colspan="5">气</th><th colspan="3">其他</th><th colspan="4">合计</th></tr>
  <tr><% for (int i = 0; i < 3; i++) { %><th>应收量</th><th>实收量</th><th>应收</th><th>实收</th><th>欠收</th><% } %><th>应收</th><th>实收</th><th>欠收</th><th>应收</th><th>实收</th><th>欠收</th><th>收缴率</th></tr>
  <tbody id="typeRows"></tbody>
</table>
<script>
var form = document.getElementById('search');
function buildings(area) {
    post('/BuildingManage/GetDropBuildingsCode', { areaCode: area || 0 }, function (lists) {
        form.BUIL_CODE.innerHTML = lists[0].map(function (i) { return '<option value="' + i.Value + '">' + i.Text + '</option>'; }).join('');
    });
}
function load() {
    var fields = formFields(form);
    delete fields.indexPage;
    grid('grid', '/StatisticsReport/SeltFeeReportInfo', fields);
    return false;
}
function byType() {
    var q = '?TYPE=' + document.getElementById('type').value + '&S_TIME=' + form.FEE_STARTTIME.value + '&E_TIME=' + form.FEE_ENDTIME.value;
    post('/StatisticsReport/Fee_Report_List' + q, {}, function (r, text) { document.getElementById('typeRows').innerHTML = text; });
}
</script>
</body>
</html>
