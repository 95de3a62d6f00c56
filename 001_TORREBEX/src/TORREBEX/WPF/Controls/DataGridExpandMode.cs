namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 行详情的展开方式
    /// </summary>
    public enum DataGridExpandMode
    {
        /// <summary>
        /// Any number of rows can have their details expanded at once.
        /// </summary>
        ZeroOrMore,
        /// <summary>
        /// Expanding one row collapses the row that was expanded before.
        /// </summary>
        ZeroOrOne
    }
}
