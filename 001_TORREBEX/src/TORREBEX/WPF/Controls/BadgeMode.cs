namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 徽章显示模式
    /// </summary>
    public enum BadgeMode
    {
        Normal
    }
}
