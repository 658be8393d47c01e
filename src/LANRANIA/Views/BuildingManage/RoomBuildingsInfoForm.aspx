<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>楼栋</title><script src="/Content/site.js"></script></head>
<body>
<h3>楼栋</h3>
<form id="edit" onsubmit="return page.save()">
  小区 <%= Html.DropDownList("AREA_CODE") %> 名称 <input name="BUIL_NAME" /><br />
  类型 <%= Html.DropDownList("BUTY_CODE") %> 结构 <%= Html.DropDownList("STTY_CODE") %> 层数 <input name="BUIL_FLOORS" /><br />
  备注 <input name="BUIL_MARKET" /><br />
  图片 <input type="file" multiple accept="image/*" onchange="page.upload(this)" />
  <input type="submit" value="保存" /> <a href="/BuildingManage/RoomBuildingsInfo">返回</a>
</form>
<div id="photos"></div>
<div id="message"></div>
<script>
var page = screen({ name: 'page', form: document.getElementById('edit'), key: 'BUIL_CODE',
    read: '/BuildingManage/ReadRoomBuildingsInfo', add: '/BuildingManage/saveRoomBuildingsInfo', edit: '/BuildingManage/EditRoomBuildingsInfo',
    photo: { url: '/BuildingManage/SeltRoomBuildingsPhoto', folder: '/Content/Images/Building/', type: 'building' } });
page.load = function () { };
var rowId = new URLSearchParams(location.search).get('rowId');
if (rowId) page.open(rowId);
</script>
</body>
</html>
