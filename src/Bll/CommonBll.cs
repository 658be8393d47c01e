using Bll.LittleQuarterInfo;

namespace Bll
{
    /// <summary>
    /// 业务逻辑入口：每个成员是做那部分工作的对象
    /// </summary>
    public static class CommonBll
    {
        public static readonly BLL_LittleQuarterInfo ILittleQuarterInfo = new BLL_LittleQuarterInfo();
    }
}
