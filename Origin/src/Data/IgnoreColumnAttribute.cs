using System;

namespace Origin.Data
{
    /// <summary>
    /// 忽略列标记，被标记的属性不映射为数据列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class IgnoreColumnAttribute : Attribute
    {
    }
}
