<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表具</title><script src="/Content/site.js"></script></head>
<body>
<h4>表具 <%= ViewData["MEAS_CODE"] %>：<%= Html.Encode(ViewData["ROOM_CODE"]) %></h4>
<form id="meter" onsubmit="return save()">
  <input type="hidden" name="MEAS_ID_D" value="<%= ViewData["MEAS_ID"] %>" />
  模板 <select name="MEMO_CODE_D" onchange="details(this.value)"><%= ViewData["MEMO_CODE"] %></select>
  明细 <select name="DETAIL_CODE_D" onchange="detail(this.value)"><%= ViewData["DETAIL_CODE"] %></select>
  表类型 <select name="METY_CODE_D"><%= ViewData["METY_CODE"] %></select> 表计对象 <select name="MEOB_CODE_D"><%= ViewData["MEOB_CODE"] %></select><br />
  安装位置 <select name="SITY_CODE_D"><%= ViewData["SITY_CODE"] %></select> 初始读数 <input name="MEAS_INIT_READ_NUM_D" value="<%= ViewData["MEAS_INIT_READ_NUM"] %>" />
  状态 <input name="MEAS_METER_STATUS_D" value="<%= ViewData["MEAS_METER_STATUS"] %>" /> 安装日期 <input name="MEAS_TIME_D" value="<%= ViewData["MEAS_TIME"] %>" /><br />
  远传 <input name="MEAS_IS_REMOTE_D" value="<%= ViewData["MEAS_IS_REMOTE"] %>" /> 远传类型 <input name="MEAS_REMOTE_TYPE_D" value="<%= Html.Encode(ViewData["MEAS_REMOTE_TYPE"]) %>" />
  采集器 <input name="MEAS_COLLECTOR_CODE_D" value="<%= Html.Encode(ViewData["MEAS_COLLECTOR_CODE"]) %>" /> 通道 <input name="MEAS_CHANNEL_NO_D" value="<%= Html.Encode(ViewData["MEAS_CHANNEL_NO"]) %>" /><br />
  密码 <input name="MEAS_PASSWORD_D" value="<%= Html.Encode(ViewData["MEAS_PASSWORD"]) %>" /> 备注 <input name="MEAS_MARKET_D" value="<%= Html.Encode(ViewData["MEAS_MARKET"]) %>" />
  <input type="submit" value="保存" />
</form>
<div id="message"></div>
<script>
var form = document.getElementById('meter');
function details(memo) { post('/Meter/Meter_Mould_Detail_Show_Data', { MEMO_CODE: memo }, function (r, text) { form.DETAIL_CODE_D.innerHTML = text; }); }
function detail(code) {
    post('/Meter/R_METER_TYPE', { DETAIL_CODE: code }, function (r, text) { form.METY_CODE_D.innerHTML = text; });
    post('/Meter/R_METER_OBJECTS', { DETAIL_CODE: code }, function (r, text) { form.MEOB_CODE_D.innerHTML = text; });
}
function save() { post('/Meter/Meter_Assign_Edit_Run', formFields(form), function (r) { showResult(r); if (r.Flag && parent.load) parent.load(1); }); return false; }
</script>
</body>
</html>
