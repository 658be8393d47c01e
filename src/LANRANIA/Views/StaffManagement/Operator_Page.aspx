<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>操作员</title><script src="/Content/site.js"></script></head>
<body>
<h3>操作员</h3>
<form id="oper" onsubmit="return save(this)">
  编号 <input name="OPER_CODE" /> 名称 <input name="OPER_NAME" /><br />
  状态 <%= Html.DropDownList("OPER_IS_USE") %> 类型 <%= Html.DropDownList("OPER_TYPE") %><br />
  区域 <%= Html.DropDownList("powerAreaId", (IEnumerable<SelectListItem>)ViewData["POWERAREAASSIGN"]) %>
  角色 <%= Html.DropDownList("powerRoleId", (IEnumerable<SelectListItem>)ViewData["POWERROLEASSIGN"]) %><br />
  备注 <input name="OPER_MARKET" /><br />
  默认密码：<%= ViewData["OPER_PW"] %><br />
  <input type="submit" value="保存" /> <a href="/StaffManagement/Operator">返回</a>
</form>
<div id="message"></div>
<script>
var rowId = new URLSearchParams(location.search).get('rowId'), form = document.getElementById('oper');
if (rowId) {
    form.OPER_CODE.readOnly = form.OPER_NAME.readOnly = true;
    post('/StaffManagement/SeltOperatorInForm', { rowId: rowId }, function (store) {
        var o = store.root[0];
        form.OPER_CODE.value = o.OPER_CODE; form.OPER_NAME.value = o.OPER_NAME; form.OPER_MARKET.value = o.OPER_MARKET;
        form.OPER_IS_USE.value = o.OPER_IS_USE; form.OPER_TYPE.value = o.OPER_TYPE;
        form.powerAreaId.value = o.AREA_CODE; form.powerRoleId.value = o.ROLE_ID;
    });
}
function save(form) {
    var fields = formFields(form, true);
    if (rowId) fields.rowId = rowId;
    post('/StaffManagement/' + (rowId ? 'UpdataOperatorIndo' : 'SaveOperatorIndo'), fields, showResult);
    return false;
}
</script>
</body>
</html>
