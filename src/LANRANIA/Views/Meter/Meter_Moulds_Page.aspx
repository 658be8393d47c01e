<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表计模板</title><script src="/Content/site.js"></script></head>
<body>
<% if ((string)ViewData["Page_Name"] == "Meter_Moulds_Add") { %>
<form id="f" onsubmit="return save('Meter_Moulds_Add_Run')">
  小区 <select name="AREA_CODE_D"><%= ViewData["AREA_CODE_LIST"] %></select> 模板名称 <input name="MEMO_NAME_D" /> <input type="submit" value="保存" />
</form>
<% } else { %>
<form id="f" onsubmit="return save('Mould_Detail_Add_Run')">
  模板 <%= Html.Encode(ViewData["MEMO_NAME"]) %><input type="hidden" name="MEMO_CODE_D" value="<%= Html.Encode(Request.QueryString["MEMO_CODE"]) %>" />
  明细名称 <input name="MEMD_NAME_D" /> 表类型 <%= Html.DropDownList("METY_CODE_D", (IEnumerable<SelectListItem>)ViewData["METY_CODE"], new { required = "required" }) %>
  表计对象 <%= Html.DropDownList("MEOB_CODE_D", (IEnumerable<SelectListItem>)ViewData["MEOB_CODE"], new { required = "required" }) %> <input type="submit" value="保存" />
</form>
<% } %>
<div id="message"></div>
<script>
function save(action) {
    post('/Meter/' + action, formFields(document.getElementById('f')), function (r) { showResult(r); if (r.Flag && parent.done) parent.done(r); });
    return false;
}
</script>
</body>
</html>
