<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>用量登记</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>用量登记（本月）</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<form id="search" onsubmit="return load(1)">
  业主 <input name="OWNE_NAME" /> 表类型 <%= Html.DropDownList("METY_CODE") %> 状态 <%= Html.DropDownList("MEOD_STATUS") %>
  <input type="submit" value="查询" /> <input type="button" value="节点的表具" onclick="meters()" />
</form>
<div id="grid"></div>
<div id="message"></div>
<iframe id="work" style="width:100%;height:400px;border:0"></iframe>
</td></tr></table>
<script>
var node = { NODE_ID: '', NODE_TYPE: '' }, rows = {};
function load(p) {
    var fields = formFields(document.getElementById('search'), true);
    fields.nodeId = node.NODE_ID; fields.nodeType = node.NODE_TYPE; fields.pagesize = 15;
    grid('grid', '/Meter/SeltMeterDesageData', fields, p, function (row) {
        rows[row.MEAS_ID] = row;
        return row.MEOD_STATUS == '1' && row.MEAS_IS_REMOTE != '1'
            ? '止数 <input id="end' + row.MEAS_ID + '" value="' + row.MEOD_END_NUM + '" size="6" /> <a href="#" onclick="return save(' + row.MEAS_ID + ')">保存</a>' : '';
    });
    return false;
}
function save(id) {
    var r = rows[id], e = encodeURIComponent;
    post('/Meter/MeterDosagePageSave', { measId: id, medoId: r.MEDO_ID, MEDO_START_NUM: r.MEDO_START_NUM, MEOD_END_NUM: e(document.getElementById('end' + id).value),
        MEOD_TOP_DOSAGE: r.MEOD_TOP_DOSAGE, MEOD_PEAK_DOSAGE: r.MEOD_PEAK_DOSAGE, MEOD_FLAT_DOSAGE: r.MEOD_FLAT_DOSAGE, MEOD_VALLEY_DOSAGE: r.MEOD_VALLEY_DOSAGE,
        MEOD_SOURCE_TYPE: e(r.MEOD_SOURCE_TYPE || '手工'), MEOD_MARKET: e(r.MEOD_MARKET) }, function (res) { showResult(res); load(1); });
    return false;
}
function meters() {
    var type = { ROOMS: 'Room', UNITS: 'Unit', BUILDINGS: 'Buil' }[node.NODE_TYPE];
    if (type) document.getElementById('work').src = '/Meter/Meter_Dosage_MD?Data_Code=' + node.NODE_ID + '&Data_Type=' + type;
}
roomTree(function (n) { node = n; load(1); });
load(1);
</script>
</body>
</html>
