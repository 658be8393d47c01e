/*
 * Residential area row belonging to company COMP_CODE. Its AREA_CODE scopes buildings, charge
 * items and charge types, and tree and list queries limit areas to those of the operator.
 */
using Common;

namespace BDU.LittleQuarterInfo
{
    /// <summary>
    /// 小区（ROOM_AREAS）
    /// </summary>
    public class BDU_ROOM_AREAS
    {
        [Primary]
        public int AREA_CODE { get; set; }
        public string AREA_NAME { get; set; }
        public int COMP_CODE { get; set; }
        public int AREA_DEVELOPER { get; set; }
        public int AREA_SUPERVISOR { get; set; }
        public int AREA_BUILD { get; set; }
        public string AREA_ADDRESS { get; set; }
        public decimal AREA_ACREAGE { get; set; }
        public string AREA_MARKET { get; set; }
    }
}
