namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 表格工具图标的功能
    /// </summary>
    public enum DataGridToolManagerMode
    {
        ColumnManager
    }
}
