<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>单元信息</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>单元信息</h3>
小区 <%= Html.DropDownList("AREA_CODE", null, new { onchange = "buildings(this.value)" }) %>
楼栋 <select id="builCode" onchange="load()"></select>
<div id="grid"></div>
<form id="edit" onsubmit="return save()">
  单元名称 <input name="unitName" /> <input type="submit" value="保存" /> <input type="button" value="新增" onclick="unitCode = ''; this.form.reset()" />
</form>
<div id="message"></div>
<script>
var unitCode = '';
function options(list) { return list.map(function (i) { return '<option value="' + i.Value + '">' + i.Text + '</option>'; }).join(''); }
function buildings(areaCode) {
    post('/BuildingManage/GetDropBuildingsCode', { areaCode: areaCode }, function (lists) { builCode.innerHTML = options(lists[0]); load(); });
}
function load() {
    post('/BuildingManage/SeltRoomUnitsInfo', { buildCode: builCode.value }, function (store) {
        grid.innerHTML = '<table border="1" cellspacing="0">' + store.root.map(function (u) {
            return '<tr><td>' + u.UNIT_CODE + '</td><td>' + u.UNIT_NAME + '</td><td><a href="#" onclick="unitCode=\'' + u.UNIT_CODE
                + '\'; edit.unitName.value=\'' + u.UNIT_NAME + '\'; return false">修改</a> <a href="#" onclick="return del(\'' + u.UNIT_CODE + '\')">删除</a></td></tr>';
        }).join('') + '</table>';
    });
}
function save() {
    var fields = { builCode: builCode.value, unitName: edit.unitName.value };
    if (unitCode) fields.unitCode = unitCode;
    post('/BuildingManage/' + (unitCode ? 'EditRoomUnitsInfo' : 'SaveRoomUnitsInfo'), fields, function (r) { showResult(r); unitCode = ''; edit.reset(); load(); });
    return false;
}
function del(id) {
    post('/BuildingManage/DataUnitsInfoDelt', { delId: id }, function (r) { showResult(r); load(); });
    return false;
}
</script>
</body>
</html>
