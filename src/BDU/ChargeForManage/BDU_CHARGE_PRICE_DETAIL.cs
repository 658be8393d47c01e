using Common;

namespace BDU.ChargeForManage
{
    /// <summary>
    /// 价格明细（CHARGE_PRICE_DETAIL）：OPPR_PRICE_TYPE 0 尖，1 峰，2 平，3 谷，10 阶梯（用量 OPPR_START_NUM 到 OPPR_END_NUM），15 属性默认价
    /// </summary>
    public class BDU_CHARGE_PRICE_DETAIL
    {
        [Primary]
        public int OPPR_ID { get; set; }
        public int CHPR_CODE { get; set; }
        public int OPPR_PRICE_TYPE { get; set; }
        public decimal OPPR_PRICE { get; set; }
        public decimal OPPR_START_NUM { get; set; }
        public decimal OPPR_END_NUM { get; set; }
        public int OPPR_IS_USE { get; set; }
    }
}
