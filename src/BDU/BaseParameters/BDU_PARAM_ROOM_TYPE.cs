/*
 * Room-type lookup row; room lists join PARAM_ROOM_TYPE on ROTY_CODE to show ROTY_NAME.
 */
using Common;

namespace BDU.BaseParameters
{
    /// <summary>
    /// 房屋类型（PARAM_ROOM_TYPE）
    /// </summary>
    public class BDU_PARAM_ROOM_TYPE
    {
        [Primary]
        public int ROTY_CODE { get; set; }
        public string ROTY_NAME { get; set; }
    }
}
