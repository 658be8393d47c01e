<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>快速入伙</title><script src="/Content/site.js"></script></head>
<body>
<h3>业主快速入伙多套房屋</h3>
<form id="search" onsubmit="return load(1)">
  名称 <input name="OWNE_NAME" /> 类型 <%= Html.DropDownList("OWNE_TYPE") %> 状态 <%= Html.DropDownList("OWNE_STATUS") %> 性别 <%= Html.DropDownList("OWPE_SEX") %>
  <input type="submit" value="查询" />
</form>
<div id="grid"></div>
房屋编号（逗号分隔） <input id="roomCode" /> <input type="button" value="入伙" onclick="join()" />
<div id="message"></div>
<script>
function load(p) {
    grid('grid', '/CustomersManage/GetOwnersInfo', formFields(document.getElementById('search'), true), p, function (row) {
        return '<input type="radio" name="owne" value="' + row.OWNE_CODE + '" />';
    });
    return false;
}
function join() {
    var owner = document.querySelector('[name=owne]:checked');
    if (!owner) { showResult('请选择业主'); return; }
    post('/CustomersManage/SaveOwnerJoinInfoSpeed', { roomCode: document.getElementById('roomCode').value, owneCode: owner.value }, showResult);
}
load(1);
</script>
</body>
</html>
