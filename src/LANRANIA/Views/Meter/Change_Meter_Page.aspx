<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>换表</title><script src="/Content/site.js"></script></head>
<body>
<h4>换表：<%= Html.Encode(ViewData["ROOM_CODE"]) %>（原表改为旧表，新表代替它）</h4>
<% Html.RenderPartial("MeterAssignForm"); %>
</body>
</html>
