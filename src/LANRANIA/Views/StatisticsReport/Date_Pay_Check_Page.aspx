<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>按日期缴费情况</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>按日期缴费情况</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<form id="search" onsubmit="return load(1)">
  <input type="hidden" name="nodeType" /><input type="hidden" name="nodeId" />
  业主 <input name="OWNER_NAME" /> 日期 <input name="FEE_TIME" value="<%= DateTime.Now.ToString("yyyy-MM-dd") %>" /> 状态 <%= Html.DropDownList("HANDIN_FEE_STATUS") %>
  <input type="submit" value="查询" />
</form>
<div id="grid"></div>
</td></tr></table>
<script>
var form = document.getElementById('search');
function load(p) {
    var fields = formFields(form, true);
    fields.pagesize = 15;
    grid('grid', '/StatisticsReport/SeltDatePayCheckPageInfo', fields, p);
    return false;
}
roomTree(function (n) { form.nodeType.value = n.NODE_TYPE; form.nodeId.value = n.NODE_ID; load(1); });
load(1);
</script>
</body>
</html>
