/*
 * Covers charge items and their prices through the charge-management controller: items shown in
 * the area tree and edited, and plain, stepped and property prices whose detail rows are read,
 * updated and removed with them. Item builds the shared item form for area 1, so each test varies
 * only the name and the type.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Common;
using LANRANIA.Controllers;
using Xunit;

namespace LANRANIA.Tests
{
    public class ChargeForManageTests : TestBase
    {
        private static FormCollection Item(string name, string type)
        {
            return Form("AREA_CODE", "1", "CHIT_NAME", name, "CHIT_TYPE", type, "CHIT_PRECISION", "2", "CHIT_ROUND", "0",
                "CHIT_ACCOUNT_USE_TYPE", "0", "CHIT_DUE_TIME", "0", "CHIT_IS_USE", "1", "MEOB_CODE", "");
        }

        [Fact]
        public void ItemsAreShownInTheAreaTreeAddedEditedAndDeleted()
        {
            ChargeForManageController c = Open(new ChargeForManageController(), AdminWithArea());
            Assert.IsType<ViewResult>(c.ChargeItemInfo());
            Ok(c.ChargeItemInfoSave(Item("物业费", "0")));
            Ok(c.ChargeItemInfoSave(Item("水费", "1")));
            // In this tree the root is nodeType 0, an area node is 1 and an item node is 2; an
            // area node is expanded with both its nodeId and its areaCode.
            Assert.Contains("\"NODE_TEXT\":\"花园小区\",\"NODE_TYPE\":\"1\"", c.ChargeItemInfoViewTree(Form("nodeId", "", "nodeType", "0", "areaCode", "")));
            Assert.Contains("\"NODE_TEXT\":\"水费\",\"NODE_TYPE\":\"2\"", c.ChargeItemInfoViewTree(Form("nodeId", "1", "nodeType", "1", "areaCode", "1")));

            FormCollection edit = Item("水费（居民）", "1");
            // The edit form is the save form plus a rowId naming the row to change.
            edit.Add("rowId", "2");
            Ok(c.ChargeItemInfoUpt(edit));
            Assert.Contains("\"CHIT_NAME\":\"水费（居民）\",\"CHIT_TYPE\":\"1\",\"CHIT_PRECISION\":\"2\"", c.SeltChargeItemInfo(Form("nodeId", "2")));
            Ok(c.ChargeItemInfoDel(Form("delId", "1")));
            Assert.StartsWith("{totalProperty:1,", c.ChargeItemInfoViewTree(Form("nodeId", "1", "nodeType", "1", "areaCode", "1")));
        }

        [Fact]
        public void PlainSteppedAndPropertyPricesAreSavedReadUpdatedAndDeleted()
        {
            ChargeForManageController c = Open(new ChargeForManageController(), AdminWithArea());
            Ok(c.ChargeItemInfoSave(Item("水费", "1")));
            // Opened with chitType 1 and no session, the price form offers 4 price types.
            Assert.Equal(4, ((List<SelectListItem>)((ViewResult)Open(new ChargeForManageController(), null, "?chitType", "1").ChargeItemPrice(null)).ViewData["Price_Type"]).Count);

            // Prices get codes 1, 2 and 3 in the order saved: plain with a default price, stepped
            // with two bands (0–10 at 3 and 10–99 at 5), and one for property type 1.
            Ok(c.SaveItemPricesInfo(Form("hidchitCode", "1", "stepPrices", "{\"CHIT_CODE\":1,\"CHPR_NAME\":\"定额\",\"CHPR_TYPE\":0,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":2.5}")));
            Ok(c.SaveItemPricesInfo(Form("hidchitCode", "1", "stepPrices", "{\"CHIT_CODE\":1,\"CHPR_NAME\":\"阶梯\",\"CHPR_TYPE\":3,\"CHPR_IS_USE\":1,"
                + "\"List_PriceDetails\":[{\"OPPR_PRICE_TYPE\":10,\"OPPR_START_NUM\":0,\"OPPR_END_NUM\":10,\"OPPR_PRICE\":3},{\"OPPR_PRICE_TYPE\":10,\"OPPR_START_NUM\":10,\"OPPR_END_NUM\":99,\"OPPR_PRICE\":5}]}")));
            Ok(c.SaveItemPricesInfo(Form("hidchitCode", "1", "CHPR_TYPE", "1", "stepPrices", "{\"CHIT_CODE\":1,\"CHPR_NAME\":\"住宅价\",\"CHPR_TYPE\":1,\"PRPT_CODE\":1,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":1.8}")));
            Assert.StartsWith("{totalProperty:3,", c.SeltChargePrice(Form("chitCode", "1")));

            string stepped = c.GetChargePriceAndDetails(Form("priceCode", "2"));
            // The stepped price's bands become detail rows 1 and 2 with OPPR_PRICE_TYPE 10, their
            // prices read back with four decimals.
            Assert.Contains("\"OPPR_ID\":1,\"CHPR_CODE\":2,\"OPPR_PRICE_TYPE\":10,\"OPPR_PRICE\":3.0000", stepped);
            Assert.Contains("\"OPPR_ID\":2,\"CHPR_CODE\":2,\"OPPR_PRICE_TYPE\":10,\"OPPR_PRICE\":5.0000", stepped);
            // The property price gets one detail row of its own, OPPR_PRICE_TYPE 15, carrying its
            // default price 1.8.
            Assert.Contains("\"OPPR_ID\":3,\"CHPR_CODE\":3,\"OPPR_PRICE_TYPE\":15,\"OPPR_PRICE\":1.8", c.GetChargePriceAndDetails(Form("priceCode", "3")));
            Assert.Contains("\"CHPR_NAME\":\"住宅价\"", c.GetItemPricesInfo(Form("propertyID", "1")));
            // For price 3, type 0 returns its item and type 1 a list holding the stepped price.
            Assert.Contains("\"CHIT_NAME\":\"水费\"", c.GetAreaItemsInfo(Form("chpr_code", "3", "type", "0")));
            Assert.Contains("\"CHPR_NAME\":\"阶梯\"", c.GetAreaItemsInfo(Form("chpr_code", "3", "type", "1")));

            Ok(c.UpdateItemPricesInfo(Form("hidchitCode", "1", "priceCode", "3", "CHPR_TYPE", "1", "stepPrices", "{\"CHPR_CODE\":3,\"CHIT_CODE\":1,\"CHPR_NAME\":\"住宅价\",\"CHPR_TYPE\":1,\"PRPT_CODE\":1,\"CHPR_IS_USE\":1,\"CHPR_DEFAULT_PRICE\":2.2}")));
            string updated = c.GetChargePriceAndDetails(Form("priceCode", "3"));
            // Changing the default to 2.2 must carry through to the detail row, leaving no trace
            // of 1.8.
            Assert.Contains("\"CHPR_DEFAULT_PRICE\":2.2", updated);
            Assert.Contains("\"CHPR_CODE\":3,\"OPPR_PRICE_TYPE\":15,\"OPPR_PRICE\":2.2", updated);
            Assert.DoesNotContain("1.8", updated);

            Ok(c.DeleteItemPrice(Form("chpr_code", "2")));
            Assert.StartsWith("{totalProperty:2,", c.SeltChargePrice(Form("chitCode", "1")));
            // Deleting price 2 also removes its band rows, checked straight in the table.
            Assert.Equal(0, System.Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM CHARGE_PRICE_DETAIL WHERE CHPR_CODE=2")));
        }
    }
}
