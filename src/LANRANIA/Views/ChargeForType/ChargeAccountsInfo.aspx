<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>房屋账户</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>房屋账户</h3>
<form id="search" onsubmit="return load(1)">
  房号 <input name="ROOM_NAME" /> 户型 <%= Html.DropDownList("ROTY_CODE") %> 朝向 <%= Html.DropDownList("ORTY_CODE") %>
  收费类别 <%= Html.DropDownList("CHTY_CODE") %> 状态 <%= Html.DropDownList("ROOM_STATUS") %>
  <input type="submit" value="查询" /> <input type="button" value="选中房屋快速开户" onclick="listOpen()" />
</form>
<div id="grid"></div>
<h4>房屋 <span id="room"></span> 的账户</h4>
<a href="#" onclick="return go('ChargeAccountsPrestore?userType=add&')">预存</a> <a href="#" onclick="return go('ChargeAccountsPrestore?userType=back&')">退款</a>
<a href="#" onclick="return go('ChargeAccountsDetail?')">明细</a>
<table><tr><td valign="top">已开户<div id="yet"></div><input type="button" value="销户" onclick="closeChecked()" /></td>
<td valign="top">未开户<div id="no"></div><input type="button" value="开户" onclick="add()" /></td></tr></table>
<div id="message"></div>
<script>
var room = '';
function load(p) {
    grid('grid', '/BuildingManage/SeltRoomsInfo', formFields(document.getElementById('search'), true), p, function (row) {
        return '<input type="checkbox" name="rooms" value="' + row.ROOM_CODE + '" /> <a href="#" onclick="return accounts(' + row.ROOM_CODE + ',\'' + row.ROOM_NAME + '\')">账户</a>';
    });
    return false;
}
function accountList(id, url, link) {
    post(url, { roomId: room }, function (store) {
        document.getElementById(id).innerHTML = '<table border="1" cellspacing="0">' + store.root.map(function (a) {
            return '<tr><td><input type="checkbox" name="' + id + '" value="' + a.ACCO_CODE + '" /></td><td>' + a.CHIT_NAME + '</td><td>' + a.ACCO_BALANCE + '</td><td>' + link(a) + '</td></tr>';
        }).join('') + '</table>';
    });
}
function accounts(code, name) {
    room = code; document.getElementById('room').textContent = name;
    accountList('yet', '/ChargeForType/SeltYetChargeAccounts', function (a) { return a.ACCO_TYPE == '1' ? '<a href="#" onclick="return closing(' + a.ACCO_CODE + ')">销户转入基本账户</a>' : ''; });
    accountList('no', '/ChargeForType/SeltNoChargeAccounts', function (a) { return '<a href="#" onclick="return openOne(' + a.ACCO_CODE + ')">开户</a>'; });
    return false;
}
function checked(name) { return Array.prototype.map.call(document.querySelectorAll('[name=' + name + ']:checked'), function (c) { return c.value; }).join(','); }
function done(r) { showResult(r); accounts(room, document.getElementById('room').textContent); }
function add() { post('/ChargeForType/ChargeAccountsAdd', { accoCode: checked('no') }, done); }
function openOne(code) { post('/ChargeForType/ChargeAccountInfoOpen', { accountOpenCode: code }, done); return false; }
function closeChecked() { post('/ChargeForType/ChargeAccountInfoClose', { accountCloseCode: checked('yet'), roomCode: room }, done); }
function closing(code) { post('/ChargeForType/ChargeAccountClosing', { accoCode: code, roomCode: room }, done); return false; }
function listOpen() { post('/ChargeForType/ChargeAccountInfoListOpen', { roomCodeInfo: checked('rooms') }, showResult); }
function go(page) { if (room) location.href = '/ChargeForType/' + page + 'roomCode=' + room; return false; }
load(1);
</script>
</body>
</html>
