<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>账户明细</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>账户明细</h3>
<form id="search" onsubmit="return load(1)">
  房屋编号 <input name="ROOM_CODE" /> 流水号 <input name="CHIN_SEIRAL" />
  类型 <select name="ACUD_TYPE"><option value="">全部</option><option value="0">补贴</option><option value="1">预交</option><option value="2">消费</option><option value="3">转入</option><option value="4">转出</option></select>
  <input type="submit" value="查询" />
</form>
<div id="grid"></div>
<script>
var form = document.getElementById('search');
form.ROOM_CODE.value = new URLSearchParams(location.search).get('roomCode') || '';
function load(p) { grid('grid', '/ChargeForType/SeltAccountsDetailInfo', formFields(form, true), p); return false; }
load(1);
</script>
</body>
</html>
