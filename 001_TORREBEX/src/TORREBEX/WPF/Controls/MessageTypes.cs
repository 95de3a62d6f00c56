namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Info is 0 here but 1 in NotificationTypes, so the two do not convert by number.
        /// </summary>
        Info,
        Success,
        Warning,
        Error
    }
}
