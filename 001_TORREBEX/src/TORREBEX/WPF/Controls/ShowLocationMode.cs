namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 窗口的显示位置
    /// </summary>
    public enum ShowLocationMode
    {
        Center,
        Left,
        LeftTop,
        Top,
        RightTop,
        Right,
        RightBottom,
        Bottom,
        LeftBottom,
        /// <summary>
        /// Deserialize restores a glue from SorptionID only for this mode. Layout files store
        /// members by name.
        /// </summary>
        RelativeWicket
    }
}
