using System;

namespace Common
{
    /// <summary>
    /// 标记实体类的主键属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryAttribute : Attribute
    {
    }
}
