/*
 * Room template repeated on every floor in speed-build; RoomSpeedBuildMake names it floor*100 +
 * ROOM_NO, so floor 3 with ROOM_NO 2 gives "302".
 */
namespace BDU.BuildingManage
{
    /// <summary>
    /// 快速构建：每层的一户，房号为 层号 + 两位 ROOM_NO
    /// </summary>
    public class BDU_ROOMCONTENT
    {
        public int ROOM_NO { get; set; }
        public int ROTY_CODE { get; set; }
        public int ORTY_CODE { get; set; }
        public decimal ROOM_BUILD_ACREAGE { get; set; }
        public decimal ROOM_USE_ACREAGE { get; set; }
    }
}
