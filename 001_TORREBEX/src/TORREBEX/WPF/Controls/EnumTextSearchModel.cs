namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 文本搜索模式
    /// </summary>
    public enum EnumTextSearchModel
    {
        /// <summary>
        /// As the first member, None is the enum's default value.
        /// </summary>
        None,
        Strict,
        Mix
    }
}
