namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 多列筛选条件的组合方式
    /// </summary>
    public enum ColumnFilterModel
    {
        And
    }
}
