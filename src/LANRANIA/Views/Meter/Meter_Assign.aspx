<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表计分配</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>表计分配</h3>
<form id="search" onsubmit="return load(1)">
  表类型 <%= Html.DropDownList("METY_CODE") %> 远传 <%= Html.DropDownList("MEAS_IS_REMOTE") %> 表号 <input name="MEAS_CODE" /> 房号 <input name="ROOM_NAME" />
  <input type="submit" value="查询" />
</form>
<div id="grid"></div>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
  选中：<span id="node"></span><div id="rooms"></div>
  <input type="button" value="为选中房屋装表" onclick="openForm('Add')" /> <input type="button" value="批量修改选中房屋的表" onclick="openForm('Edit')" />
  <input type="button" value="批量删除选中房屋的表" onclick="openForm('Del')" /> <input type="button" value="为节点下全部房屋装表" onclick="openForm('Tree')" />
</td></tr></table>
<form id="openPage" method="post" action="/Meter/Meter_Assign_All_Add" target="work">
  <input type="hidden" name="PAGE_TYPE" /><input type="hidden" name="ROOM_CODE" /><input type="hidden" name="AREA_CODE" /><input type="hidden" name="OBJ_FLAG" />
</form>
<div id="message"></div>
<iframe name="work" id="work" style="width:100%;height:420px;border:0"></iframe>
<script>
var node = null, area = '';
function load(p) {
    grid('grid', '/Meter/Meter_Assign_MD', formFields(document.getElementById('search'), true), p, function (row) {
        return '<a href="/Meter/Meter_Show_Data?Meas_ID=' + row.MEAS_ID + '" target="work">查看修改</a> '
            + '<a href="/Meter/Change_Meter_Page?AREA_CODE=' + row.AREA_CODE + '&ROOM_CODE=' + row.ROOM_CODE + '&OLD_MEAS_ID=' + row.MEAS_ID + '" target="work">换表</a> '
            + '<a href="#" onclick="return del(' + row.MEAS_ID + ')">删除</a> <a href="#" onclick="return meterStatus(' + row.MEAS_ID + ')">状态</a>';
    });
    return false;
}
function del(id) { post('/Meter/Meter_Assign_Del_Run', { MEAS_ID: id }, function (r) { showResult(r); load(1); }); return false; }
function meterStatus(id) { post('/Meter/Meter_Assign_STATUS', { MEAS_ID: id }, function (r, text) { showResult('表具状态：' + text); }); return false; }
roomTree(function (n) {
    node = n; document.getElementById('node').textContent = n.NODE_TEXT;
    if (n.NODE_TYPE == 'AREAS') area = n.NODE_ID;
    if (n.NODE_TYPE == 'UNITS') post('/BuildingManage/RoomsInfoViewTree', { nodeId: n.NODE_ID, nodeType: 'UNITS' }, function (store) {
        document.getElementById('rooms').innerHTML = store.root.map(function (r) { return '<label><input type="checkbox" name="room" value="' + r.NODE_ID + '" />' + r.NODE_TEXT + '</label> '; }).join('');
    });
});
function openForm(type) {
    var f = document.getElementById('openPage'), rooms = Array.prototype.map.call(document.querySelectorAll('[name=room]:checked'), function (c) { return c.value; });
    if (type == 'Tree' ? !node : !rooms.length) { showResult('请先选择节点或房屋'); return; }
    f.PAGE_TYPE.value = type; f.AREA_CODE.value = area; f.OBJ_FLAG.value = node.NODE_TYPE;
    f.ROOM_CODE.value = type == 'Tree' ? node.NODE_ID : rooms.join(',');
    f.submit();
}
load(1);
</script>
</body>
</html>
