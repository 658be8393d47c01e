/*
 * Drives JackTestController directly with no session or database, checking only result types and a
 * few fixed values: the GET actions render views, both POST actions redirect to Index, and the
 * drop-down action answers with JSON that a GET may fetch.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using BDU.BaseParameters;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class JackTestTests
    {
        [Fact]
        public void SamplePagesOpenWithRoomType1Robin()
        {
            JackTestController c = new JackTestController();
            Assert.IsType<ViewResult>(c.Index());
            Assert.IsType<ViewResult>(c.Details(5));
            Assert.IsType<ViewResult>(c.Create());
            Assert.IsType<ViewResult>(c.List_Two());
            Assert.Equal("robin", ((List<BDU_PARAM_ROOM_TYPE>)((ViewResult)c.List()).Model)[0].ROTY_NAME);
            // EditJack is asked for id 3, yet the model expected has code 1, so the test pins a
            // fixed sample model rather than a lookup by that id.
            BDU_PARAM_ROOM_TYPE model = (BDU_PARAM_ROOM_TYPE)((ViewResult)c.EditJack(3)).Model;
            Assert.Equal(1, model.ROTY_CODE);
            Assert.Equal("robin", model.ROTY_NAME);
        }

        [Fact]
        public void PostsReturnToIndex()
        {
            Assert.Equal("Index", ((RedirectToRouteResult)new JackTestController().Create(new FormCollection())).RouteValues["action"]);
            Assert.Equal("Index", ((RedirectToRouteResult)new JackTestController().Edit(5, new FormCollection())).RouteValues["action"]);
        }

        [Fact]
        public void DropParametersAnswerAGet()
        {
            JsonResult json = (JsonResult)new JackTestController().GetDropParameters();
            Assert.Equal(JsonRequestBehavior.AllowGet, json.JsonRequestBehavior);
            Assert.Equal(21, ((List<JACK>)json.Data)[1].Name);
        }
    }
}
