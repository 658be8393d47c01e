/*
 * One reading period of a meter, with every value held as a string. For rows whose MEOD_TIME
 * equals the month and whose MEOD_STATUS is 2, carry-over charges (MEOD_END_NUM - MEDO_START_NUM)
 * times the type's multiplier, writing one fee per MEDO_ID.
 */
namespace BDU.Meter
{
    /// <summary>
    /// 表用量（METER_DOSAGE），每表每月一条：MEOD_STATUS 0 无效，1 未审核，2 已审核，3 已收费
    /// </summary>
    public class Meter_Dosage
    {
        public string MEDO_ID { get; set; }
        public string MEAS_ID { get; set; }
        public string MEDO_START_NUM { get; set; }
        public string MEOD_END_NUM { get; set; }
        public string MEOD_TIME { get; set; }
        public string MEOD_TOP_DOSAGE { get; set; }
        public string MEOD_PEAK_DOSAGE { get; set; }
        public string MEOD_FLAT_DOSAGE { get; set; }
        public string MEOD_VALLEY_DOSAGE { get; set; }
        public string MEOD_INPUT_OPER_ID { get; set; }
        public string MEOD_INPUT_TIME { get; set; }
        public string MEOD_STATUS { get; set; }
        public string MEOD_SOURCE_TYPE { get; set; }
        public string MEOD_MARKET { get; set; }
    }
}
