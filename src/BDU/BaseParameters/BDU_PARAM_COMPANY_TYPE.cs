/*
 * Company-type lookup row, keyed by the [Primary] COTY_CODE that owner-company and related-company
 * rows store.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 单位类型（PARAM_COMPANY_TYPE）
    /// </summary>
    public class BDU_PARAM_COMPANY_TYPE
    {
        [Primary]
        public int COTY_CODE { get; set; }
        public string COTY_NAME { get; set; }
    }
}
