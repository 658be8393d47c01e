namespace StaffManagement
{
    /// <summary>
    /// 角色
    /// </summary>
    public class RoleMethod
    {
    }
}
