namespace Notifications
{
    /// <summary>
    /// 鼠标按键动作，由 MouseHooking.MouseHook 报告。
    /// </summary>
    /// <remarks>
    /// One press and release of a button is reported as three inputs in this order: Down on the
    /// press, Up on the release, and then DownUp on the same release if the hook also saw that
    /// button's press. Each caller therefore picks the moment it needs: closing on any press
    /// (Down), ending a drag whose press came before the hook was installed (Up), or closing a
    /// drop-down on a click that started and ended while it was open (DownUp).
    /// </remarks>
    internal enum ButtonAction
    {
        /// <summary>
        /// 按键按下。
        /// </summary>
        Down,

        /// <summary>
        /// 按键抬起，无论按下是否被看到。
        /// </summary>
        Up,

        /// <summary>
        /// 一次完整的单击：按下与抬起都被看到；在同一抬起的 Up 之后报告。
        /// </summary>
        DownUp
    }
}
