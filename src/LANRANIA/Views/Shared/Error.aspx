<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>出错了</title></head>
<body><h3>页面出错了，请与管理员联系！</h3><a href="/Home/LogOn" target="_top">返回登录</a></body>
</html>
