<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>相关单位</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>相关单位</h3>
<form id="search" onsubmit="return page.load(1)">名称 <input name="RECO_NAME" /> <input type="submit" value="查询" /></form>
<div id="grid"></div>
<form id="edit" onsubmit="return page.save()">
  名称 <input name="RECO_NAME" /> 类型 <%= Html.DropDownList("COTY_CODE") %> 联系人 <input name="RECO_LINKMAN" />
  电话 <input name="RECO_PHONE" /> 地址 <input name="RECO_ADDRESS" />
  <input type="submit" value="保存" /> <input type="button" value="新增" onclick="page.reset()" />
</form>
<div id="message"></div>
<script>
var page = screen({ name: 'page', grid: 'grid', search: document.getElementById('search'), form: document.getElementById('edit'), key: 'RECO_CODE',
    list: '/LittleQuarterInfo/SeltParamRelevanceCompanys', read: '/LittleQuarterInfo/ReadParamRelevanceCompanys',
    add: '/LittleQuarterInfo/SaveParamRelevanceCompanys', edit: '/LittleQuarterInfo/EditParamRelevanceCompanys', del: '/LittleQuarterInfo/DeltParamRelevanceCompanys' });
page.load(1);
</script>
</body>
</html>
