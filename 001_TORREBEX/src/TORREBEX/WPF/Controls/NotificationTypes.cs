namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 通知类型
    /// </summary>
    public enum NotificationTypes
    {
        /// <summary>
        /// Basic comes first, which shifts the other values by one against MessageTypes.
        /// </summary>
        Basic,
        Info,
        Success,
        Warning,
        Error
    }
}
