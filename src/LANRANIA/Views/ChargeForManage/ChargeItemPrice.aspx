<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>价格</title><script src="/Content/site.js"></script></head>
<body>
<h4>收费项目的价格</h4>
<div id="list"></div>
<form id="price" onsubmit="return save()">
  名称 <input name="CHPR_NAME" /> 类型 <%= Html.DropDownList("CHPR_TYPE", (IEnumerable<SelectListItem>)ViewData["Price_Type"]) %>
  租户属性 <%= Html.DropDownList("PRPT_CODE", (IEnumerable<SelectListItem>)ViewData["Property_List"], new { onchange = "propertyPrices(this.value)" }) %>
  启用 <select name="CHPR_IS_USE"><option value="1">是</option><option value="0">否</option></select><br />
  开始 <input name="CHPR_START_TIME" /> 结束 <input name="CHPR_END_TIME" /> 单价（属性默认价） <input name="CHPR_DEFAULT_PRICE" value="0" /><br />
  周期公式 <input name="CHPR_NUM_FORMULA" /> 价格公式 <input name="CHPR_PRICE_FORMULA" /> <a href="#" onclick="return formulaItems()">可引用的条目</a><br />
  阶梯（起始用量,截止用量,单价；每行一档）<br /><textarea name="steps" rows="3" cols="40"></textarea><br />
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="priceCode = ''; this.form.reset()" />
</form>
<div id="message"></div>
<div id="extra"></div>
<script>
var chitCode = new URLSearchParams(location.search).get('chitCode'), form = document.getElementById('price'), priceCode = '';
function load() {
    post('/ChargeForManage/SeltChargePrice', { chitCode: chitCode }, function (store) {
        document.getElementById('list').innerHTML = '<table border="1" cellspacing="0">' + store.root.map(function (p) {
            return '<tr><td>' + p.CHPR_CODE + '</td><td>' + p.CHPR_NAME + '</td><td>' + p.CHPR_TYPE + '</td><td>' + p.CHPR_DEFAULT_PRICE
                + '</td><td><a href="#" onclick="return edit(' + p.CHPR_CODE + ')">修改</a> <a href="#" onclick="return del(' + p.CHPR_CODE + ')">删除</a></td></tr>';
        }).join('') + '</table>';
    });
}
function reset() { priceCode = ''; form.reset(); }
function edit(code) {
    post('/ChargeForManage/GetChargePriceAndDetails', { priceCode: code }, function (p) {
        reset(); priceCode = code; fillForm(form, p);
        form.steps.value = p.List_PriceDetails.filter(function (d) { return d.OPPR_PRICE_TYPE == 10; })
            .map(function (d) { return [d.OPPR_START_NUM, d.OPPR_END_NUM, d.OPPR_PRICE].join(','); }).join('\n');
    });
    return false;
}
function del(code) { post('/ChargeForManage/DeleteItemPrice', { chpr_code: code }, function (r) { showResult(r); load(); }); return false; }
// the whole price goes as one JSON object (stepPrices); the property default detail is added by the server
function save() {
    var p = { CHPR_CODE: priceCode || 0, CHIT_CODE: chitCode, CHPR_NAME: form.CHPR_NAME.value, CHPR_TYPE: form.CHPR_TYPE.value, CHPR_IS_USE: form.CHPR_IS_USE.value,
        PRPT_CODE: form.PRPT_CODE.value || 0, CHPR_START_TIME: form.CHPR_START_TIME.value, CHPR_END_TIME: form.CHPR_END_TIME.value,
        CHPR_NUM_FORMULA: form.CHPR_NUM_FORMULA.value, CHPR_PRICE_FORMULA: form.CHPR_PRICE_FORMULA.value,
        CHPR_DEFAULT_PRICE: parseFloat(form.CHPR_DEFAULT_PRICE.value) || 0, CHPR_CREATE_TIME: new Date().toISOString().slice(0, 10),
        List_PriceDetails: form.steps.value.split('\n').filter(function (l) { return l.trim(); }).map(function (l) {
            var v = l.split(','); return { OPPR_PRICE_TYPE: 10, OPPR_START_NUM: parseFloat(v[0]), OPPR_END_NUM: parseFloat(v[1]), OPPR_PRICE: parseFloat(v[2]) };
        }) };
    var fields = { hidchitCode: chitCode, CHPR_TYPE: p.CHPR_TYPE, stepPrices: JSON.stringify(p) };
    if (priceCode) fields.priceCode = priceCode;
    post('/ChargeForManage/' + (priceCode ? 'UpdateItemPricesInfo' : 'SaveItemPricesInfo'), fields, function (r) { showResult(r); reset(); load(); });
    return false;
}
function propertyPrices(id) {
    post('/ChargeForManage/GetItemPricesInfo', { propertyID: id }, function (store) {
        document.getElementById('extra').innerHTML = '此属性已有价格：' + store.root.map(function (p) { return p.CHIT_NAME + ' ' + p.CHPR_NAME + ' ' + p.CHPR_DEFAULT_PRICE; }).join('；');
    });
}
function formulaItems() {
    if (!priceCode) return false;
    post('/ChargeForManage/GetAreaItemsInfo', { chpr_code: priceCode, type: 0 }, function (store) {
        document.getElementById('extra').innerHTML = '可引用的收费项目：' + store.root.map(function (i) { return i.CHIT_CODE + ' ' + i.CHIT_NAME; }).join('；');
    });
    return false;
}
load();
</script>
</body>
</html>
