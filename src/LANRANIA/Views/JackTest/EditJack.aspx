<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<BDU.BaseParameters.BDU_PARAM_ROOM_TYPE>" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>JackTest EditJack</title></head>
<body>
<h3>JackTest EditJack</h3>
<form method="post" action="/JackTest/Edit/<%= Model.ROTY_CODE %>">ROTY_CODE <%= Model.ROTY_CODE %> ROTY_NAME <input name="ROTY_NAME" value="<%= Html.Encode(Model.ROTY_NAME) %>" /> <input type="submit" value="Save" /></form>
<p><a href="/JackTest/Index">Index</a> <a href="/JackTest/List">List</a> <a href="/JackTest/List_Two">List_Two</a> <a href="/JackTest/Create">Create</a> <a href="/JackTest/EditJack/3">EditJack</a></p>
</body>
</html>
