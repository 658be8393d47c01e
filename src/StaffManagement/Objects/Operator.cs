/*
 * Maps one POWER_OPERATORS row with properties named like columns; since all are strings,
 * DbHelper.Update writes each non-null one, so a field left null is not changed.
 */
namespace StaffManagement.Objects
{
    /// <summary>
    /// 操作员（POWER_OPERATORS）
    /// </summary>
    public class Operator
    {
        public string OPER_ID { get; set; }
        public string OPER_CODE { get; set; }
        public string OPER_NAME { get; set; }
        public string OPER_PW { get; set; }
        public string OPER_TYPE { get; set; }
        public string OPER_IS_USE { get; set; }
        public string OPER_LAST_TIME { get; set; }
        public string OPER_LOGIN_ONCE { get; set; }
        public string OPER_PRAENT_ID { get; set; }
        public string OPER_MARKET { get; set; }
    }
}
