/*
 * Usage lookup row; room rows keep its [Primary] code in USTY_CODE.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 用途（PARAM_USAGE_TYPE）
    /// </summary>
    public class BDU_PARAM_USAGE_TYPE
    {
        [Primary]
        public int USTY_CODE { get; set; }
        public string USTY_NAME { get; set; }
    }
}
