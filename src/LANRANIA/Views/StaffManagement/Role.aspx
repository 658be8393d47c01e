<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色管理</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>角色管理</h3>
<form id="role" onsubmit="return saveRole(this)">
  <input type="hidden" name="roleId" /> 角色名称 <input name="roleName" /> 状态 <%= Html.DropDownList("roleIsUse", (IEnumerable<SelectListItem>)ViewData["ROLE_IS_USE"]) %>
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="this.form.reset(); this.form.roleId.value = ''" />
</form>
<div id="message"></div>
<ul id="roles"></ul>
<h4>角色 <span id="roleName"></span> 的功能与操作员</h4>
<div id="tree"><%= ViewData["Tree_Page"] %></div>
<table border="1" cellspacing="0"><tr><th></th><th>名称</th><th>编号</th><th>类型</th><th>启用</th></tr><%= ViewData["OperatorList"] %></table>
<input type="button" value="保存角色的功能与操作员" onclick="saveAll()" />
<script>
var currentRole = '';
function loadRoles() {
    post('/StaffManagement/RoleInfoSelt', {}, function (html) {
        document.getElementById('roles').innerHTML = html;
        hideButtons(document.body.getAttribute('data-hide'));
    });
}
function display_edit(roleId) {
    post('/StaffManagement/RoleUpdate', { rowId: roleId }, function (list) {
        var f = document.getElementById('role');
        f.roleId.value = list[0].ROLE_ID; f.roleName.value = list[0].ROLE_NAME; f.roleIsUse.value = list[0].ROLE_IS_USE;
    });
}
function tick(name, store, col) {
    var boxes = document.getElementsByName(name), ids = store.root.map(function (r) { return r[col]; });
    for (var i = 0; i < boxes.length; i++) boxes[i].checked = ids.indexOf(boxes[i].value) >= 0;
}
function RoleClick(roleId, roleName) {
    currentRole = roleId;
    document.getElementById('roleName').innerHTML = roleName;
    post('/StaffManagement/SeltRoleInfoId', { roleId: roleId }, function (s) { tick('Role_checkbox', s, 'FUNC_ID'); });
    post('/StaffManagement/SeltOperatorId', { roleId: roleId }, function (s) { tick('Operator_checkbox', s, 'OPER_ID'); });
}
function checked(name) {
    var boxes = document.getElementsByName(name), ids = [];
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
    return ids.join(',');
}
function saveRole(form) {
    var fields = formFields(form, true);
    post('/StaffManagement/' + (fields.roleId ? 'RoleInfoEdit' : 'RoleInfoSave'), fields, function (r) { showResult(r); loadRoles(); });
    return false;
}
function saveAll() {
    if (!currentRole) { showResult('请先选择角色'); return; }
    post('/StaffManagement/roleAllSave', { roleInfo: checked('Role_checkbox'), operatorInfo: checked('Operator_checkbox'), roleId: currentRole }, showResult);
}
loadRoles();
</script>
</body>
</html>
