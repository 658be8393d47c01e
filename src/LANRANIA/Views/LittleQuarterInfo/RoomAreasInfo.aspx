<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>小区信息</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>小区信息</h3>
<form id="search" onsubmit="return page.load(1)">名称 <input name="AREA_NAME" /> <input type="submit" value="查询" /></form>
<div id="grid"></div>
<form id="edit" onsubmit="return page.save()">
  名称 <input name="AREA_NAME" /> 物业公司 <%= Html.DropDownList("COMP_CODE") %><br />
  开发商 <%= Html.DropDownList("AREA_DEVELOPER") %> 监理 <%= Html.DropDownList("AREA_SUPERVISOR") %> 施工 <%= Html.DropDownList("AREA_BUILD") %><br />
  地址 <input name="AREA_ADDRESS" /> 面积 <input name="AREA_ACREAGE" /> 备注 <input name="AREA_MARKET" /><br />
  图片 <input type="file" multiple accept="image/*" onchange="page.upload(this)" />
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="page.reset()" />
</form>
<div id="photos"></div>
<div id="message"></div>
<script>
var page = screen({ name: 'page', grid: 'grid', search: document.getElementById('search'), form: document.getElementById('edit'), key: 'AREA_CODE',
    list: '/LittleQuarterInfo/SeltRoomAreasInfo', read: '/LittleQuarterInfo/ReadRoomAreasInfo',
    add: '/LittleQuarterInfo/SaveRoomAreasInfo', edit: '/LittleQuarterInfo/EditRoomAreasInfo', del: '/LittleQuarterInfo/DeltRoomAreasInfo',
    photo: { url: '/LittleQuarterInfo/SeltRoomAreasPhoto', folder: '/Content/Images/xq/', type: 'xq' } });
page.load(1);
</script>
</body>
</html>
