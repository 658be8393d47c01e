namespace Common
{
    /// <summary>
    /// 操作结果：Flag 成功与否，ErrorMsg 提示信息
    /// </summary>
    public class Result
    {
        public bool Flag { get; set; }
        public string ErrorMsg { get; set; }
    }
}
