<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>月结转</title><script src="/Content/site.js"></script></head>
<body data-hide="<%= Session["Fun_Button"] %>">
<h3>月结转</h3>
<form id="carry" onsubmit="return start()">
  小区 <%= Html.DropDownList("AREA_CODE") %> 月份 <input name="carrydate" value="<%= DateTime.Now.ToString("yyyy-MM") %>" />
  <label><input type="checkbox" name="nochargevalue" value="1" />金额为零的项目也生成费用</label>
  <input type="submit" value="结转" />
</form>
<div id="progress"></div>
<div id="message"></div>
<script>
var form = document.getElementById('carry');
// GetCarryCount answers {"totalCount":N}
function start() {
    var fields = { areacode: form.AREA_CODE.value, carrydate: form.carrydate.value, nochargevalue: form.nochargevalue.checked ? '1' : '0' };
    post('/CarriedData/GetCarryCount', fields, function (answer) {
        var total = parseAnswer(answer).totalCount, done = 0, failed = 0;
        function next(i) {
            document.getElementById('progress').textContent = '已结转 ' + done + ' / ' + total + (failed ? '，失败 ' + failed : '');
            if (i >= total) { showResult(failed ? '结转失败 ' + failed + ' 间' : '结转完成'); return; }
            fields.value = i;
            post('/CarriedData/CarrryDataMethod', fields, function (r) { if (r && r.Flag) done++; else failed++; next(i + 1); });
        }
        next(0);
    });
    return false;
}
</script>
</body>
</html>
