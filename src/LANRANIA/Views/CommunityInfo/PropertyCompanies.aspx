<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<% System.Data.DataRow row = ((System.Data.DataTable)ViewData["roomCompanysData"]).Rows[0];
   bool isNew = row["COMP_CODE"].ToString() == ""; %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>物业公司</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>物业公司</h3>
<form id="company" onsubmit="return save(this)">
  名称 <input name="COMP_NAME" value="<%= Html.Encode(row["COMP_NAME"]) %>" /><br />
  法人 <input name="COMP_LEGAL_PERSON" value="<%= Html.Encode(row["COMP_LEGAL_PERSON"]) %>" /><br />
  地址 <input name="COMP_ADDRESS" value="<%= Html.Encode(row["COMP_ADDRESS"]) %>" /><br />
  电话 <input name="COMP_PHONE" value="<%= Html.Encode(row["COMP_PHONE"]) %>" /><br />
  备注 <input name="COMP_MARKET" value="<%= Html.Encode(row["COMP_MARKET"]) %>" /><br />
  <input type="submit" value="保存" />
</form>
<div id="message"></div>
<script>
var isNew = <%= isNew ? "true" : "false" %>;
function save(form) {
    post('/CommunityInfo/' + (isNew ? 'SavePropertyCompanies' : 'EditPropertyCompanies'), formFields(form, true), function (r) {
        if (showResult(r)) isNew = false;
    });
    return false;
}
</script>
</body>
</html>
