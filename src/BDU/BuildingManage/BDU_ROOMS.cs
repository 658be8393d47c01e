/*
 * Room row under a unit. RoomSpeedBuildMake fills only unit, name, floor, type, orientation and
 * both areas, so its other ints stay 0. Monthly carry-over uses CHTY_CODE to pick charge items and
 * ROOM_BUILD_ACREAGE as the quantity for non-meter items.
 */
using Common;

namespace BDU.BuildingManage
{
    /// <summary>
    /// 房屋（ROOMS）
    /// </summary>
    public class BDU_ROOMS
    {
        [Primary]
        public int ROOM_CODE { get; set; }
        public int UNIT_CODE { get; set; }
        public string ROOM_NAME { get; set; }
        public int ROOM_FLOOR { get; set; }
        public decimal ROOM_BUILD_ACREAGE { get; set; }
        public decimal ROOM_USE_ACREAGE { get; set; }
        public int USTY_CODE { get; set; }
        public int PRRY_CODE { get; set; }
        public int DOTY_CODE { get; set; }
        public int ROTY_CODE { get; set; }
        public int ORTY_CODE { get; set; }
        public int CHTY_CODE { get; set; }
        public int ROOM_IS_HIRE { get; set; }
        public int ROOM_STATUS { get; set; }
        public string ROOM_MARKET { get; set; }
    }
}
