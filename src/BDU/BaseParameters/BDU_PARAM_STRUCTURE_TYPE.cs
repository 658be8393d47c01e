/*
 * Structure-type lookup row; building lists join it on STTY_CODE to show STTY_NAME.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 结构类型（PARAM_STRUCTURE_TYPE）
    /// </summary>
    public class BDU_PARAM_STRUCTURE_TYPE
    {
        [Primary]
        public int STTY_CODE { get; set; }
        public string STTY_NAME { get; set; }
    }
}
