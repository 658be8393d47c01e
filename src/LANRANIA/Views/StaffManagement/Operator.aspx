<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>操作员管理</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>操作员管理</h3>
<form id="search" onsubmit="return search()">
  编号 <input name="OPER_CODE" /> 名称 <input name="OPER_NAME" /> 状态 <%= Html.DropDownList("OPER_IS_USE") %>
  <input type="submit" value="查询" /> <input type="button" value="新增" onclick="location.href='/StaffManagement/Operator_Page?userType=add'" />
</form>
<div id="message"></div>
<div id="grid"></div>
<script>
function search() {
    grid('grid', '/StaffManagement/SeltOperatorInfo', formFields(document.getElementById('search'), true), 1, function (row) {
        return '<a href="/StaffManagement/Operator_Page?rowType=' + row.OPER_TYPE + '&rowId=' + row.OPER_ID + '">修改</a> '
            + '<a href="#" onclick="return act(\'DeltOperatorInFo\',' + row.OPER_ID + ')">删除</a> '
            + '<a href="#" onclick="return act(\'RowDataContentUse\',' + row.OPER_ID + ')">启用</a> '
            + '<a href="#" onclick="return act(\'OperatorInFoReset\',' + row.OPER_ID + ')">密码初始化</a>';
    });
    return false;
}
function act(action, id) {
    post('/StaffManagement/' + action, { rowId: id }, function (r) { showResult(r); search(); });
    return false;
}
search();
</script>
</body>
</html>
