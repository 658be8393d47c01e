<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>收费</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>收费：选择房屋</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<iframe id="fees" style="width:900px;height:420px;border:0"></iframe>
<iframe id="accounts" style="width:900px;height:200px;border:0"></iframe>
</td></tr></table>
<script>
var room = '';
function reloadRoom() {
    document.getElementById('fees').src = '/PaymentManagement/Charge_Fee_Chfe_Time?CHFE_ROOM_CODE=' + room + '&Page_CHFE_STATUS=1';
    document.getElementById('accounts').src = '/PaymentManagement/Charge_Accounts_Page?ROOM_CODE=' + room;
}
roomTree(function (n) { if (n.NODE_TYPE == 'ROOMS') { room = n.NODE_ID; reloadRoom(); } });
</script>
</body>
</html>
