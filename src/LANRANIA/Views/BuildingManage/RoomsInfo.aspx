<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>房屋信息</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>房屋信息</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<form id="search" onsubmit="return page.load(1)">
  <input type="hidden" name="AREA_CODE" /><input type="hidden" name="BUIL_CODE" />
  单元 <select name="UNIT_CODE"></select> 房号 <input name="ROOM_NAME" /> 户型 <%= Html.DropDownList("ROTY_CODE") %>
  朝向 <%= Html.DropDownList("ORTY_CODE") %> 收费类型 <%= Html.DropDownList("CHTY_CODE") %> 状态 <%= Html.DropDownList("ROOM_STATUS") %>
  <input type="submit" value="查询" /> <input type="button" value="新增房屋" onclick="addRoom()" />
</form>
<div id="grid"></div>
<div id="message"></div>
</td></tr></table>
<script>
var node = null, form = document.getElementById('search');
var page = screen({ name: 'page', grid: 'grid', search: form, key: 'ROOM_CODE', list: '/BuildingManage/SeltRoomsInfo', read: true, del: '/BuildingManage/DeltRoomsInfo' });
page.open = function (id) { location.href = '/BuildingManage/RoomsInfoForm?rowId=' + id; return false; };
function select(n) {
    node = n;
    if (n.NODE_TYPE == 'AREAS') { form.AREA_CODE.value = n.NODE_ID; form.BUIL_CODE.value = ''; form.UNIT_CODE.innerHTML = ''; }
    if (n.NODE_TYPE == 'BUILDINGS') {
        form.BUIL_CODE.value = n.NODE_ID;
        post('/BuildingManage/GetDropUnitInfo', { buildCode: n.NODE_ID }, function (list) {
            form.UNIT_CODE.innerHTML = list.map(function (i) { return '<option value="' + i.Value + '">' + i.Text + '</option>'; }).join('');
        });
    }
    if (n.NODE_TYPE == 'UNITS') form.UNIT_CODE.value = n.NODE_ID;
    if (n.NODE_TYPE != 'ROOMS') page.load(1); else page.open(n.NODE_ID);
}
function addRoom() {
    var unit = form.UNIT_CODE.value;
    if (!unit) { showResult('请先选择单元'); return; }
    location.href = '/BuildingManage/RoomsInfoForm?userType=add&nodeType=UNITS&nodeId=' + unit;
}
roomTree(select);
page.load(1);
</script>
</body>
</html>
