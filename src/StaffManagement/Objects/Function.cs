/*
 * Maps one POWER_FUNCTIONS row; every property is a string named like its column, which is how
 * DbHelper.ToList fills it.
 */
namespace StaffManagement.Objects
{
    /// <summary>
    /// 功能：菜单（href=地址）与按钮（id=元素）（POWER_FUNCTIONS）
    /// </summary>
    public class Function
    {
        public string FUNC_ID { get; set; }
        public string NODE_ID { get; set; }
        public string PARENT_ID { get; set; }
        public string MENU_TEXT { get; set; }
        public string MENU_VALUE { get; set; }
        public string MENU_IS_USE { get; set; }
        public string MENU_SORT { get; set; }
    }
}
