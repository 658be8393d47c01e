/*
 * Occupation lookup row; individual owner records hold its [Primary] EMTY_CODE as their
 * occupation.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 职业（PARAM_EMPLOYMENT_TYPE）
    /// </summary>
    public class BDU_PARAM_EMPLOYMENT_TYPE
    {
        [Primary]
        public int EMTY_CODE { get; set; }
        public string EMTY_NAME { get; set; }
    }
}
