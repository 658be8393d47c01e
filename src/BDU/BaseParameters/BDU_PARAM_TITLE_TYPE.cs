/*
 * Professional-title lookup row; individual owner records store its [Primary] TITY_CODE.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 职称（PARAM_TITLE_TYPE）
    /// </summary>
    public class BDU_PARAM_TITLE_TYPE
    {
        [Primary]
        public int TITY_CODE { get; set; }
        public string TITY_NAME { get; set; }
    }
}
