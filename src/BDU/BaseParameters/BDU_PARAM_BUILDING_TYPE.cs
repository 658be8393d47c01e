/*
 * Building-type lookup row; building lists join PARAM_BUILDING_TYPE on BUTY_CODE to show
 * BUTY_NAME.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 楼栋类型（PARAM_BUILDING_TYPE）
    /// </summary>
    public class BDU_PARAM_BUILDING_TYPE
    {
        [Primary]
        public int BUTY_CODE { get; set; }
        public string BUTY_NAME { get; set; }
    }
}
