<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表计模板</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>表计模板</h3>
<table border="1" cellspacing="0"><tr><th>小区</th><th>模板</th><th>明细</th><th></th></tr><%= ViewData["Page_List"] %></table>
<div id="message"></div>
<iframe id="page" style="width:100%;height:200px;border:0"></iframe>
<script>
function done(r) { showResult(r); if (r && r.Flag) setTimeout(function () { location.reload(); }, 800); }
function Meter_Moulds_Add(area) { document.getElementById('page').src = '/Meter/Meter_Moulds_Add?AREA_CODE=' + area; }
function Mould_Detail_Add(memo) { document.getElementById('page').src = '/Meter/Mould_Detail_Add?MEMO_CODE=' + memo; }
function Meter_Moulds_Del(memo) { post('/Meter/Meter_Moulds_Del_Run', { MEMO_CODE: memo }, done); }
function Mould_Detail_Del(detail) { post('/Meter/Mould_Detail_Del_Run', { DETAIL_CODE: detail }, done); }
</script>
</body>
</html>
