/*
 * Meter model; carry-over multiplies reading differences by METY_MULTIPLYING_FACTOR, so a factor
 * of 10 turns 150 units into 1500.
 */
namespace BDU.Meter
{
    /// <summary>
    /// 表计类型（METER_TYPE），METY_TYPE 为表计对象编号
    /// </summary>
    public class Meter_Type
    {
        public string METY_CODE { get; set; }
        public string METY_NAME { get; set; }
        public string METY_TYPE { get; set; }
        public string METY_MODEL { get; set; }
        public string METY_SPECS { get; set; }
        public string METY_MULTIPLYING_FACTOR { get; set; }
        public string METY_INT_RANGE { get; set; }
        public string METY_DEC_RANGE { get; set; }
    }
}
