namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 按钮的对齐方式
    /// </summary>
    public enum ButtonsAlignment
    {
        Left,
        Right
    }
}
