namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 增减按钮的排列方式
    /// </summary>
    public enum IncreaseDecreaseType
    {
        /// <summary>
        /// UpDown is 0, so it is the value of any unset field of this type.
        /// </summary>
        UpDown,
        LeftRight
    }
}
