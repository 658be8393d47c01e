<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>业主入伙</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>业主入伙</h3>
<form id="search" onsubmit="return load(1)">
  业主 <input name="OWNE_NAME" /> 房号 <input name="ROOM_NAME" /> 类型 <%= Html.DropDownList("OWNE_TYPE") %> 状态 <%= Html.DropDownList("OWJO_IFNOT") %>
  <input type="submit" value="查询" /> <a href="/CustomersManage/RoomOwnerJoinInfoForm">新增入伙</a>
</form>
<div id="grid"></div>
<h4>按房屋树入伙：选中节点下的全部房屋</h4>
<table><tr><td valign="top"><ul id="tree"></ul></td><td valign="top">
  选中：<span id="node"></span> <span id="present"></span><br />
  业主编号 <input id="owneCode" /> <input type="button" value="入伙" onclick="treeJoin()" />
</td></tr></table>
<div id="message"></div>
<script>
var node = null;
function load(p) {
    grid('grid', '/CustomersManage/SeltOwnerJoinInfo', formFields(document.getElementById('search'), true), p, function (row) {
        return '<a href="/CustomersManage/RoomOwnerJoinInfoForm?OWJO_CODE=' + row.OWJO_CODE + '">修改</a> '
            + (row.OWJO_IFNOT == '1' ? '<a href="#" onclick="return moveOut(' + row.OWJO_CODE + ',' + row.OWNE_CODE + ')">迁出</a>' : '');
    });
    return false;
}
function moveOut(owjo, owne) { post('/CustomersManage/OwnerJoinInfoDelt', { OWJO_CODE: owjo, OWNE_CODE: owne }, function (r) { showResult(r); load(1); }); return false; }
function select(n) {
    node = n; document.getElementById('node').textContent = n.NODE_TEXT; document.getElementById('present').textContent = '';
    if (n.NODE_TYPE == 'ROOMS') post('/CustomersManage/OwnerJoinPresent', { ROOM_CODE: n.NODE_ID }, function (r, text) {
        document.getElementById('present').textContent = text == 'roomJoinFlag:1' ? '（已有业主）' : '（无业主）';
    });
}
function treeJoin() {
    if (!node) { showResult('请先选择节点'); return; }
    post('/CustomersManage/SaveOwnerJoinInfoTreeSpeed', { roomCodeArray: [document.getElementById('owneCode').value, node.NODE_TYPE, node.NODE_ID].join(',') },
        function (r) { showResult(r); load(1); });
}
roomTree(select);
load(1);
</script>
</body>
</html>
