/*
 * Links an owner to a room through OWNE_CODE and ROOM_CODE, with a time. OWJO_IFNOT tells current
 * links from moved-out ones.
 */
using Common;

namespace BDU.CustomersManage
{
    /// <summary>
    /// 业主入伙（ROOM_OWNER_JOIN）：OWJO_IFNOT 1 入伙中，0 已迁出
    /// </summary>
    public class BDU_ROOM_OWNER_JOIN
    {
        [Primary]
        public int OWJO_CODE { get; set; }
        public int OWNE_CODE { get; set; }
        public int ROOM_CODE { get; set; }
        public int OWJO_IFNOT { get; set; }
        public int OWJO_ROOM_IFNOT { get; set; }
        public string OWJO_TIME { get; set; }
        public string OWJO_MARKET { get; set; }
    }
}
