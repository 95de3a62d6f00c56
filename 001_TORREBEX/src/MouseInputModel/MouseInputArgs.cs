using System.Windows;
using Notifications;

namespace MouseInputModel
{
    /// <summary>
    /// 全局鼠标钩子报告的一次按键动作。
    /// </summary>
    internal class MouseInputArgs
    {
        internal MouseInputArgs(ButtonAction state, Point position)
        {
            State = state;
            Position = position;
        }

        /// <summary>
        /// 按键动作。
        /// </summary>
        public ButtonAction State { get; }

        /// <summary>
        /// Pointer position in screen pixels, as Visual.PointFromScreen takes it.
        /// </summary>
        public Point Position { get; }
    }
}
