<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= ViewData["MessageTitle"] %></title></head>
<body>
<h3><%= ViewData["MessageTitle"] %></h3>
<div id="message"><%= ViewData["ReturnMessage"] %></div>
<a href="javascript:history.back()">返回</a>
</body>
</html>
