/*
 * Charge items and their prices for an area. Price rows and their detail rows are kept in step.
 * Add inserts the price and then its details, update replaces all details, and delete removes the
 * details before the price. GetBDU_CHARGE_PRICEByID loads both back into one object.
 */
using System;
using System.Data;
using BDU.ChargeForManage;
using Common;

namespace Bll.ChargeForManage
{
    /// <summary>
    /// 收费项目及其价格
    /// </summary>
    public class BLL_ChargeItemInfo
    {
        /// <summary>
        /// 树（NODE_ID, NODE_TEXT, NODE_TYPE, AREA_CODE）：操作员所管小区（1），展开后为其收费项目（2）
        /// </summary>
        public DataTable ChargeItemInfoViewTree(string nodeId, string areaCode, string nodeType, string operId)
        {
            // "1" means an area node was expanded and nodeId is its area code. Any other value
            // lists the operator's areas, with operId filling @p0.
            if (nodeType == "1")
                return DbHelper.Query("SELECT CHIT_CODE AS NODE_ID, CHIT_NAME AS NODE_TEXT, 2 AS NODE_TYPE, AREA_CODE, CHIT_TYPE FROM CHARGE_ITEM WHERE AREA_CODE=@p0 ORDER BY CHIT_CODE", nodeId);
            return DbHelper.Query("SELECT AREA_CODE AS NODE_ID, AREA_NAME AS NODE_TEXT, 1 AS NODE_TYPE, AREA_CODE FROM ROOM_AREAS"
                + " WHERE AREA_CODE IN " + Rooms.OperatorAreas + " ORDER BY AREA_CODE", operId);
        }

        public DataTable SeltChargeItemInfoByType<T>(T item)
        {
            return DbHelper.Select(item);
        }

        public Result AddChargeItemInfoByType<T>(T item)
        {
            DbHelper.Insert(item);
            return new Result { Flag = true, ErrorMsg = "收费项目信息保存成功！" };
        }

        public Result EditChargeItemInfoByType<T>(T item)
        {
            DbHelper.Update(item);
            return new Result { Flag = true, ErrorMsg = "收费项目信息修改成功！" };
        }

        public Result ChargeItemInfoDelByType(string tableName, string primaryName, string ids)
        {
            DbHelper.Delete(tableName, primaryName, ids);
            return new Result { Flag = true, ErrorMsg = "收费项目删除成功！" };
        }

        public DataTable SeltChargePrice(string chitCode)
        {
            return DbHelper.Query("SELECT * FROM CHARGE_PRICE WHERE CHIT_CODE=@p0 ORDER BY CHPR_CODE", chitCode);
        }

        public Result DelChargePrice(string chprCode)
        {
            // The details go first, in the same command text, so none remain for a removed price.
            DbHelper.Execute("DELETE FROM CHARGE_PRICE_DETAIL WHERE CHPR_CODE=@p0; DELETE FROM CHARGE_PRICE WHERE CHPR_CODE=@p0", chprCode);
            return new Result { Flag = true, ErrorMsg = "价格删除成功！" };
        }

        /// <summary>
        /// 按某租户属性定的价格
        /// </summary>
        public DataTable GetItemPricesByPropertyID(string propertyId)
        {
            return DbHelper.Query("SELECT P.CHPR_CODE, P.CHPR_NAME, P.CHIT_CODE, I.CHIT_NAME, P.CHPR_DEFAULT_PRICE FROM CHARGE_PRICE P"
                + " INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=P.CHIT_CODE WHERE P.CHPR_TYPE=1 AND P.PRPT_CODE=@p0 ORDER BY P.CHPR_CODE", propertyId);
        }

        /// <summary>
        /// 写公式时可引用的条目：type 0 为价格所属小区的收费项目，1 为这些项目的价格
        /// </summary>
        public DataTable GetAreaItemsInfoByChpr_Code(string chprCode, string type)
        {
            // The area of the given price, reused by both queries with chprCode as @p0. An unknown
            // code yields NULL, so both queries return no rows.
            const string area = "(SELECT I.AREA_CODE FROM CHARGE_ITEM I INNER JOIN CHARGE_PRICE P ON P.CHIT_CODE=I.CHIT_CODE WHERE P.CHPR_CODE=@p0)";
            if (type == "1")
                return DbHelper.Query("SELECT P.CHPR_CODE, P.CHPR_NAME, I.CHIT_NAME FROM CHARGE_PRICE P INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=P.CHIT_CODE WHERE I.AREA_CODE=" + area + " ORDER BY P.CHPR_CODE", chprCode);
            return DbHelper.Query("SELECT CHIT_CODE, CHIT_NAME, CHIT_TYPE FROM CHARGE_ITEM WHERE AREA_CODE=" + area + " ORDER BY CHIT_CODE", chprCode);
        }

        /// <summary>
        /// 下一个可用编号：列的最大值加一
        /// </summary>
        public int GetMaxID(string column, string tableName)
        {
            // COALESCE makes an empty table give 1; otherwise a maximum of 17 gives 18.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COALESCE(MAX(" + column + "),0)+1 FROM " + tableName));
        }

        public Result AddChargeItemPrice(BDU_CHARGE_PRICE price)
        {
            // Insert's return value is not read; the details get price.CHPR_CODE as it stands
            // after the insert.
            DbHelper.Insert(price);
            SaveDetails(price);
            return new Result { Flag = true, ErrorMsg = "价格保存成功！" };
        }

        /// <summary>
        /// 改价格：明细换成新的
        /// </summary>
        public Result UpdateChargeItemPrice(BDU_CHARGE_PRICE price)
        {
            DbHelper.Update(price);
            // Deletes and then reinserts the details, so an empty List_PriceDetails leaves the
            // price with no details.
            DbHelper.Execute("DELETE FROM CHARGE_PRICE_DETAIL WHERE CHPR_CODE=@p0", price.CHPR_CODE);
            SaveDetails(price);
            return new Result { Flag = true, ErrorMsg = "价格修改成功！" };
        }

        private static void SaveDetails(BDU_CHARGE_PRICE price)
        {
            foreach (BDU_CHARGE_PRICE_DETAIL detail in price.List_PriceDetails)
            {
                // Stamps the parent code onto each caller-supplied detail before inserting it,
                // which changes those objects.
                detail.CHPR_CODE = price.CHPR_CODE;
                DbHelper.Insert(detail);
            }
        }

        public BDU_CHARGE_PRICE GetBDU_CHARGE_PRICEByID(string chprCode)
        {
            // [0] assumes the code exists; if no row matches, the index throws.
            BDU_CHARGE_PRICE price = DbHelper.ToList<BDU_CHARGE_PRICE>(DbHelper.Query("SELECT * FROM CHARGE_PRICE WHERE CHPR_CODE=@p0", chprCode))[0];
            // The details replace the constructor's empty list and are ordered by OPPR_ID.
            price.List_PriceDetails = DbHelper.ToList<BDU_CHARGE_PRICE_DETAIL>(DbHelper.Query("SELECT * FROM CHARGE_PRICE_DETAIL WHERE CHPR_CODE=@p0 ORDER BY OPPR_ID", chprCode));
            return price;
        }
    }
}
