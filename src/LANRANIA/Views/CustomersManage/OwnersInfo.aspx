<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>业主信息</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>业主信息</h3>
<form id="search" onsubmit="return load(1)">
  名称 <input name="OWNE_NAME" /> 电话 <input name="OWNE_PHONE" /> 类型 <%= Html.DropDownList("OWNE_TYPE") %>
  状态 <%= Html.DropDownList("OWNE_STATUS") %> 性别 <%= Html.DropDownList("OWPE_SEX") %>
  <input type="submit" value="查询" /> <a href="/CustomersManage/OwnerInfoForm">新增业主</a> <a href="/CustomersManage/OwnerInfoSelt">快速入伙</a>
</form>
<div id="grid"></div>
<div id="message"></div>
<script>
function load(p) {
    grid('grid', '/CustomersManage/GetOwnersInfo', formFields(document.getElementById('search'), true), p, function (row) {
        return '<a href="/CustomersManage/OwnerInfoForm?owneCode=' + row.OWNE_CODE + '&owneType=' + row.OWNE_TYPE + '">修改</a> '
            + '<a href="#" onclick="return remove(' + row.OWNE_CODE + ')">删除</a>';
    });
    return false;
}
function remove(code) { post('/CustomersManage/RowOwnersInfoDelt', { owneCode: code }, function (r) { showResult(r); load(1); }); return false; }
load(1);
</script>
</body>
</html>
