/*
 * Install-location lookup row, keyed by the SITY_CODE that meter assignments store.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 安装位置（PARAM_SITE_TYPE）
    /// </summary>
    public class BDU_PARAM_SITE_TYPE
    {
        [Primary]
        public int SITY_CODE { get; set; }
        public string SITY_NAME { get; set; }
    }
}
