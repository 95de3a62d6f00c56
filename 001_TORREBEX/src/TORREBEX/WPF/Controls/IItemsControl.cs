namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 列表类控件
    /// </summary>
    public interface IItemsControl
    {
    }
}
