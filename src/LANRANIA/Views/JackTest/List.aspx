<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<List<BDU.BaseParameters.BDU_PARAM_ROOM_TYPE>>" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>JackTest List</title></head>
<body>
<h3>JackTest List</h3>
<table border="1" cellspacing="0"><tr><th>ROTY_CODE</th><th>ROTY_NAME</th></tr><% foreach (var item in Model) { %><tr><td><%= item.ROTY_CODE %></td><td><%= Html.Encode(item.ROTY_NAME) %></td></tr><% } %></table>
<p><a href="/JackTest/Index">Index</a> <a href="/JackTest/List">List</a> <a href="/JackTest/List_Two">List_Two</a> <a href="/JackTest/Create">Create</a> <a href="/JackTest/EditJack/3">EditJack</a></p>
</body>
</html>
