/*
 * Orientation lookup row; rooms and speed-build room templates carry its [Primary] ORTY_CODE.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 朝向（PARAM_ORIENTATIONS_TYPE）
    /// </summary>
    public class BDU_PARAM_ORIENTATIONS_TYPE
    {
        [Primary]
        public int ORTY_CODE { get; set; }
        public string ORTY_NAME { get; set; }
    }
}
