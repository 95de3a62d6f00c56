namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 分页的显示模式
    /// </summary>
    public enum PaginationDiaplayMode
    {
        Full
    }
}
