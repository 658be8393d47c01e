/*
 * Charge type of an area; rooms point to it through CHTY_CODE to get their items and prices.
 */
using Common;

namespace BDU.ChargeForManage
{
    /// <summary>
    /// 收费类别（CHARGE_TYPE）：小区中一组收费项目及其价格，分配给房屋
    /// </summary>
    public class BDU_CHARGE_TYPE
    {
        [Primary]
        public int CHTY_CODE { get; set; }
        public string CHTY_NAME { get; set; }
        public int AREA_CODE { get; set; }
    }
}
