/*
 * Property-company row, keyed by the COMP_CODE that area rows store to name their company.
 */
using Common;

namespace BDU.CommunityInfo
{
    /// <summary>
    /// 物业公司（ROOM_COMPANYS），代表物业公司编号为 1
    /// </summary>
    public class BDU_ROOM_COMPANYS
    {
        [Primary]
        public int COMP_CODE { get; set; }
        public string COMP_NAME { get; set; }
        public string COMP_LEGAL_PERSON { get; set; }
        public string COMP_ADDRESS { get; set; }
        public string COMP_PHONE { get; set; }
        public string COMP_MARKET { get; set; }
    }
}
