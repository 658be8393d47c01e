/*
 * Tenant-attribute lookup; prices of CHPR_TYPE 1 point to it via PRPT_CODE.
 */
using Common;

namespace BDU.ChargeForManage
{
    /// <summary>
    /// 租户属性（PARAM_PROPERTY_PRICE_TYPE），按属性定价时用
    /// </summary>
    public class BDU_PARAM_PROPERTY_PRICE_TYPE
    {
        [Primary]
        public int PRPT_CODE { get; set; }
        public string PRPT_NAME { get; set; }
    }
}
