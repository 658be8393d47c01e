<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>添加收费项目</title><script src="/Content/site.js"></script></head>
<body>
<h4>选择要加入类别的收费项目及其价格</h4>
<div id="items"></div>
<input type="button" value="加入" onclick="save()" />
<div id="message"></div>
<script>
var q = new URLSearchParams(location.search), chty = q.get('chtyCode');
function load() {
    post('/ChargeForType/SeltChargeItemInfo', { areaCode: q.get('areaCode'), chtyCode: chty }, function (store) {
        var box = document.getElementById('items');
        box.innerHTML = store.root.map(function (i) {
            return '<div><input type="checkbox" value="' + i.CHIT_CODE + '" /> ' + i.CHIT_NAME + ' <select id="price' + i.CHIT_CODE + '"></select></div>';
        }).join('');
        store.root.forEach(function (i) {
            post('/ChargeForType/SeltChargePriceInfo', { itemCode: i.CHIT_CODE }, function (prices) {
                document.getElementById('price' + i.CHIT_CODE).innerHTML = prices.root.map(function (p) {
                    return '<option value="' + p.CHPR_CODE + '">' + p.CHPR_NAME + ' ' + p.CHPR_DEFAULT_PRICE + '</option>';
                }).join('');
            });
        });
    });
}
function save() {
    var items = [], prices = [];
    document.querySelectorAll('#items input:checked').forEach(function (c) {
        var price = document.getElementById('price' + c.value).value;
        if (price) { items.push(c.value); prices.push(price); }
    });
    post('/ChargeForType/ChargeTypeInfoSave', { chtyCode: chty, chitCodeArray: items.join(','), chprCodeArray: prices.join(',') }, function (r) {
        showResult(r); load(); if (parent.loadItems) parent.loadItems();
    });
}
load();
</script>
</body>
</html>
