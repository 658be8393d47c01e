using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANRANIA.Tests
{
    public class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public override object this[string name]
        {
            get { object v; return items.TryGetValue(name, out v) ? v : null; }
            set { items[name] = value; }
        }
        public override void Abandon() { items.Clear(); }
    }

    public class FakeRequest : HttpRequestBase
    {
        public NameValueCollection FormValues = new NameValueCollection();
        public NameValueCollection QueryValues = new NameValueCollection();
        public HttpCookieCollection CookieValues = new HttpCookieCollection();
        public override HttpCookieCollection Cookies { get { return CookieValues; } }
        public override NameValueCollection Form { get { return FormValues; } }
        public override NameValueCollection QueryString { get { return QueryValues; } }
        public override string this[string key] { get { return QueryValues[key] ?? FormValues[key]; } }
    }

    public class FakeContext : HttpContextBase
    {
        public FakeSession FakeSession = new FakeSession();
        public FakeRequest FakeRequest = new FakeRequest();
        public override HttpSessionStateBase Session { get { return FakeSession; } }
        public override HttpRequestBase Request { get { return FakeRequest; } }
    }

    /// <summary>
    /// Each test starts on a fresh test database loaded from db/schema.sql, with the controller
    /// joined to a fake context as the site joins it.
    /// </summary>
    public abstract class TestBase
    {
        static TestBase()
        {
            log4net.Config.BasicConfigurator.Configure();
        }

        protected TestBase()
        {
            string database = new MySqlConnector.MySqlConnectionStringBuilder(PubConstant.ConnectionString).Database;
            DbHelper.Execute("DROP DATABASE " + database + "; CREATE DATABASE " + database + " CHARACTER SET utf8mb4; USE " + database + ";"
                + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }

        /// <summary>
        /// Joins the controller to a context; pairs are Request.Form fields, "?name" pairs query values.
        /// </summary>
        protected T Open<T>(T controller, FakeSession session = null, params string[] pairs) where T : Controller
        {
            FakeContext context = new FakeContext();
            if (session != null) context.FakeSession = session;
            for (int i = 0; i < pairs.Length; i += 2)
            {
                if (pairs[i].StartsWith("?")) context.FakeRequest.QueryValues.Add(pairs[i].Substring(1), pairs[i + 1]);
                else context.FakeRequest.FormValues.Add(pairs[i], pairs[i + 1]);
            }
            controller.ControllerContext = new ControllerContext(context, new RouteData(), controller);
            return controller;
        }

        protected static FormCollection Form(params string[] pairs)
        {
            FormCollection form = new FormCollection();
            for (int i = 0; i < pairs.Length; i += 2) form.Add(pairs[i], pairs[i + 1]);
            return form;
        }

        protected static T Data<T>(ActionResult result)
        {
            return (T)((JsonResult)result).Data;
        }

        protected static void Ok(ActionResult result)
        {
            Result r = Data<Result>(result);
            Assert.True(r.Flag, r.ErrorMsg);
        }

        /// <summary>
        /// A session logged in as admin through HomeController.UserLogon.
        /// </summary>
        protected FakeSession Admin(string user = "admin", string pass = "aaa111")
        {
            Controllers.HomeController home = Open(new Controllers.HomeController());
            Result r = Data<Result>(home.UserLogon(Form("userName", user, "userPass", pass)));
            Assert.True(r.Flag, r.ErrorMsg);
            return (FakeSession)home.HttpContext.Session;
        }
    }
}
