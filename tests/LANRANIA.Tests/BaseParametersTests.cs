/*
 * Exercises two admin flows end to end through controller actions, with Open, Admin, Form and Ok
 * coming from TestBase. The first adds, edits and deletes rows of PARAM_COMPANY_TYPE in the OWNERS
 * group and checks the paged JSON and the dropdown; the second opens the property company page
 * empty, saves a company and edits it.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using Common;
using LANRANIA.App_Code;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class BaseParametersTests : TestBase
    {
        [Fact]
        public void ParameterRowsAreAddedEditedDeletedAndReachTheDropdowns()
        {
            BaseParametersController c = Open(new BaseParametersController(), Admin());
            List<SelectListItem> types = Data<List<SelectListItem>>(c.GetDropParameters(Form("strParametersValue", "OWNERS")));
            Assert.Equal("PARAM_COMPANY_TYPE", types[0].Value);
            Assert.Equal("单位类型", types[0].Text);

            // Both saves have an empty COTY_CODE and are expected to get codes 1 and 2; the update
            // then renames 2, and the delete removes 1, leaving one row.
            Ok(c.DataParametersSave(Form("groupValue", "OWNERS", "strDropValue", "PARAM_COMPANY_TYPE", "insertJson", "COTY_CODE=&COTY_NAME=开发商")));
            Ok(c.DataParametersSave(Form("groupValue", "OWNERS", "strDropValue", "PARAM_COMPANY_TYPE", "insertJson", "COTY_CODE=&COTY_NAME=监理")));
            Ok(c.DataParametersUPdate(Form("groupValue", "OWNERS", "strDropValue", "PARAM_COMPANY_TYPE", "insertJson", "COTY_CODE=2&COTY_NAME=施工")));
            Ok(c.DataParametersDelt(Form("delId", "1", "tableName", "PARAM_COMPANY_TYPE")));
            Assert.Equal("{totalProperty:1,root:[{\"COTY_CODE\":\"2\",\"COTY_NAME\":\"施工\"}]}",
                c.DataParameters(Form("groupValue", "OWNERS", "strDropValue", "PARAM_COMPANY_TYPE")));

            List<SelectListItem> drop = ActionCommon.ParamRelevanceCompanysDDList("PARAM_COMPANY_TYPE", "COTY_CODE", "COTY_NAME", "");
            // The dropdown holds an empty-valued first item followed by the single remaining code.
            Assert.Equal(new[] { "", "2" }, drop.Select(i => i.Value));
        }

        [Fact]
        public void PropertyCompanyOpensEmptyThenIsSavedAndEdited()
        {
            FakeSession admin = Admin();
            CommunityInfoController c = Open(new CommunityInfoController(), admin);
            DataTable empty = (DataTable)((ViewResult)c.PropertyCompanies()).ViewData["roomCompanysData"];
            // With no company saved, the page still supplies one blank row whose COMP_CODE is
            // empty.
            Assert.Equal("", empty.Rows[0]["COMP_CODE"]);

            Ok(c.SavePropertyCompanies(Form("COMP_NAME", "安居物业", "COMP_PHONE", "123")));
            Ok(c.EditPropertyCompanies(Form("COMP_NAME", "安居物业公司", "COMP_PHONE", "456")));
            // A fresh controller reloads the page, which should show code 1 carrying the edited
            // name and phone.
            DataRow row = ((DataTable)((ViewResult)Open(new CommunityInfoController(), admin).PropertyCompanies()).ViewData["roomCompanysData"]).Rows[0];
            Assert.Equal("1", row["COMP_CODE"]);
            Assert.Equal("安居物业公司", row["COMP_NAME"]);
            Assert.Equal("456", row["COMP_PHONE"]);
        }
    }
}
