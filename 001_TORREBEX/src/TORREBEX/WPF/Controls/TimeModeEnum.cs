namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 时间格式
    /// </summary>
    public enum TimeModeEnum
    {
        Long,
        Short
    }
}
