<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>基础参数</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>基础参数</h3>
参数组 <select id="group" onchange="loadTypes()"><option value="ROOMS">房屋参数</option><option value="OWNERS">业主参数</option><option value="METER">仪表参数</option></select>
参数 <select id="table" onchange="load()"></select>
<div id="message"></div>
<div id="grid"></div>
<form id="edit" onsubmit="return save()">
  编号 <input name="CODE" readonly /> 名称 <input name="NAME" />
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="fill()" />
</form>
<script>
function loadTypes() {
    post('/BaseParameters/GetDropParameters', { strParametersValue: group.value }, function (list) {
        table.innerHTML = list.map(function (i) { return '<option value="' + i.Value + '">' + i.Text + '</option>'; }).join('');
        load();
    });
}
function load() {
    post('/BaseParameters/DataParameters', { groupValue: group.value, strDropValue: table.value }, function (store) {
        var rows = store.root, html = '<table border="1" cellspacing="0">';
        rows.forEach(function (r, n) {
            html += '<tr>' + Object.keys(r).map(function (c) { return '<td>' + r[c] + '</td>'; }).join('')
                + '<td><a href="#" onclick="fill(rowsData[' + n + ']);return false">修改</a> <a href="#" onclick="del(\'' + r[Object.keys(r)[0]] + '\');return false">删除</a></td></tr>';
        });
        window.rowsData = rows;
        grid.innerHTML = html + '</table>';
        fill();
    });
}
// a parameter table's columns are its code and its name, in that order
function fill(row) {
    var values = row ? Object.keys(row).map(function (k) { return row[k]; }) : ['', ''];
    edit.CODE.value = values[0]; edit.NAME.value = values[1];
}
function save() {
    var json = 'CODE=' + edit.CODE.value + '&NAME=' + edit.NAME.value;
    post('/BaseParameters/' + (edit.CODE.value ? 'DataParametersUPdate' : 'DataParametersSave'),
        { groupValue: group.value, strDropValue: table.value, insertJson: json }, function (r) { showResult(r); load(); });
    return false;
}
function del(id) {
    post('/BaseParameters/DataParametersDelt', { delId: id, tableName: table.value }, function (r) { showResult(r); load(); });
}
loadTypes();
</script>
</body>
</html>
