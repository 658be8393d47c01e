<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>类别分配</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>收费类别分配：选中楼栋、单元或房屋，分配所在小区的一个收费类别</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
  选中：<span id="node"></span><br />
  收费类别 <select id="chtyCode"></select> <input type="button" value="分配" onclick="assign()" />
  <div id="message"></div>
</td></tr></table>
<script>
var node = null;
roomTree(function (n) {
    node = n; document.getElementById('node').textContent = n.NODE_TEXT;
    if (n.NODE_TYPE == 'AREAS') post('/ChargeForType/SeltAreaChargeType', { areaCode: n.NODE_ID }, function (store) {
        document.getElementById('chtyCode').innerHTML = store.root.map(function (t) { return '<option value="' + t.CHTY_CODE + '">' + t.CHTY_NAME + '</option>'; }).join('');
    });
});
function assign() {
    if (!node || node.NODE_TYPE == 'AREAS') { showResult('请选择楼栋、单元或房屋'); return; }
    post('/ChargeForType/SaveChargeTypeAssigner', { roomCodeArray: node.NODE_ID, chtyCode: document.getElementById('chtyCode').value, objFlag: node.NODE_TYPE }, showResult);
}
</script>
</body>
</html>
