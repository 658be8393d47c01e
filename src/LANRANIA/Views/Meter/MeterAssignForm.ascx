<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<%-- The meter fields of Meter_Assign_Page and Change_Meter_Page. Page_Name: Add, Edit, Del, Tree, or "" to change a meter (OLD_MEAS_ID). --%>
<% string mode = (string)ViewData["Page_Name"]; %>
<form id="meter" onsubmit="return saveMeter()">
  <input type="hidden" name="ROOM_CODE_D" value="<%= Html.Encode(ViewData["ROOM_CODE_ALL"] ?? ViewData["ROOM_CODE_D"]) %>" />
  <input type="hidden" name="OLD_MEAS_ID" value="<%= Html.Encode(ViewData["OLD_MEAS_ID"]) %>" />
  <input type="hidden" name="OBJ_FLAG" value="<%= Html.Encode(Request.Form["OBJ_FLAG"]) %>" />
  <% if (mode == "Edit" || mode == "Del") { %>
  原模板 <select name="OLD_MEMO_CODE_D" onchange="details(this.value, 'OLD_DETAIL_CODE_D', 'Old_Meter_Mould_Detail_Data')"><%= ViewData["METER_MOULDS"] %></select>
  原明细 <select name="OLD_DETAIL_CODE_D"></select><br />
  <% } %>
  <% if (mode != "Del") { %>
  模板 <select name="MEMO_CODE_D" onchange="details(this.value, 'DETAIL_CODE_D', 'Meter_Mould_Detail_Data')"><%= ViewData["METER_MOULDS"] %></select>
  明细 <select name="DETAIL_CODE_D"></select> 安装位置 <select name="SITY_CODE_D"><%= ViewData["PARAM_SITE_TYPE"] %></select><br />
  初始读数 <input name="MEAS_INIT_READ_NUM_D" value="0" /> 状态 <select name="MEAS_METER_STATUS_D"><option value="3">正常</option><option value="1">未试抄</option><option value="2">未设置</option><option value="0">无效</option></select>
  安装日期 <input name="MEAS_TIME_D" /> 远传 <select name="MEAS_IS_REMOTE_D"><option value="0">手抄</option><option value="1">远传</option></select><br />
  远传类型 <input name="MEAS_REMOTE_TYPE_D" /> 采集器 <input name="MEAS_COLLECTOR_CODE_D" /> 通道 <input name="MEAS_CHANNEL_NO_D" /> 密码 <input name="MEAS_PASSWORD_D" /><br />
  <% if (mode != "Edit") { %>起始表号 <input name="MEAS_CODE_D" /> 截止表号 <input name="End_MEAS_CODE_D" /> <input type="button" value="检查表号" onclick="findCode()" /><% } %>
  备注 <input name="MEAS_MARKET_D" /><br />
  <% } %>
  房屋数：<%= ViewData["ROM_CODE_COUNT"] ?? "1" %> <input type="submit" value="保存" />
</form>
<div id="message"></div>
<script>
var mode = '<%= mode %>', form = document.getElementById('meter');
function details(memo, target, action) {
    post('/Meter/' + action, { MEMO_CODE: memo }, function (r, text) { form.elements[target].innerHTML = text; });
}
function findCode() {
    post('/Meter/Find_Meas_Code', { MEAS_CODE_D: form.MEAS_CODE_D.value, End_MEAS_CODE_D: form.End_MEAS_CODE_D.value }, function (r, text) { showResult(text); });
}
function saveMeter() {
    var action = { Add: 'Meter_Assign_All_Add_Run', Edit: 'Meter_Assign_All_Edit_Run', Del: 'Meter_Assign_All_Del_Run', Tree: 'MeterAssignAllAddRun' }[mode] || 'Meter_Assign_All_Add_Run';
    var fields = formFields(form);
    if (mode == 'Del') fields.DETAIL_CODE_D = fields.OLD_DETAIL_CODE_D;
    post('/Meter/' + action, fields, function (r) { showResult(r); if (r.Flag && parent.load) parent.load(1); });
    return false;
}
</script>
