<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>JackTest Details</title></head>
<body>
<h3>JackTest Details</h3>
<p>Details of <%= Html.Encode(ViewContext.RouteData.Values["id"]) %></p>
<p><a href="/JackTest/Index">Index</a> <a href="/JackTest/List">List</a> <a href="/JackTest/List_Two">List_Two</a> <a href="/JackTest/Create">Create</a> <a href="/JackTest/EditJack/3">EditJack</a></p>
</body>
</html>
