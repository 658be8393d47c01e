/*
 * Building row in an area. Speed-build sets BUIL_FLOORS from the floor count, and adding or
 * editing a building also saves photos under BUIL_CODE.
 */
using Common;

namespace BDU.BuildingManage
{
    /// <summary>
    /// 楼栋（ROOM_BUILDINGS）
    /// </summary>
    public class BDU_ROOM_BUILDINGS
    {
        [Primary]
        public int BUIL_CODE { get; set; }
        public int AREA_CODE { get; set; }
        public string BUIL_NAME { get; set; }
        public int BUTY_CODE { get; set; }
        public int STTY_CODE { get; set; }
        public int BUIL_FLOORS { get; set; }
        public string BUIL_MARKET { get; set; }
    }
}
