<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>缴费记录</title><script src="/Content/site.js"></script></head>
<body>
<table border="1" cellspacing="0">
  <tr><th>流水号</th><th>计费期</th><th>现金</th><th>应收</th><th>时间</th><th>状态</th><th>退费时间</th><th></th></tr>
  <%= ViewData["ThisList"] %>
</table>
退费方式 <select id="refundType"><option value="0">退回现金</option><option value="1">转入账户</option></select>
流水号 <input id="serial" /> <input type="button" value="账户明细" onclick="document.getElementById('work').src = '/PaymentManagement/CHARGE_ACCOUNT_DETAIL_LIST?CHIN_SEIRAL=' + document.getElementById('serial').value" />
<div id="message"></div>
<iframe id="work" style="width:100%;height:300px;border:0"></iframe>
<script>
// the refund answers "退费成功,<serial>"; Refund_Type 0 also hands the cash back
function Data_Run(url) {
    post('/PaymentManagement/' + url + '&Refund_Type=' + document.getElementById('refundType').value, {}, function (r, text) {
        var answer = text.split(',');
        showResult(answer[0]);
        if (answer[1]) location.href = '/PaymentManagement/Charge_Info?ROOM_CODE=' + encodeURIComponent(room) + '&show=' + answer[1];
    });
}
function Receipt_Page_Show(url) { document.getElementById('work').src = '/PaymentManagement/' + url; }
var query = new URLSearchParams(location.search), room = query.get('ROOM_CODE');
if (query.get('show')) { document.getElementById('serial').value = query.get('show'); Receipt_Page_Show('Receipt_Page_Refund?CHIN_SEIRAL=' + query.get('show')); }
</script>
</body>
</html>
