<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表计对象</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>表计对象（共 <%= ViewData["ListCount"] %> 个）</h3>
<table border="1" cellspacing="0"><tr><th>编号</th><th>名称</th><th></th></tr><%= ViewData["ThisList"] %></table>
<form id="add" onsubmit="return add()">
  编号（0 水，1 电，2 气，3 热） <input name="MEOB_CODE" /> 名称 <input name="MEOB_NAME" /> <input type="submit" value="新增" />
</form>
<div id="message"></div>
<script>
function done(r, text) { showResult(text); setTimeout(function () { location.reload(); }, 800); }
function display_del(c) { post('/Meter/Meter_Objects_Del_Run', { MEOB_CODE: decodeURIComponent(c) }, done); }
function add() { post('/Meter/Meter_Objects_Add_Run', formFields(document.getElementById('add')), done); return false; }
</script>
</body>
</html>
