/*
 * Related company (developer, supervisor, builder and so on) with its company type, contact
 * person, phone and address.
 */
using Common;

namespace BDU.LittleQuarterInfo
{
    /// <summary>
    /// 相关单位（PARAM_RELEVANCE_COMPANYS）：开发商、监理、施工等
    /// </summary>
    public class BDU_PARAM_RELEVANCE_COMPANYS
    {
        [Primary]
        public int RECO_CODE { get; set; }
        public string RECO_NAME { get; set; }
        public int COTY_CODE { get; set; }
        public string RECO_LINKMAN { get; set; }
        public string RECO_PHONE { get; set; }
        public string RECO_ADDRESS { get; set; }
    }
}
