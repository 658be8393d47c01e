<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>表具</title><script src="/Content/site.js"></script></head>
<body>
<h4>表具：<%= new Dictionary<string, string> { { "Add", "为选中房屋装表" }, { "Edit", "批量修改" }, { "Del", "批量删除" }, { "Tree", "为节点下全部房屋装表" } }[(string)ViewData["Page_Name"] ?? "Add"] %></h4>
<% Html.RenderPartial("MeterAssignForm"); %>
</body>
</html>
