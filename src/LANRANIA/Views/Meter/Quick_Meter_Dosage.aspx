<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>快速抄表</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>快速抄表：选中楼栋、单元或房屋，输入止数后按回车保存</h3>
表类型 <select id="mType"><option value="9">全部</option><option value="0">水</option><option value="1">电</option><option value="2">气</option><option value="3">热</option></select>
业主编号 <input id="owner" /> <input type="button" value="按业主" onclick="show(document.getElementById('owner').value, 'Owners')" />
<table><tr><td valign="top" style="min-width:200px"><ul id="tree"></ul></td><td valign="top">
<iframe id="work" style="width:900px;height:500px;border:0"></iframe>
</td></tr></table>
<script>
function show(code, type) {
    document.getElementById('work').src = '/Meter/Q_Meter_Dosage_MD?Data_Code=' + code + '&Data_Type=' + type + '&M_Type=' + document.getElementById('mType').value;
}
roomTree(function (n) {
    var type = { ROOMS: 'Room', UNITS: 'Unit', BUILDINGS: 'Buil' }[n.NODE_TYPE];
    if (type) show(n.NODE_ID, type);
});
</script>
</body>
</html>
