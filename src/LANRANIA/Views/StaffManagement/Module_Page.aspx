<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<% string page = (string)ViewData["Page_Name"];
   string action = page == "Add" ? "Module_Save" : page == "Edit" ? "Module_UpDate" : page == "Del" ? "Module_RunDel" : "";
   bool add = page == "Add";
   string ro = page == "Show" || page == "Del" ? "readonly" : ""; %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模块功能</title></head>
<body>
<h3>模块功能 <%= page %></h3>
<div id="message"><%= ViewData["ReturnMessage"] %></div>
<form method="post" action="/StaffManagement/<%= action %>">
  FUNC_ID <input name="FUNC_ID" readonly value="<%= Html.Encode(add ? ViewData["MAX"] : ViewData["FUNC_ID"]) %>" /><br />
  NODE_ID <input name="NODE_ID" <%= ro %> value="<%= Html.Encode(ViewData["NODE_ID"]) %>" /><br />
  PARENT_ID <input name="PARENT_ID" <%= ro %> value="<%= Html.Encode(ViewData["PARENT_ID"]) %>" /><br />
  名称 <input name="MENU_TEXT" <%= ro %> value="<%= Html.Encode(ViewData["MENU_TEXT"]) %>" /><br />
  值（href=地址 或 id=按钮） <input name="MENU_VALUE" <%= ro %> value="<%= Html.Encode(ViewData["MENU_VALUE"]) %>" /><br />
  顺序 <input name="MENU_SORT" <%= ro %> value="<%= Html.Encode(ViewData["MENU_SORT"]) %>" /><br />
  启用 <select name="MENU_IS_USE"><option>是</option><option <%= (string)ViewData["MENU_IS_USE"] == "0" ? "selected" : "" %>>否</option></select><br />
  <% if (action != "") { %><input type="submit" value="<%= page == "Del" ? "删除" : "保存" %>" /><% } %>
  <a href="/StaffManagement/Module">返回</a>
</form>
</body>
</html>
