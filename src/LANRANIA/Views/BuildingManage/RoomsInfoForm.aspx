<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>房屋</title><script src="/Content/site.js"></script></head>
<body>
<h3>房屋：<%= Html.Encode(ViewData["AREA_NAME"]) %> <%= Html.Encode(ViewData["BUIL_NAME"]) %></h3>
<form id="edit" onsubmit="return page.save()">
  单元 <%= Html.DropDownList("UNIT_CODE") %> 房号 <input name="ROOM_NAME" /> 楼层 <input name="ROOM_FLOOR" /><br />
  建筑面积 <input name="ROOM_BUILD_ACREAGE" /> 使用面积 <input name="ROOM_USE_ACREAGE" /><br />
  用途 <%= Html.DropDownList("USTY_CODE") %> 产权 <%= Html.DropDownList("PRRY_CODE") %> 门牌 <%= Html.DropDownList("DOTY_CODE") %>
  户型 <%= Html.DropDownList("ROTY_CODE") %> 朝向 <%= Html.DropDownList("ORTY_CODE") %><br />
  收费类型 <%= Html.DropDownList("CHTY_CODE") %> 出租 <%= Html.DropDownList("ROOM_IS_HIRE") %> 状态 <%= Html.DropDownList("ROOM_STATUS") %><br />
  备注 <input name="ROOM_MARKET" /><br />
  图片 <input type="file" multiple accept="image/*" onchange="page.upload(this)" />
  <input type="submit" value="保存" /> <a href="/BuildingManage/RoomsInfo">返回</a>
</form>
<div id="photos"></div>
<div id="message"></div>
<script>
var page = screen({ name: 'page', form: document.getElementById('edit'), key: 'ROOM_CODE',
    read: '/BuildingManage/ReadRoomsInfo', add: '/BuildingManage/saveRoomsInfo', edit: '/BuildingManage/EditRoomsInfo',
    photo: { url: '/BuildingManage/SeltRoomsPhoto', folder: '/Content/Images/room/', type: 'room' } });
var query = new URLSearchParams(location.search), unit = query.get('nodeId');
page.load = function () { };
page.reset = function () { page.pageNumber = String(Date.now()); };
if (query.get('rowId')) page.open(query.get('rowId'));
else document.getElementById('edit').UNIT_CODE.value = unit;
</script>
</body>
</html>
