/*
 * Person owner's details, one row per owner sharing OWNE_CODE. Health, title and occupation are
 * lookup codes (HEST_CODE, TITY_CODE, EMTY_CODE).
 */
using Common;

namespace BDU.CustomersManage
{
    /// <summary>
    /// 个人业主的资料（OWNER_PEOPLE），一个业主一行
    /// </summary>
    public class BDU_OWNER_PEOPLE
    {
        [Primary]
        public int OWNE_CODE { get; set; }
        public int OWPE_SEX { get; set; }
        public string OWPE_IDCARD { get; set; }
        public string OWPE_BIRTHDAY { get; set; }
        public int OWPE_MARRIAGE { get; set; }
        public int OWPE_DEGREE { get; set; }
        public int HEST_CODE { get; set; }
        public int TITY_CODE { get; set; }
        public int EMTY_CODE { get; set; }
        public string OWPE_WORKPLACE { get; set; }
    }
}
