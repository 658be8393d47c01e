/*
 * Building header for speed-build; RoomSpeedBuildMake copies these four values into the new
 * ROOM_BUILDINGS row.
 */
namespace BDU.BuildingManage
{
    /// <summary>
    /// 快速构建：要建的楼栋
    /// </summary>
    public class BDU_ROOMAREA
    {
        public int AREA_CODE { get; set; }
        public string BUIL_NAME { get; set; }
        public int BUTY_CODE { get; set; }
        public int STTY_CODE { get; set; }
    }
}
