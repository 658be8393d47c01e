<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表计类型</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>表计类型（共 <%= ViewData["ListCount"] %> 种）</h3>
<table border="1" cellspacing="0">
  <tr><th>编号</th><th>名称</th><th>对象</th><th>型号</th><th>规格</th><th>倍率</th><th>整数位</th><th>小数位</th><th></th></tr>
  <%= ViewData["ThisList"] %>
</table>
<form id="add" onsubmit="return add()">
  编号 <input name="METY_CODE" /> 名称 <input name="METY_NAME" /> 对象 <%= Html.DropDownList("METY_TYPE") %> 型号 <input name="METY_MODEL" />
  规格 <input name="METY_SPECS" /> 倍率 <input name="METY_MULTIPLYING_FACTOR" value="1" /> 整数位 <input name="METY_INT_RANGE" value="6" /> 小数位 <input name="METY_DEC_RANGE" value="2" />
  <input type="submit" value="新增" />
</form>
<div id="message"></div>
<script>
var columns = ['METY_CODE', 'METY_NAME', 'METY_TYPE', 'METY_MODEL', 'METY_SPECS', 'METY_MULTIPLYING_FACTOR', 'METY_INT_RANGE', 'METY_DEC_RANGE'];
function done(r, text) { showResult(text); setTimeout(function () { location.reload(); }, 800); }
function show(c, editing) {
    document.getElementById('Meter_Type_Data_TR_' + c).style.display = editing ? 'none' : '';
    document.getElementById('Meter_Type_Edit_TR_' + c).style.display = editing ? '' : 'none';
}
function display_edit(c) { show(decodeURIComponent(c), true); }
function display_edit_clear(c) { show(decodeURIComponent(c), false); }
function edit_run(c) {
    c = decodeURIComponent(c);
    var fields = {};
    columns.forEach(function (k) { fields[k] = document.getElementById(k + '_E_' + c).value; });
    post('/Meter/Meter_Type_Edit_Run', fields, done);
}
function display_del(c) { post('/Meter/Meter_Type_Del_Run', { METY_CODE: decodeURIComponent(c) }, done); }
function add() { post('/Meter/Meter_Type_Add_Run', formFields(document.getElementById('add')), done); return false; }
</script>
</body>
</html>
