namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 带标签的控件
    /// </summary>
    public interface ILabelControl
    {
    }
}
