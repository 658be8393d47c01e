<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>收费项目</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>收费项目</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<form id="item" onsubmit="return save(this)">
  小区 <%= Html.DropDownList("AREA_CODE") %> 名称 <input name="CHIT_NAME" /> 类型 <%= Html.DropDownList("CHIT_TYPE") %><br />
  小数位数 <%= Html.DropDownList("CHIT_PRECISION") %> 进位方式 <%= Html.DropDownList("CHIT_ROUND") %> 收费方式 <%= Html.DropDownList("CHIT_ACCOUNT_USE_TYPE") %><br />
  缴费期限 <%= Html.DropDownList("CHIT_DUE_TIME") %> 状态 <%= Html.DropDownList("CHIT_IS_USE") %> 抄表项目 <%= Html.DropDownList("MEOB_CODE") %><br />
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="rowId = ''; this.form.reset()" />
  <input type="button" value="删除" onclick="del()" /> <input type="button" value="价格" onclick="prices()" />
</form>
<div id="message"></div>
<iframe id="priceFrame" style="width:100%;height:500px;border:0"></iframe>
</td></tr></table>
<script>
var form = document.getElementById('item'), rowId = '', chitType = '';
function select(c) {
    if (c.NODE_TYPE == '1') { reset(); form.AREA_CODE.value = c.AREA_CODE; } else { open(c.NODE_ID); return false; }
}
function open(id) {
    post('/ChargeForManage/SeltChargeItemInfo', { nodeId: id }, function (store) { reset(); rowId = id; chitType = store.root[0].CHIT_TYPE; fillForm(form, store.root[0]); });
}
function reset() { rowId = ''; form.reset(); }
function reload() {
    var t = document.getElementById('tree'); t.innerHTML = '';
    tree(t, '/ChargeForManage/ChargeItemInfoViewTree', function (n) {
        return { nodeId: n ? n.NODE_ID : '', nodeType: n ? n.NODE_TYPE : '0', areaCode: n ? n.AREA_CODE : '' };
    }, select);
}
function save(f) {
    var fields = formFields(f, true);
    if (rowId) fields.rowId = rowId;
    post('/ChargeForManage/' + (rowId ? 'ChargeItemInfoUpt' : 'ChargeItemInfoSave'), fields, function (r) { showResult(r); reload(); });
    return false;
}
function del() {
    if (rowId) post('/ChargeForManage/ChargeItemInfoDel', { delId: rowId }, function (r) { showResult(r); reset(); reload(); });
}
function prices() {
    if (rowId) document.getElementById('priceFrame').src = '/ChargeForManage/ChargeItemPrice?chitType=' + chitType + '&chitCode=' + rowId;
}
reload();
</script>
</body>
</html>
