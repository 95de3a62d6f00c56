namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 窗口的吸附方向
    /// </summary>
    public enum SorptionDirection
    {
        /// <summary>
        /// Layout files store these members by name, so renaming one breaks saved layouts.
        /// </summary>
        Left,
        Top,
        Right,
        Bottom
    }
}
