<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>楼栋信息</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>楼栋信息</h3>
<form id="search" onsubmit="return page.load(1)">
  小区 <%= Html.DropDownList("AREA_CODE") %> <input type="submit" value="查询" />
  <input type="button" value="新增" onclick="location.href='/BuildingManage/RoomBuildingsInfoForm'" />
</form>
<div id="grid"></div>
<div id="message"></div>
<script>
var page = screen({ name: 'page', grid: 'grid', search: document.getElementById('search'), key: 'BUIL_CODE',
    list: '/BuildingManage/SeltRoomBuildingsInfo', read: true, del: '/BuildingManage/DeltBuildManageInfo' });
page.open = function (id) { location.href = '/BuildingManage/RoomBuildingsInfoForm?rowId=' + id; return false; };
page.load(1);
</script>
</body>
</html>
