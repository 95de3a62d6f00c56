namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 通知窗口的位置
    /// </summary>
    public enum RectType
    {
        TopRight
    }
}
