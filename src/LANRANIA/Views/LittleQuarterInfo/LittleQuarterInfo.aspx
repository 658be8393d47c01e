<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>小区资料</title></head>
<body>
<h3>小区资料</h3>
<a href="/LittleQuarterInfo/ParamRelevanceCompanys">相关单位</a> | <a href="/LittleQuarterInfo/RoomAreasInfo">小区信息</a>
</body>
</html>
