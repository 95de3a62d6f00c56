namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 隐藏增减按钮
    /// </summary>
    public enum HideUpDownButtons
    {
        /// <summary>
        /// As the first member, None is the enum's default value.
        /// </summary>
        None,
        HideUpButton,
        HideDownButton
    }
}
