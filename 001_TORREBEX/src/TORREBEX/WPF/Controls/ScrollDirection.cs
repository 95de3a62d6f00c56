namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 滚动方向
    /// </summary>
    public enum ScrollDirection
    {
        /// <summary>
        /// The values run from 0 in listed order, so Up is 2 and Down is 3.
        /// </summary>
        Left,
        Right,
        Up,
        Down
    }
}
