<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>计费期</title><script src="/Content/site.js"></script></head>
<body>
<table border="1" cellspacing="0">
  <tr><th></th><th>业主</th><th>计费期</th><th>滞纳金</th><th>金额</th><th>状态</th><th></th></tr>
  <%= ViewData["ThisList"] %>
</table>
应收 <span id="due">0</span> 账户可扣 <span id="fromAccounts">0</span> 需付现金 <span id="cash">0</span>
现金 <input id="CHIN_FACT_TOTAL" value="0" /> <input type="button" value="收费" onclick="pay()" />
<div id="message"></div>
<iframe id="work" style="width:100%;height:300px;border:0"></iframe>
<script>
var room = '<%= HttpUtility.JavaScriptStringEncode((string)ViewData["CHFE_ROOM_CODE"]) %>', list = '', counted = [], asked = 0;
// the ticked months, each followed by a comma
function CHARGE_FEE_checked() {
    list = Array.prototype.map.call(document.querySelectorAll('[name=CHARGE_FEE_DATA]:checked'), function (c) { return c.value + ','; }).join('');
    var ask = ++asked;
    post('/PaymentManagement/Charge_Fee_Count', { CHFE_TIME_List: list, CHFE_ROOM_CODE: room }, function (r, text) {
        if (ask != asked) return;
        counted = text.split(',');
        document.getElementById('due').textContent = counted[0];
        document.getElementById('fromAccounts').textContent = counted[1];
        document.getElementById('cash').textContent = counted[2];
        document.getElementById('CHIN_FACT_TOTAL').value = counted[2];
    });
}
function DataSend_Page(url) { document.getElementById('work').src = '/PaymentManagement/' + url; }
function Receipt_Page_Show(url) { document.getElementById('work').src = '/PaymentManagement/' + url; }
function pay() {
    post('/PaymentManagement/Charge_Fee_Run', { CHFE_TIME_List: list, CHFE_ROOM_CODE: room, CHIN_FACT_TOTAL: document.getElementById('CHIN_FACT_TOTAL').value,
        USE_ACCOUNT_TOTAL: counted[1] || 0, CHFE_TOTAL_COUNT: counted[0] || 0 }, function (r, text) {
        var answer = text.split(',');
        if (answer[0] != 'OK') { showResult(text); return; }
        if (parent.reloadRoom) parent.reloadRoom();
        else location.reload();
    });
}
</script>
</body>
</html>
