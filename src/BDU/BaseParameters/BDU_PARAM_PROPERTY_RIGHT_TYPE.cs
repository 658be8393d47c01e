/*
 * Property-right type lookup row; room rows store its [Primary] code in PRRY_CODE.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 产权类型（PARAM_PROPERTY_RIGHT_TYPE）
    /// </summary>
    public class BDU_PARAM_PROPERTY_RIGHT_TYPE
    {
        [Primary]
        public int PRRY_CODE { get; set; }
        public string PRRY_NAME { get; set; }
    }
}
