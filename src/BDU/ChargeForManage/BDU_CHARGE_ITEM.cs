/*
 * Charge item of an area. Carry-over skips items with CHIT_IS_USE 0 and reads MEOB_CODE meters
 * only for CHIT_TYPE 1. It rounds each fee to CHIT_PRECISION places using the CHIT_ROUND mode.
 */
using Common;

namespace BDU.ChargeForManage
{
    /// <summary>
    /// 收费项目（CHARGE_ITEM）：CHIT_TYPE 0 物业，1 表计，2 公摊，3 临时，4 基本
    /// </summary>
    public class BDU_CHARGE_ITEM
    {
        [Primary]
        public int CHIT_CODE { get; set; }
        public int AREA_CODE { get; set; }
        public string CHIT_NAME { get; set; }
        public int CHIT_TYPE { get; set; }
        public int CHIT_PRECISION { get; set; }
        public int CHIT_ROUND { get; set; }
        public int CHIT_ACCOUNT_USE_TYPE { get; set; }
        public int CHIT_DUE_TIME { get; set; }
        public int CHIT_IS_USE { get; set; }
        public int MEOB_CODE { get; set; }
    }
}
