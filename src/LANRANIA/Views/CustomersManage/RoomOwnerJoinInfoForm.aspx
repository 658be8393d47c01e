<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>入伙</title><script src="/Content/site.js"></script></head>
<body>
<h3>业主入伙</h3>
<form id="join" onsubmit="return save(this)">
  <input type="hidden" name="OWJO_CODE" value="0" />
  业主编号 <input name="OWNE_CODE" /> 房屋编号 <input name="ROOM_CODE" onchange="present(this.value)" /> <span id="present"></span><br />
  自住 <%= Html.DropDownList("OWJO_ROOM_IFNOT") %> 入伙日期 <input name="OWJO_TIME" /> 备注 <input name="OWJO_MARKET" /><br />
  <input type="submit" value="保存" /> <a href="/CustomersManage/RoomOwnerJoinInfo">返回</a>
</form>
<div id="message"></div>
<script>
var form = document.getElementById('join'), code = new URLSearchParams(location.search).get('OWJO_CODE');
if (code) post('/CustomersManage/ReadOwnerJoinInfo', { OWJO_CODE: code }, function (store) { fillForm(form, store.root[0]); });
function present(room) {
    post('/CustomersManage/OwnerJoinPresent', { ROOM_CODE: room }, function (r, text) {
        document.getElementById('present').textContent = text == 'roomJoinFlag:1' ? '此房屋已有业主' : '';
    });
}
function save(f) {
    post('/CustomersManage/' + (code ? 'EditOwnerJoinInfo' : 'SaveOwnerJoinInfo'), formFields(f, true), showResult);
    return false;
}
</script>
</body>
</html>
