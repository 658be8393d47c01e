/*
 * Price of a charge item, carried with its detail rows. Carry-over uses CHPR_DEFAULT_PRICE as the
 * unit price, except for CHPR_TYPE 3, which sums the OPPR_PRICE_TYPE 10 steps. Add and update
 * write List_PriceDetails after the price row.
 */
using System.Collections.Generic;
using Common;

namespace BDU.ChargeForManage
{
    /// <summary>
    /// 收费项目的价格（CHARGE_PRICE）：CHPR_TYPE 0 直接定额，1 属性，2 录入，3 复费率阶梯；明细为各价格
    /// </summary>
    public class BDU_CHARGE_PRICE
    {
        public BDU_CHARGE_PRICE()
        {
            // Starts empty, so saving a price that has no details writes none.
            List_PriceDetails = new List<BDU_CHARGE_PRICE_DETAIL>();
        }

        [Primary]
        public int CHPR_CODE { get; set; }
        public int CHIT_CODE { get; set; }
        public string CHPR_NAME { get; set; }
        public string CHPR_CREATE_TIME { get; set; }
        public string CHPR_START_TIME { get; set; }
        public string CHPR_END_TIME { get; set; }
        public string CHPR_NUM_FORMULA { get; set; }
        public string CHPR_PRICE_FORMULA { get; set; }
        public int CHPR_TYPE { get; set; }
        public int CHPR_IS_USE { get; set; }
        public int PRPT_CODE { get; set; }
        public decimal CHPR_DEFAULT_PRICE { get; set; }
        public List<BDU_CHARGE_PRICE_DETAIL> List_PriceDetails { get; set; }
    }
}
