namespace BDU.Meter
{
    /// <summary>
    /// 表计对象（METER_OBJECTS）：0 水，1 电，2 气，3 热
    /// </summary>
    public class Meter_Objects
    {
        public string MEOB_CODE { get; set; }
        public string MEOB_NAME { get; set; }
    }
}
