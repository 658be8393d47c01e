<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>业主</title><script src="/Content/site.js"></script></head>
<body>
<h3>个人业主</h3>
<form id="people" onsubmit="return save(this, 'OwnerInfoForm', 'OWNERS_')">
  <input type="hidden" name="OWNERS_OWNE_CODE" /><input type="hidden" name="OWNERS_OWNE_TYPE" value="1" />
  房屋编号 <input name="roomCode" /> 姓名 <input name="OWNERS_OWNE_NAME" /> 电话 <input name="OWNERS_OWNE_PHONE" />
  状态 <select name="OWNERS_OWNE_STATUS"><option value="1">正常</option><option value="0">停用</option></select> 地址 <input name="OWNERS_OWNE_ADDRESS" /><br />
  性别 <%= Html.DropDownList("PEOPLE_OWPE_SEX") %> 身份证 <input name="PEOPLE_OWPE_IDCARD" /> 生日 <input name="PEOPLE_OWPE_BIRTHDAY" />
  婚姻 <%= Html.DropDownList("PEOPLE_OWPE_MARRIAGE") %> 学历 <%= Html.DropDownList("PEOPLE_OWPE_DEGREE") %><br />
  健康 <%= Html.DropDownList("PEOPLE_HEST_CODE") %> 职称 <%= Html.DropDownList("PEOPLE_TITY_CODE") %> 职业 <%= Html.DropDownList("PEOPLE_EMTY_CODE") %>
  工作单位 <input name="PEOPLE_OWPE_WORKPLACE" /> 经办人 <%= Html.DropDownList("OWNERS_OPER_ID") %><br />
  <input type="submit" value="保存" />
</form>
<h3>单位业主</h3>
<form id="company" onsubmit="return save(this, 'CompanyInfoForm', '')">
  <input type="hidden" name="OWNE_CODE" /><input type="hidden" name="OWNE_TYPE" value="2" />
  房屋编号 <input name="roomCode" /> 名称 <input name="OWNE_NAME" /> 电话 <input name="OWNE_PHONE" />
  状态 <select name="OWNE_STATUS"><option value="1">正常</option><option value="0">停用</option></select> 地址 <input name="OWNE_ADDRESS" /><br />
  单位类型 <%= Html.DropDownList("COMPANY_COTY_CODE") %> 法人 <input name="COMPANY_OWCO_LEGAL_PERSON" /> 联系人 <input name="COMPANY_OWCO_LINKMAN" /><br />
  <input type="submit" value="保存" />
</form>
<div id="message"></div>
<a href="/CustomersManage/OwnersInfo">返回</a>
<script>
var query = new URLSearchParams(location.search);
document.getElementsByName('roomCode').forEach(function (i) { i.value = query.get('roomCode') || ''; });
// an owner is read back with plain column names; the person form prefixes them
if (query.get('owneCode')) {
    var person = query.get('owneType') == '1', form = document.getElementById(person ? 'people' : 'company');
    document.getElementById(person ? 'company' : 'people').style.display = 'none';
    post('/CustomersManage/ReadOwnerInfo', { owneCode: query.get('owneCode'), owneType: query.get('owneType') }, function (store) {
        var row = store.root[0];
        for (var k in row) ['', 'OWNERS_', 'PEOPLE_', 'COMPANY_'].forEach(function (p) { if (form.elements[p + k]) form.elements[p + k].value = row[k]; });
    });
}
function save(form, action, prefix) {
    var edit = form.elements[prefix + 'OWNE_CODE'].value;
    post('/CustomersManage/' + (edit ? 'Edit' : 'Save') + action, formFields(form, true), showResult);
    return false;
}
</script>
</body>
</html>
