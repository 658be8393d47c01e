<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>账户明细</title></head>
<body>
<table border="1" cellspacing="0"><tr><th>项目</th><th>类型</th><th>金额</th></tr><%= ViewData["ThisList"] %></table>
</body>
</html>
