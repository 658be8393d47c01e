/*
 * Health-status lookup row; individual owner records store its [Primary] HEST_CODE.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 健康状况（PARAM_HEALTH_STATUS_TYPE）
    /// </summary>
    public class BDU_PARAM_HEALTH_STATUS_TYPE
    {
        [Primary]
        public int HEST_CODE { get; set; }
        public string HEST_NAME { get; set; }
    }
}
