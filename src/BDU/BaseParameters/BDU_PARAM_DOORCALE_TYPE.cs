/*
 * Door-plate type lookup row, keyed by the [Primary] DOTY_CODE that room rows store.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 门牌类型（PARAM_DOORCALE_TYPE）
    /// </summary>
    public class BDU_PARAM_DOORCALE_TYPE
    {
        [Primary]
        public int DOTY_CODE { get; set; }
        public string DOTY_NAME { get; set; }
    }
}
