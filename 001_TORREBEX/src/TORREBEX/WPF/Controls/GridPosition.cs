namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 页码项的位置
    /// </summary>
    public enum GridPosition
    {
        /// <summary>
        /// As the first member, Left is the enum's default value.
        /// </summary>
        Left,
        Middle,
        Right
    }
}
