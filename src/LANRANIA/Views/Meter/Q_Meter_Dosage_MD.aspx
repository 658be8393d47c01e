<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>快速抄表</title><script src="/Content/site.js"></script></head>
<body>
<table border="1" cellspacing="0">
  <tr><th>房屋</th><th>业主</th><th>表类型</th><th>明细</th><th>位置</th><th>表状态</th><th>起数</th><th>止数</th><th>用量状态</th></tr>
  <%= ViewData["ThisList"] %>
</table>
<script>
// Enter saves the reading once; the server keeps one reading a meter a month, so saving again updates it
function Quick_Meter_Save(measId, medoId, start, type, operId, period) {
    if (window.event.keyCode != 13) return;
    post('/Meter/Q_Meter_Dosage_' + type, { MEAS_ID: measId, MEDO_ID: medoId, MEDO_START_NUM: start, MEOD_END_NUM: document.getElementById('input_' + measId).value,
        MEOD_TIME: period, MEOD_TOP_DOSAGE: 0, MEOD_PEAK_DOSAGE: 0, MEOD_FLAT_DOSAGE: 0, MEOD_VALLEY_DOSAGE: 0, MEOD_SOURCE_TYPE: '手工', MEOD_STATUS: 1 },
        function (r, text) { document.getElementById('td_' + measId).textContent = text; });
}
</script>
</body>
</html>
