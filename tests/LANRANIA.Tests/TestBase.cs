/*
 * Stands in for the ASP.NET request objects so MVC controllers run in-process: a dictionary
 * session, form and query collections, posted files, and a response that records headers and body
 * text. TestBase recreates the database before each test, and Open joins a controller to a fresh
 * FakeContext. Passing one FakeSession into many Open calls carries the login across controllers.
 * Fixtures build on each other, Admin → AdminWithArea → AdminWithRooms → AdminWithFees, each
 * adding data only through controller actions, so codes such as area 1 and rooms 1-4 follow from
 * their order on an empty database.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Common;
using LANRANIA.Controllers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANRANIA.Tests
{
    /// <summary>
    /// Backed by a dictionary; Abandon empties it, which logs the session out.
    /// </summary>
    public class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public override object this[string name]
        {
            // A missing key reads as null instead of throwing.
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
        public FakeFiles FileValues = new FakeFiles();
        public override HttpCookieCollection Cookies { get { return CookieValues; } }
        public override HttpFileCollectionBase Files { get { return FileValues; } }
        public override NameValueCollection Form { get { return FormValues; } }
        public override NameValueCollection QueryString { get { return QueryValues; } }
        /// <summary>
        /// The indexer looks in the query first, then the form, and gives null if neither has the
        /// key.
        /// </summary>
        public override string this[string key] { get { return QueryValues[key] ?? FormValues[key]; } }
    }

    public class FakeFile : HttpPostedFileBase
    {
        public string Name;
        public byte[] Bytes;
        public override string FileName { get { return Name; } }
        public override int ContentLength { get { return Bytes.Length; } }
        /// <summary>
        /// Writes the held bytes to whatever path the action chooses.
        /// </summary>
        public override void SaveAs(string filename) { File.WriteAllBytes(filename, Bytes); }
    }

    public class FakeFiles : HttpFileCollectionBase
    {
        public List<FakeFile> Items = new List<FakeFile>();
        /// <summary>
        /// Enumeration yields file names, which are then used as keys for the indexer below.
        /// </summary>
        public override System.Collections.IEnumerator GetEnumerator() { return Items.Select(f => f.Name).GetEnumerator(); }
        /// <summary>
        /// First throws when no file has that name, so a test must add every file the action reads.
        /// </summary>
        public override HttpPostedFileBase this[string name] { get { return Items.First(f => f.Name == name); } }
    }

    public class FakeResponse : HttpResponseBase
    {
        // a real response's cookies, which it makes as they are asked for
        public HttpCookieCollection CookieValues = new HttpResponse(TextWriter.Null).Cookies;
        public override HttpCookieCollection Cookies { get { return CookieValues; } }
        public NameValueCollection HeaderValues = new NameValueCollection();
        public StringWriter Body = new StringWriter();
        public override string Charset { get; set; }
        public override string ContentType { get; set; }
        public override System.Text.Encoding ContentEncoding { get; set; }
        /// <summary>
        /// Clear swaps in a new writer, so Body keeps only what was written after the last Clear.
        /// </summary>
        public override void Clear() { Body = new StringWriter(); }
        public override void AddHeader(string name, string value) { HeaderValues[name] = value; }
        public override void Write(string s) { Body.Write(s); }
        /// <summary>
        /// End does nothing, so code after Response.End in an action keeps running.
        /// </summary>
        public override void End() { }
    }

    /// <summary>
    /// Server.MapPath maps the site's folders below the test's own folder.
    /// </summary>
    public class FakeServer : HttpServerUtilityBase
    {
        public override string MapPath(string path)
        {
            // A leading '/' is trimmed so Path.Combine keeps the test folder instead of taking the
            // path as rooted.
            string full = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'));
            // The folder is made here so actions that save into a mapped path find it.
            Directory.CreateDirectory(full);
            return full;
        }
    }

    public class FakeContext : HttpContextBase
    {
        public FakeSession FakeSession = new FakeSession();
        public FakeRequest FakeRequest = new FakeRequest();
        public FakeResponse FakeResponse = new FakeResponse();
        public override HttpSessionStateBase Session { get { return FakeSession; } }
        public override HttpRequestBase Request { get { return FakeRequest; } }
        public override HttpResponseBase Response { get { return FakeResponse; } }
        public override HttpServerUtilityBase Server { get { return new FakeServer(); } }
    }

    /// <summary>
    /// Each test starts on a fresh test database loaded from db/schema.sql, with the controller
    /// joined to a fake context as the site joins it.
    /// </summary>
    public abstract class TestBase
    {
        /// <summary>
        /// Runs once for the type, giving log4net a basic configuration before any controller logs.
        /// </summary>
        static TestBase()
        {
            log4net.Config.BasicConfigurator.Configure();
        }

        protected TestBase()
        {
            // The database name comes from the connection string the controllers use, so the reset
            // hits the same database.
            string database = new MySqlConnector.MySqlConnectionStringBuilder(PubConstant.ConnectionString).Database;
            // Drop, create, USE and the whole schema go in a single Execute call, with schema.sql
            // read from the test output folder.
            DbHelper.Execute("DROP DATABASE " + database + "; CREATE DATABASE " + database + " CHARACTER SET utf8mb4; USE " + database + ";"
                + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }

        /// <summary>
        /// Joins the controller to a context; pairs are Request.Form fields, "?name" pairs query values.
        /// </summary>
        protected T Open<T>(T controller, FakeSession session = null, params string[] pairs) where T : Controller
        {
            FakeContext context = new FakeContext();
            // Reusing a session keeps the login and other session values from earlier controllers.
            if (session != null) context.FakeSession = session;
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // A "?" prefix sends the pair to the query string with the mark removed; pairs are
                // read two at a time.
                if (pairs[i].StartsWith("?")) context.FakeRequest.QueryValues.Add(pairs[i].Substring(1), pairs[i + 1]);
                else context.FakeRequest.FormValues.Add(pairs[i], pairs[i + 1]);
            }
            // Joining the context here is what makes HttpContext, Request, Session and Response on
            // the controller resolve to the fakes.
            controller.ControllerContext = new ControllerContext(context, new RouteData(), controller);
            return controller;
        }

        /// <summary>
        /// Builds the FormCollection that actions take as a parameter, separate from Request.Form
        /// set by Open.
        /// </summary>
        protected static FormCollection Form(params string[] pairs)
        {
            FormCollection form = new FormCollection();
            for (int i = 0; i < pairs.Length; i += 2) form.Add(pairs[i], pairs[i + 1]);
            return form;
        }

        protected static T Data<T>(ActionResult result)
        {
            // Casts straight through JsonResult, so a non-JSON result fails with an
            // InvalidCastException.
            return (T)((JsonResult)result).Data;
        }

        protected static void Ok(ActionResult result)
        {
            // Fails the test with the action's own ErrorMsg when Flag is false.
            Result r = Data<Result>(result);
            Assert.True(r.Flag, r.ErrorMsg);
        }

        /// <summary>
        /// A session logged in as admin through HomeController.UserLogon.
        /// </summary>
        protected FakeSession Admin(string user = "admin", string pass = "aaa111")
        {
            // A fresh context gets its own FakeSession, which the logon fills.
            Controllers.HomeController home = Open(new HomeController());
            Result r = Data<Result>(home.UserLogon(Form("userName", user, "userPass", pass)));
            Assert.True(r.Flag, r.ErrorMsg);
            // The session the logon wrote into is returned for later Open calls.
            return (FakeSession)home.HttpContext.Session;
        }

        /// <summary>
        /// Admin with area 1 made through LittleQuarterInfo.
        /// </summary>
        protected FakeSession AdminWithArea()
        {
            FakeSession admin = Admin();
            // As the first area in the new database it is area 1, the code every later fixture
            // uses.
            Ok(Open(new LittleQuarterInfoController(), admin).SaveRoomAreasInfo(Form("AREA_NAME", "花园小区", "pageNumber", "0")));
            return admin;
        }

        /// <summary>
        /// Admin with area 1, building 1, unit 1 and rooms 1-4 (101, 102, 201, 202), made through BuildingManage.
        /// </summary>
        protected FakeSession AdminWithRooms()
        {
            FakeSession admin = AdminWithArea();
            // One unit, two floors and room numbers 1 and 2 give rooms 101 and 102 (80 and 100 m²)
            // and 201 and 202 the same.
            Ok(Open(new BuildingManageController(), admin).RoomSpeedBuildMake(Form("roomArea", "{\"AREA_CODE\":1,\"BUIL_NAME\":\"1栋\"}",
                "roomCount", "{\"UNIT_COUNT\":1,\"FLOOR_COUNT\":2}", "roomContent", "[{\"ROOM_NO\":1,\"ROOM_BUILD_ACREAGE\":80},{\"ROOM_NO\":2,\"ROOM_BUILD_ACREAGE\":100}]")));
            return admin;
        }

        /// <summary>
        /// Rooms 1-4 (80, 100, 80, 100 m²) in charge type 1 with 物业费 (1.5 a m²) and 水费 (meter, 3 a unit); room 1 has a water meter
        /// (initial reading 10) with a reviewed reading of 25 for 2026-11, room 2 an unreviewed one. All made through the controllers.
        /// </summary>
        protected FakeSession AdminWithFees()
        {
            FakeSession admin = AdminWithRooms();
            ChargeForManageController items = Open(new ChargeForManageController(), admin);
            // Item 1 is the property fee (type 0), item 2 water (type 1), which has to be tied to
            // meter object 0.
            Ok(items.ChargeItemInfoSave(Form("AREA_CODE", "1", "CHIT_NAME", "物业费", "CHIT_TYPE", "0", "CHIT_PRECISION", "2", "CHIT_ROUND", "0", "CHIT_IS_USE", "1")));
            Ok(items.ChargeItemInfoSave(Form("AREA_CODE", "1", "CHIT_NAME", "水费", "CHIT_TYPE", "1", "CHIT_PRECISION", "2", "CHIT_ROUND", "0", "CHIT_IS_USE", "1", "MEOB_CODE", "0")));
            // Prices 1.5 and 3 make 80 m² cost 120 and 100 m² cost 150, and each water unit 3.
            Ok(items.SaveItemPricesInfo(Form("hidchitCode", "1", "stepPrices", "{\"CHIT_CODE\":1,\"CHPR_NAME\":\"物业\",\"CHPR_TYPE\":0,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":1.5}")));
            Ok(items.SaveItemPricesInfo(Form("hidchitCode", "2", "stepPrices", "{\"CHIT_CODE\":2,\"CHPR_NAME\":\"水\",\"CHPR_TYPE\":0,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":3}")));
            ChargeForTypeController types = Open(new ChargeForTypeController(), admin);
            Ok(types.SaveChargeTypeInfo(Form("CHTY_NAME", "住宅", "AREA_CODE", "1")));
            // Charge type 1 gets items 1 and 2 with prices 1 and 2.
            Ok(types.ChargeTypeInfoSave(Form("chtyCode", "1", "chitCodeArray", "1,2", "chprCodeArray", "1,2")));
            // The objFlag UNITS form assigns the rooms under unit 1 to charge type 1.
            Ok(types.SaveChargeTypeAssigner(Form("roomCodeArray", "1", "chtyCode", "1", "objFlag", "UNITS")));

            // These meter actions' results are not checked with Ok.
            Open(new MeterController(), admin, "MEOB_CODE", "0", "MEOB_NAME", "水").Meter_Objects_Add_Run();
            Open(new MeterController(), admin, "METY_CODE", "", "METY_NAME", "水表", "METY_TYPE", "0", "METY_MODEL", "", "METY_SPECS", "",
                "METY_MULTIPLYING_FACTOR", "1", "METY_INT_RANGE", "5", "METY_DEC_RANGE", "1").Meter_Type_Add_Run();
            Ok(Open(new MeterController(), admin, "AREA_CODE_D", "1", "MEMO_NAME_D", "住宅").Meter_Moulds_Add_Run());
            Ok(Open(new MeterController(), admin, "MEMO_CODE_D", "1", "METY_CODE_D", "1", "MEOB_CODE_D", "0", "MEMD_NAME_D", "冷水").Mould_Detail_Add_Run());
            // Meter codes 1 to 2 go to rooms 1 and 2, each starting at reading 10.
            Ok(Open(new MeterController(), admin, "OLD_MEAS_ID", "", "ROOM_CODE_D", "1,2", "MEMO_CODE_D", "1", "DETAIL_CODE_D", "1", "SITY_CODE_D", "",
                "MEAS_INIT_READ_NUM_D", "10", "MEAS_METER_STATUS_D", "3", "MEAS_TIME_D", "", "MEAS_IS_REMOTE_D", "0", "MEAS_REMOTE_TYPE_D", "", "MEAS_COLLECTOR_CODE_D", "",
                "MEAS_CHANNEL_NO_D", "", "MEAS_CODE_D", "1", "End_MEAS_CODE_D", "2", "MEAS_PASSWORD_D", "", "MEAS_MARKET_D", "").Meter_Assign_All_Add_Run());
            // Each pair is a meter id and a status: meter 1 gets status 2, the reviewed reading,
            // and meter 2 status 1, the unreviewed one; (25 − 10) × 3 = 45 is room 1's water
            // charge.
            foreach (var reading in new[] { new[] { "1", "2" }, new[] { "2", "1" } })
                Open(new MeterController(), admin, "MEDO_ID", "", "MEAS_ID", reading[0], "MEDO_START_NUM", "10", "MEOD_END_NUM", "25", "MEOD_TIME", "2026-11", "MEOD_TOP_DOSAGE", "0",
                    "MEOD_PEAK_DOSAGE", "0", "MEOD_FLAT_DOSAGE", "0", "MEOD_VALLEY_DOSAGE", "0", "MEOD_INPUT_TIME", "", "MEOD_SOURCE_TYPE", "", "MEOD_STATUS", reading[1]).Meter_Dosage_Insert();
            return admin;
        }
    }
}
