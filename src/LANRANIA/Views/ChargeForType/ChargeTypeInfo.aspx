<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>收费类别</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>收费类别</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<form id="type" onsubmit="return save()">
  小区 <span id="areaName"></span> 类别名称 <input name="CHTY_NAME" />
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="chty = ''; this.form.reset()" /> <input type="button" value="删除" onclick="del()" />
  <input type="button" value="添加收费项目" onclick="addItems()" />
</form>
<div id="message"></div>
<div id="items"></div>
<iframe id="addFrame" style="width:100%;height:400px;border:0"></iframe>
</td></tr></table>
<script>
var area = '', chty = '', form = document.getElementById('type');
function reload() {
    post('/ChargeForType/ChargeTypeInfoViewTree', {}, function (store) {
        var html = '';
        store.root.forEach(function (n) {
            html += n.NODE_TYPE == '1' ? '</ul></li><li><a href="#" onclick="return pick(\'' + n.AREA_CODE + '\',\'\',\'' + n.NODE_TEXT + '\')">' + n.NODE_TEXT + '</a><ul>'
                : '<li><a href="#" onclick="return pick(\'' + n.AREA_CODE + '\',\'' + n.NODE_ID + '\',\'' + n.NODE_TEXT + '\')">' + n.NODE_TEXT + '</a></li>';
        });
        document.getElementById('tree').innerHTML = html.substr(10) + '</ul></li>';
    });
}
function pick(a, t, text) {
    area = a; chty = t; form.reset();
    if (t) form.CHTY_NAME.value = text; else document.getElementById('areaName').textContent = text;
    loadItems();
    return false;
}
function loadItems() {
    if (!chty) { document.getElementById('items').innerHTML = ''; return; }
    post('/ChargeForType/SeltChargeTypeInfo', { chtyCode: chty }, function (store) {
        document.getElementById('items').innerHTML = '<table border="1" cellspacing="0"><tr><th>项目</th><th>价格</th><th></th></tr>' + store.root.map(function (i) {
            return '<tr><td>' + i.CHIT_NAME + '</td><td><select onfocus="prices(this,' + i.CHIT_CODE + ')" onchange="setPrice(' + i.CHIT_CODE + ', this.value)"><option value="' + i.CHPR_CODE + '">'
                + i.CHPR_NAME + ' ' + i.CHPR_DEFAULT_PRICE + '</option></select></td><td><a href="#" onclick="return removeItem(' + i.CHIT_CODE + ')">移出</a></td></tr>';
        }).join('') + '</table>';
    });
}
function prices(select, item) {
    if (select.loaded) return;
    select.loaded = true;
    post('/ChargeForType/SeltChargePriceInfo', { itemCode: item }, function (store) {
        var current = select.value;
        select.innerHTML = store.root.map(function (p) { return '<option value="' + p.CHPR_CODE + '">' + p.CHPR_NAME + ' ' + p.CHPR_DEFAULT_PRICE + '</option>'; }).join('');
        select.value = current;
    });
}
function setPrice(item, price) { post('/ChargeForType/SaveChargeTypeDetailInfo', { CHTY_CODE: chty, CHIT_CODE: item, CHPR_CODE: price }, showResult); }
function removeItem(item) { post('/ChargeForType/DelChargeItemInfo', { CHTY_CODE: chty, CHIT_CODE: item }, function (r) { showResult(r); loadItems(); }); return false; }
function save() {
    if (!area) { showResult('请先选择小区'); return false; }
    var fields = { CHTY_NAME: encodeURIComponent(form.CHTY_NAME.value), AREA_CODE: area };
    if (chty) fields.CHTY_CODE = chty;
    post('/ChargeForType/' + (chty ? 'EditChargeTypeInfo' : 'SaveChargeTypeInfo'), fields, function (r) { showResult(r); reload(); });
    return false;
}
function del() { if (chty) post('/ChargeForType/DelChargeTypeInfo', { CHTY_CODE: chty }, function (r) { showResult(r); chty = ''; reload(); loadItems(); }); }
function addItems() { if (chty) document.getElementById('addFrame').src = '/ChargeForType/ChargeTypeAddItem?areaCode=' + area + '&chtyCode=' + chty; }
reload();
</script>
</body>
</html>
