<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>退费</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>退费：选择房屋</h3>
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<iframe id="info" style="width:900px;height:600px;border:0"></iframe>
</td></tr></table>
<script>
roomTree(function (n) { if (n.NODE_TYPE == 'ROOMS') document.getElementById('info').src = '/PaymentManagement/Charge_Info?ROOM_CODE=' + n.NODE_ID; });
</script>
</body>
</html>
