<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表具</title></head>
<body>
<table border="1" cellspacing="0">
  <tr><th>房屋</th><th>业主</th><th>表类型</th><th>明细</th><th>位置</th><th>状态</th><th></th></tr>
  <%= ViewData["ThisList"] %>
</table>
<script>
function display_show(measId, remote) { location.href = '/Meter/Meter_Dosage_Page?Meas_ID=' + measId + '&MEAS_IS_REMOTE=' + remote + '&MEOD_STATUS='; }
</script>
</body>
</html>
