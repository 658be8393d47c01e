<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<% bool isNew = (string)ViewData["MEDO_ID"] == "";
   string ro = (string)ViewData["MEAS_IS_REMOTE"] == "1" ? "readonly" : ""; %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表用量</title></head>
<body>
<h4>表用量（<%= DateTime.Now.ToString("yyyy-MM") %>）</h4>
<form method="post" action="/Meter/<%= isNew ? "Meter_Dosage_Insert" : "Meter_Dosage_UpDate" %>">
  <input type="hidden" name="MEDO_ID" value="<%= ViewData["MEDO_ID"] %>" /><input type="hidden" name="MEAS_ID" value="<%= ViewData["MEAS_ID"] %>" />
  <input type="hidden" name="MEOD_TIME" value="<%= DateTime.Now.ToString("yyyy-MM") %>" /><input type="hidden" name="MEOD_INPUT_TIME" value="<%= ViewData["MEOD_INPUT_TIME"] %>" />
  起数 <input name="MEDO_START_NUM" <%= ro %> value="<%= ViewData["MEDO_START_NUM"] %>" /> 止数 <input name="MEOD_END_NUM" <%= ro %> value="<%= ViewData["MEOD_END_NUM"] %>" /><br />
  尖 <input name="MEOD_TOP_DOSAGE" <%= ro %> value="<%= ViewData["MEOD_TOP_DOSAGE"] %>" /> 峰 <input name="MEOD_PEAK_DOSAGE" <%= ro %> value="<%= ViewData["MEOD_PEAK_DOSAGE"] %>" />
  平 <input name="MEOD_FLAT_DOSAGE" <%= ro %> value="<%= ViewData["MEOD_FLAT_DOSAGE"] %>" /> 谷 <input name="MEOD_VALLEY_DOSAGE" <%= ro %> value="<%= ViewData["MEOD_VALLEY_DOSAGE"] %>" /><br />
  来源 <input name="MEOD_SOURCE_TYPE" value="<%= Html.Encode(ViewData["MEOD_SOURCE_TYPE"]) %>" />
  状态 <select name="MEOD_STATUS"><% foreach (var s in new[] { "1:未审核", "2:已审核", "0:无效" }) { %><option value="<%= s[0] %>" <%= (string)ViewData["MEOD_STATUS"] == s.Substring(0, 1) ? "selected" : "" %>><%= s.Substring(2) %></option><% } %></select>
  <% if (ro == "") { %><input type="submit" value="保存" /><% } %>
</form>
</body>
</html>
