/*
 * Maps one POWER_ROLES row; OPER_ID holds the operator that RoleAllList filters roles by.
 */
namespace StaffManagement.Objects
{
    /// <summary>
    /// 角色（POWER_ROLES）
    /// </summary>
    public class Role
    {
        public string ROLE_ID { get; set; }
        public string ROLE_NAME { get; set; }
        public string ROLE_IS_USE { get; set; }
        public string OPER_ID { get; set; }
    }
}
