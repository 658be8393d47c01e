/*
 * Speed-build sizes: units created per building and floors per unit.
 */
namespace BDU.BuildingManage
{
    /// <summary>
    /// 快速构建：单元数与层数
    /// </summary>
    public class BDU_ROOMCOUNT
    {
        public int UNIT_COUNT { get; set; }
        public int FLOOR_COUNT { get; set; }
    }
}
