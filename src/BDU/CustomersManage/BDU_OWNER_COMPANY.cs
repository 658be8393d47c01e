/*
 * Company owner's details, one row per owner, sharing OWNE_CODE as key with the owner row.
 */
using Common;

namespace BDU.CustomersManage
{
    /// <summary>
    /// 单位业主的资料（OWNER_COMPANY），一个业主一行
    /// </summary>
    public class BDU_OWNER_COMPANY
    {
        [Primary]
        public int OWNE_CODE { get; set; }
        public int COTY_CODE { get; set; }
        public string OWCO_LEGAL_PERSON { get; set; }
        public string OWCO_LINKMAN { get; set; }
    }
}
