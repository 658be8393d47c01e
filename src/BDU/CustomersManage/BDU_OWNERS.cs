/*
 * Owner row. OWNE_TYPE matches the person or company detail table, each keyed by the same
 * OWNE_CODE.
 */
using Common;

namespace BDU.CustomersManage
{
    /// <summary>
    /// 业主（OWNERS）：OWNE_TYPE 1 个人，2 单位
    /// </summary>
    public class BDU_OWNERS
    {
        [Primary]
        public int OWNE_CODE { get; set; }
        public string OWNE_NAME { get; set; }
        public int OWNE_TYPE { get; set; }
        public int OWNE_STATUS { get; set; }
        public string OWNE_PHONE { get; set; }
        public string OWNE_ADDRESS { get; set; }
        public int OPER_ID { get; set; }
        public string OWNE_MARKET { get; set; }
    }
}
