<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>快速构建</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>楼栋快速构建</h3>
<form id="make">
  小区 <%= Html.DropDownList("AREA_CODE") %> 楼栋名称 <input name="BUIL_NAME" /><br />
  单元数 <input name="UNIT_COUNT" value="1" /> 层数 <input name="FLOOR_COUNT" value="1" /> 每层户数 <input name="ROOMS" value="2" /><br />
  户型 <%= Html.DropDownList("ROTY_CODE") %> 朝向 <%= Html.DropDownList("ORTY_CODE") %>
  建筑面积 <input name="ROOM_BUILD_ACREAGE" value="0" /> 使用面积 <input name="ROOM_USE_ACREAGE" value="0" /><br />
  <input type="button" value="查重" onclick="find()" /> <input type="button" value="构建" onclick="build()" />
</form>
<div id="message"></div>
<div id="taken"></div>
<script>
var f = document.getElementById('make');
function n(name) { return parseInt(f[name].value, 10) || 0; }
function content() {
    var rooms = [];
    for (var i = 1; i <= n('ROOMS'); i++)
        rooms.push({ ROOM_NO: i, ROTY_CODE: n('ROTY_CODE'), ORTY_CODE: n('ORTY_CODE'), ROOM_BUILD_ACREAGE: parseFloat(f.ROOM_BUILD_ACREAGE.value) || 0, ROOM_USE_ACREAGE: parseFloat(f.ROOM_USE_ACREAGE.value) || 0 });
    return rooms;
}
// the codes that the build will make: units "n单元", rooms floor * 100 + number
function find() {
    var units = [], rooms = [];
    for (var u = 1; u <= n('UNIT_COUNT'); u++) units.push(u + '单元');
    for (var fl = 1; fl <= n('FLOOR_COUNT'); fl++) content().forEach(function (r) { rooms.push(fl * 100 + r.ROOM_NO); });
    post('/BuildingManage/FindRoomsCode', { roomAreas: f.AREA_CODE.value, roomBuildings: encodeURIComponent(f.BUIL_NAME.value),
        roomUnits: encodeURIComponent(units.join(',')), rooms: rooms.join(',') }, function (store) {
        taken.innerHTML = store.root.length ? '已存在：' + store.root.map(function (r) { return [r.BUIL_NAME, r.UNIT_NAME, r.ROOM_NAME].join(' '); }).join('；') : '没有重复';
    });
}
function build() {
    post('/BuildingManage/RoomSpeedBuildMake', {
        roomArea: JSON.stringify({ AREA_CODE: n('AREA_CODE'), BUIL_NAME: f.BUIL_NAME.value }),
        roomCount: JSON.stringify({ UNIT_COUNT: n('UNIT_COUNT'), FLOOR_COUNT: n('FLOOR_COUNT') }),
        roomContent: JSON.stringify(content()) }, function (r) { showResult(r); find(); });
}
</script>
</body>
</html>
