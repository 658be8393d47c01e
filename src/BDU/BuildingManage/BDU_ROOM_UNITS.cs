/*
 * Unit row linking rooms to a building; speed-build names units "1单元", "2单元" and so on.
 */
using Common;

namespace BDU.BuildingManage
{
    /// <summary>
    /// 单元（ROOM_UNITS）
    /// </summary>
    public class BDU_ROOM_UNITS
    {
        [Primary]
        public int UNIT_CODE { get; set; }
        public int BUIL_CODE { get; set; }
        public string UNIT_NAME { get; set; }
    }
}
