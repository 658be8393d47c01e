/*
 * A meter installed in a room, with every value held as a string. Carry-over reads it through
 * ROOM_CODE and MEOB_CODE, joins METER_TYPE on METY_CODE for the multiplier, and follows MEAS_ID
 * to the monthly readings.
 */
namespace BDU.Meter
{
    /// <summary>
    /// 表具（METER_ASSIGN）：MEAS_METER_STATUS 0 无效，1 未试抄，2 未设置，3 正常，4 旧表
    /// </summary>
    public class Meter_Assign
    {
        public string MEAS_ID { get; set; }
        public string ROOM_CODE { get; set; }
        public string DETAIL_CODE { get; set; }
        public string METY_CODE { get; set; }
        public string MEOB_CODE { get; set; }
        public string SITY_CODE { get; set; }
        public string MEAS_INIT_READ_NUM { get; set; }
        public string MEAS_METER_STATUS { get; set; }
        public string MEAS_TIME { get; set; }
        public string MEAS_IS_REMOTE { get; set; }
        public string MEAS_REMOTE_TYPE { get; set; }
        public string MEAS_COLLECTOR_CODE { get; set; }
        public string MEAS_CHANNEL_NO { get; set; }
        public string MEAS_CODE { get; set; }
        public string MEAS_PASSWORD { get; set; }
        public string MEAS_MARKET { get; set; }
    }
}
