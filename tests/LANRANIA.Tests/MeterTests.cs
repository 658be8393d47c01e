/*
 * Builds a metering setup through MeterController and checks each part: meter objects and types,
 * templates and their details, meters assigned to rooms over code ranges, meter changes, and
 * readings entered three ways. AdminWithTemplate runs first in every test and creates the object,
 * type, template and detail that later forms name by code 0 or 1. Meter supplies a full meter form
 * with chosen fields overridden, and Text reads strings from a view's ViewData.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class MeterTests : TestBase
    {
        private string Text(ViewResult view, string key)
        {
            // A missing key gives null; a value that is not a string throws on the cast.
            return (string)view.ViewData[key];
        }

        /// <summary>
        /// Rooms 1-4, object 0 水, type 1 水表, template 1 of area 1 with detail 1, made through the controllers.
        /// </summary>
        private FakeSession AdminWithTemplate()
        {
            FakeSession admin = AdminWithRooms();
            Assert.Equal("表计对象保存成功！", Open(new MeterController(), admin, "MEOB_CODE", "0", "MEOB_NAME", "水").Meter_Objects_Add_Run());
            // The type is sent with an empty code and becomes type 1, the code that the detail and
            // later meters use.
            Assert.Equal("表类型保存成功！", Open(new MeterController(), admin, "METY_CODE", "", "METY_NAME", "水表", "METY_TYPE", "0", "METY_MODEL", "LXS",
                "METY_SPECS", "DN15", "METY_MULTIPLYING_FACTOR", "1", "METY_INT_RANGE", "5", "METY_DEC_RANGE", "1").Meter_Type_Add_Run());
            // The first template, for area 1, gets code 1; the next line attaches detail 1 to it
            // with type 1 and object 0.
            Ok(Open(new MeterController(), admin, "AREA_CODE_D", "1", "MEMO_NAME_D", "住宅").Meter_Moulds_Add_Run());
            Ok(Open(new MeterController(), admin, "MEMO_CODE_D", "1", "METY_CODE_D", "1", "MEOB_CODE_D", "0", "MEMD_NAME_D", "冷水").Mould_Detail_Add_Run());
            return admin;
        }

        private static string[] Meter(params string[] more)
        {
            // Defaults for one meter assignment under template 1 and detail 1, with initial
            // reading 10, status 3 and the code range 1001 to 1002.
            string[] fields = { "MEMO_CODE_D", "1", "DETAIL_CODE_D", "1", "SITY_CODE_D", "", "MEAS_INIT_READ_NUM_D", "10", "MEAS_METER_STATUS_D", "3",
                "MEAS_TIME_D", "2026-12-01", "MEAS_IS_REMOTE_D", "0", "MEAS_REMOTE_TYPE_D", "", "MEAS_COLLECTOR_CODE_D", "", "MEAS_CHANNEL_NO_D", "",
                "MEAS_CODE_D", "1001", "End_MEAS_CODE_D", "1002", "MEAS_PASSWORD_D", "", "MEAS_MARKET_D", "" };
            // more must hold name/value pairs; an odd count makes more[i + 1] run past the end and
            // throw.
            for (int i = 0; i < more.Length; i += 2)
            {
                int at = Array.IndexOf(fields, more[i]);
                // A name already present has its value replaced in place, and any other pair is
                // appended. For MEAS_CODE_D at index 20, Take(21) keeps the name, the new value
                // follows, and Skip(22) resumes at End_MEAS_CODE_D. OLD_MEAS_ID is not present, so
                // the 28 fields grow to 30.
                fields = at >= 0 ? fields.Take(at + 1).Concat(new[] { more[i + 1] }).Concat(fields.Skip(at + 2)).ToArray() : fields.Concat(new[] { more[i], more[i + 1] }).ToArray();
            }
            return fields;
        }

        [Fact]
        public void TypesAndObjectsAreListedAddedEditedAndDeleted()
        {
            FakeSession admin = AdminWithTemplate();
            Assert.Equal("表计对象保存成功！", Open(new MeterController(), admin, "MEOB_CODE", "1", "MEOB_NAME", "电").Meter_Objects_Add_Run());
            // Sent with an empty code, this second type becomes type 2, the code the edit below
            // uses.
            Assert.Equal("表类型保存成功！", Open(new MeterController(), admin, "METY_CODE", "", "METY_NAME", "电表", "METY_TYPE", "1", "METY_MODEL", "",
                "METY_SPECS", "", "METY_MULTIPLYING_FACTOR", "1", "METY_INT_RANGE", "6", "METY_DEC_RANGE", "2").Meter_Type_Add_Run());
            // The edit puts text in METY_TYPE and angle brackets in the model, so the list below
            // shows the type as text, the model HTML-encoded and the factor 2 as 2.00.
            Assert.Equal("表类型修改成功！", Open(new MeterController(), admin, "METY_CODE", "2", "METY_NAME", "电表", "METY_TYPE", "电", "METY_MODEL", "<DDS>",
                "METY_SPECS", "5A", "METY_MULTIPLYING_FACTOR", "2", "METY_INT_RANGE", "6", "METY_DEC_RANGE", "2").Meter_Type_Edit_Run());
            ViewResult types = (ViewResult)Open(new MeterController(), admin).Meter_Type();
            Assert.Equal("2", Text(types, "ListCount"));
            Assert.Contains("<label>电</label></td><td><label>&lt;DDS&gt;</label></td><td><label>5A</label></td><td><label>2.00</label>", Text(types, "ThisList"));

            // Type 1 and object 0 are used by the template detail, so their deletes are refused;
            // type 2 and object 1 have no users.
            Assert.Equal("表类型已被使用，不能删除！", new MeterController().Meter_Type_Del_Run("1"));
            Assert.Equal("表类型删除成功！", new MeterController().Meter_Type_Del_Run("2"));
            Assert.Equal("表计对象已被使用，不能删除！", new MeterController().Meter_Objects_Del_Run("0"));
            Assert.Equal("表计对象删除成功！", new MeterController().Meter_Objects_Del_Run("1"));
            Assert.Equal("1", Text((ViewResult)Open(new MeterController(), admin).Meter_Objects(), "ListCount"));
        }

        [Fact]
        public void TemplatesGetDetailsThatFillTheDetailDropdown()
        {
            FakeSession admin = AdminWithTemplate();
            // A second detail on template 1 gets code 2.
            Ok(Open(new MeterController(), admin, "MEMO_CODE_D", "1", "METY_CODE_D", "1", "MEOB_CODE_D", "0", "MEMD_NAME_D", "热水").Mould_Detail_Add_Run());
            Assert.Contains("住宅&nbsp;<a", Text((ViewResult)Open(new MeterController(), admin).Meter_Moulds(), "Page_List"));
            // The detail dropdown starts with an empty-value prompt, then lists the template's
            // details by code.
            Assert.Equal("<option value=\"\">== 请选择类别 ==</option><option value=\"1\">冷水</option><option value=\"2\">热水</option>", new MeterController().Meter_Mould_Detail_Data("1"));
            // With type 1 as the only type, the output is that single option marked selected.
            Assert.Equal("<option value=\"1\" selected=\"selected\">水表</option>", new MeterController().R_METER_TYPE("1"));
            Ok(new MeterController().Mould_Detail_Del_Run("2"));
            Assert.DoesNotContain("热水", new MeterController().Meter_Mould_Detail_Data("1"));
            Ok(new MeterController().Meter_Moulds_Del_Run("1"));
            Assert.Equal("<option value=\"\">== 请选择类别 ==</option>", new MeterController().Meter_Mould_Detail_Data("1"));
        }

        [Fact]
        public void MetersAreAddedOverAFreeCodeRangeListedShownEditedAndDeleted()
        {
            FakeSession admin = AdminWithTemplate();
            // Find_Meas_Code checks a start and end code, and a free range answers OK.
            Assert.Equal("OK", Open(new MeterController(), admin, "MEAS_CODE_D", "1001", "End_MEAS_CODE_D", "1002").Find_Meas_Code());
            ViewResult page = (ViewResult)Open(new MeterController(), admin, "PAGE_TYPE", "Add", "ROOM_CODE", "1,2", "AREA_CODE", "1").Meter_Assign_All_Add();
            Assert.Equal("2", Text(page, "ROM_CODE_COUNT"));
            Assert.Contains("<option value=\"1\">住宅</option>", Text(page, "METER_MOULDS"));
            // An empty OLD_MEAS_ID makes this a plain add: rooms 1 and 2 each get a meter from the
            // range 1001 to 1002, and meter 2 holds 1002, as the show page below confirms.
            Ok(Open(new MeterController(), admin, Meter("OLD_MEAS_ID", "", "ROOM_CODE_D", "1,2")).Meter_Assign_All_Add_Run());
            // 1002 is now taken, so a range starting there is refused, and a non-numeric start is
            // rejected as invalid.
            Assert.Equal("起止范围内已被占用", Open(new MeterController(), admin, "MEAS_CODE_D", "1002", "End_MEAS_CODE_D", "1010").Find_Meas_Code());
            Assert.Equal("输入内容不合法", Open(new MeterController(), admin, "MEAS_CODE_D", "a", "End_MEAS_CODE_D", "1010").Find_Meas_Code());

            // With OBJ_FLAG UNITS, code 1 names a unit, and each of its rooms gets a meter
            // numbered up from 2001. The total goes from 2 to 6, and the room matching 202 holds
            // 2004.
            Ok(Open(new MeterController(), admin, Meter("OBJ_FLAG", "UNITS", "ROOM_CODE_D", "1", "MEAS_CODE_D", "2001")).MeterAssignAllAddRun());
            MeterController c = Open(new MeterController(), admin);
            Assert.StartsWith("{totalProperty:6,", c.Meter_Assign_MD(Form("METY_CODE", "1", "indexPage", "1")));
            Assert.Contains("\"MEAS_CODE\":\"2004\"", c.Meter_Assign_MD(Form("ROOM_NAME", "202", "indexPage", "1")));

            ViewResult show = (ViewResult)Open(new MeterController(), admin).Meter_Show_Data("2");
            Assert.Equal("1002", Text(show, "MEAS_CODE"));
            Assert.Contains("value=\"1\" selected=\"selected\">冷水", Text(show, "DETAIL_CODE"));
            Ok(Open(new MeterController(), admin, Meter("MEAS_ID_D", "2", "METY_CODE_D", "1", "MEOB_CODE_D", "0", "MEAS_MARKET_D", "厨房")).Meter_Assign_Edit_Run());
            Assert.Equal("厨房", Text((ViewResult)Open(new MeterController(), admin).Meter_Show_Data("2"), "MEAS_MARKET"));

            // The batch edit targets rooms 3 and 4 by their old template and detail, and exactly
            // those two meters take the new remark.
            Ok(Open(new MeterController(), admin, Meter("OLD_MEMO_CODE_D", "1", "OLD_DETAIL_CODE_D", "1", "ROOM_CODE_D", "3,4", "MEAS_MARKET_D", "批量")).Meter_Assign_All_Edit_Run());
            Assert.Equal(2, c.Meter_Assign_MD(Form("indexPage", "1")).Split(new[] { "\"MEAS_MARKET\":\"批量\"" }, StringSplitOptions.None).Length - 1);
            Ok(Open(new MeterController(), admin, "DETAIL_CODE_D", "1", "ROOM_CODE_D", "3,4").Meter_Assign_All_Del_Run());
            Ok(new MeterController().Meter_Assign_Del_Run("1"));
            // The batch delete of detail 1 in rooms 3 and 4 removes two meters and the single
            // delete removes one: 6 − 2 − 1 = 3.
            Assert.StartsWith("{totalProperty:3,", c.Meter_Assign_MD(Form("indexPage", "1")));
        }

        [Fact]
        public void ChangingAMeterRetiresTheOldOne()
        {
            FakeSession admin = AdminWithTemplate();
            Ok(Open(new MeterController(), admin, Meter("OLD_MEAS_ID", "", "ROOM_CODE_D", "1")).Meter_Assign_All_Add_Run());
            ViewResult change = (ViewResult)Open(new MeterController(), admin).Change_Meter_Page("1", "1", "1");
            Assert.Equal("花园小区 - 1栋 - 1单元 - 101", Text(change, "ROOM_CODE"));
            // A non-empty OLD_MEAS_ID replaces meter 1 with meter 2 under code 3001.
            Ok(Open(new MeterController(), admin, Meter("OLD_MEAS_ID", "1", "ROOM_CODE_D", "1", "MEAS_CODE_D", "3001")).Meter_Assign_All_Add_Run());
            // The old meter's status becomes 4, while the new one keeps the 3 from the form.
            Assert.Equal("4", new MeterController().Meter_Assign_STATUS("1"));
            Assert.Equal("3", new MeterController().Meter_Assign_STATUS("2"));
        }

        [Fact]
        public void EmptyTemplateListsStillGetTheirPrompt()
        {
            FakeSession admin = AdminWithTemplate();
            Ok(Open(new MeterController(), admin, Meter("OLD_MEAS_ID", "", "ROOM_CODE_D", "1")).Meter_Assign_All_Add_Run());
            // Moving every detail and template to code 9 leaves template 1 and area 1 with no
            // entries, and both pages still show the prompt.
            DbHelper.Execute("UPDATE METER_MOULD_DETAIL SET MEMO_CODE=9; UPDATE METER_MOULDS SET AREA_CODE=9");
            Assert.Contains("请选择类别", Text((ViewResult)Open(new MeterController(), admin).Meter_Show_Data("1"), "DETAIL_CODE"));
            Assert.Contains("请选择类别", Text((ViewResult)Open(new MeterController(), admin).Change_Meter_Page("1", "1", "1"), "METER_MOULDS"));
        }

        [Fact]
        public void ReadingsAreListedSavedFromTheGridEnteredAndCorrected()
        {
            FakeSession admin = AdminWithTemplate();
            Ok(Open(new MeterController(), admin, Meter("OLD_MEAS_ID", "", "ROOM_CODE_D", "1,2")).Meter_Assign_All_Add_Run());
            MeterController c = Open(new MeterController(), admin);
            // For unit 1 with no filters, both meters are listed. With no reading yet, MEDO_ID is
            // empty and the start is the initial reading 10, shown as 10.00.
            string list = c.SeltMeterDesageData(Form("nodeId", "1", "nodeType", "UNITS", "OWNE_NAME", "", "METY_CODE", "", "MEOD_STATUS", "", "pagesize", "15", "indexPage", "1"));
            Assert.StartsWith("{totalProperty:2,", list);
            Assert.Contains("\"MEDO_ID\":\"\",\"MEDO_START_NUM\":\"10.00\"", list);
            // An empty medoId makes the grid save insert a reading for meter 1 ending at 25.
            Ok(c.MeterDosagePageSave(Form("measId", "1", "medoId", "", "MEDO_START_NUM", "10", "MEOD_END_NUM", "25", "MEOD_TOP_DOSAGE", "0", "MEOD_PEAK_DOSAGE", "0",
                "MEOD_FLAT_DOSAGE", "0", "MEOD_VALLEY_DOSAGE", "0", "MEOD_SOURCE_TYPE", "手工", "MEOD_MARKET", "")));
            Assert.Contains("\"MEOD_END_NUM\":\"25.00\"", c.SeltMeterDesageData(Form("nodeId", "1", "nodeType", "ROOMS", "OWNE_NAME", "", "METY_CODE", "", "MEOD_STATUS", "1", "pagesize", "15", "indexPage", "1")));

            // Meter 2 has no reading yet, so the entry page starts from its initial reading.
            ViewResult page = (ViewResult)Open(new MeterController(), admin).Meter_Dosage_Page("2", "0", "");
            Assert.Equal("", Text(page, "MEDO_ID"));
            Assert.Equal("10.00", Text(page, "MEDO_START_NUM"));
            string month = DateTime.Now.ToString("yyyy-MM");
            string[] reading = { "MEAS_ID", "2", "MEDO_START_NUM", "10", "MEOD_TIME", month, "MEOD_TOP_DOSAGE", "0", "MEOD_PEAK_DOSAGE", "0", "MEOD_FLAT_DOSAGE", "0",
                "MEOD_VALLEY_DOSAGE", "0", "MEOD_INPUT_TIME", "", "MEOD_SOURCE_TYPE", "手工", "MEOD_STATUS", "1" };
            Assert.Equal("表用量保存成功！", Text((ViewResult)Open(new MeterController(), admin, reading.Concat(new[] { "MEDO_ID", "", "MEOD_END_NUM", "30" }).ToArray()).Meter_Dosage_Insert(), "ReturnMessage"));
            // Reading 1 is the grid's reading for meter 1, so reading 2 is the one just inserted
            // for meter 2; it is corrected from 30 to 31.
            Assert.Equal("表用量修改成功！", Text((ViewResult)Open(new MeterController(), admin, reading.Concat(new[] { "MEDO_ID", "2", "MEOD_END_NUM", "31" }).ToArray()).Meter_Dosage_UpDate(), "ReturnMessage"));
            Assert.Equal("31.00", Text((ViewResult)Open(new MeterController(), admin).Meter_Dosage_Page("2", "0", ""), "MEOD_END_NUM"));
        }

        [Fact]
        public void QuickEntrySavesOneReadingAMeterAndUpdatesItWhenTypedAgain()
        {
            FakeSession admin = AdminWithTemplate();
            Ok(Open(new MeterController(), admin, Meter("OLD_MEAS_ID", "", "ROOM_CODE_D", "1,2")).Meter_Assign_All_Add_Run());
            // Each quick-entry row calls Quick_Meter_Save with the meter id, the reading id (empty
            // here), the start reading and the mode, which is Insert when no reading exists.
            ViewResult quick = (ViewResult)Open(new MeterController(), admin).Q_Meter_Dosage_MD("1", "Unit", "9");
            Assert.Contains("Quick_Meter_Save('1','','10.00','Insert'", Text(quick, "ThisList"));
            string[] reading = { "MEAS_ID", "1", "MEDO_START_NUM", "10", "MEOD_TIME", DateTime.Now.ToString("yyyy-MM"), "MEOD_TOP_DOSAGE", "0", "MEOD_PEAK_DOSAGE", "0",
                "MEOD_FLAT_DOSAGE", "0", "MEOD_VALLEY_DOSAGE", "0", "MEOD_SOURCE_TYPE", "手工", "MEOD_STATUS", "1" };
            Open(new MeterController(), admin, reading.Concat(new[] { "MEOD_END_NUM", "20" }).ToArray()).Q_Meter_Dosage_Insert();
            Open(new MeterController(), admin, reading.Concat(new[] { "MEOD_END_NUM", "22" }).ToArray()).Q_Meter_Dosage_Insert();
            // A second quick insert for the same meter and month updates the existing row, so the
            // table holds one reading.
            Assert.Equal(1, Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM METER_DOSAGE")));
            quick = (ViewResult)Open(new MeterController(), admin).Q_Meter_Dosage_MD("1", "Unit", "9");
            // Once a reading exists, the row carries its id 1 and the UpDate mode, and shows the
            // last value 22.00.
            Assert.Contains("Quick_Meter_Save('1','1','10.00','UpDate'", Text(quick, "ThisList"));
            Assert.Contains("value=\"22.00\"", Text(quick, "ThisList"));
            Open(new MeterController(), admin, reading.Concat(new[] { "MEDO_ID", "1", "MEOD_END_NUM", "23" }).ToArray()).Q_Meter_Dosage_UpDate();
            Assert.Equal("23.00", Text((ViewResult)Open(new MeterController(), admin).Meter_Dosage_Page("1", "0", ""), "MEOD_END_NUM"));
        }
    }
}
