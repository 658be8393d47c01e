<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>预存</title><script src="/Content/site.js"></script></head>
<body>
<h3 id="title">预存</h3>
流水号：<span id="serial"><%= ViewData["SERIALNUMBER"] %></span>
<div id="accounts"></div>
<input type="button" value="确定" onclick="save()" /> <a href="/ChargeForType/ChargeAccountsInfo">返回</a>
<div id="message"></div>
<script>
var q = new URLSearchParams(location.search), add = q.get('userType') == 'add', rows = [];
document.getElementById('title').textContent = add ? '预存' : '退款';
function load() {
    post('/ChargeForType/SeltExcessChargeAccounts', { roomCode: q.get('roomCode') }, function (store) {
        rows = store.root;
        document.getElementById('accounts').innerHTML = '<table border="1" cellspacing="0"><tr><th>账户</th><th>余额</th><th>金额</th></tr>' + rows.map(function (a) {
            return '<tr><td>' + a.CHIT_NAME + '</td><td>' + a.ACCO_BALANCE + '</td><td><input id="money' + a.ACCO_CODE + '" value="0" /></td></tr>';
        }).join('') + '</table>';
    });
}
// "account,amount;" for each account, and the balance each will have
function save() {
    var deposit = '', balance = '';
    rows.forEach(function (a) {
        var money = parseFloat(document.getElementById('money' + a.ACCO_CODE).value) || 0;
        deposit += a.ACCO_CODE + ',' + money + ';';
        balance += a.ACCO_CODE + ',' + (parseFloat(a.ACCO_BALANCE) + (add ? money : -money)) + ';';
    });
    post('/ChargeForType/' + (add ? 'SaveChargeAccountsPrestore' : 'BackChargeAccountsPrestore'),
        { accountSerialNumber: document.getElementById('serial').textContent, accoCodeAndDeposit: deposit, accoCodeAndBalance: balance },
        function (r) { showResult(r); load(); if (r.Flag) newSerial(); });
}
// each deposit or refund gets its own serial: the page makes a new one each time it is asked for
function newSerial() {
    fetch(location.href).then(function (p) { return p.text(); }).then(function (t) {
        document.getElementById('serial').textContent = new DOMParser().parseFromString(t, 'text/html').getElementById('serial').textContent;
    });
}
load();
</script>
</body>
</html>
