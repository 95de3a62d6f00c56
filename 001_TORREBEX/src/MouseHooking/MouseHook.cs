using System;
using System.Runtime.InteropServices;
using System.Windows;
using CursorInterop;
using MouseInputModel;
using NativeInterop;
using Notifications;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace MouseHooking
{
    /// <summary>
    /// 全局低级鼠标钩子（WH_MOUSE_LL）：报告桌面上任何位置的鼠标按键动作及其屏幕坐标。
    /// </summary>
    /// <remarks>
    /// Install must be called on a thread that pumps messages, such as the WPF UI thread;
    /// MouseInput is raised on that thread. Only button presses and releases are reported, not
    /// moves or the wheel, and the input always goes on to the next hook and the window under the
    /// pointer.
    /// </remarks>
    internal class MouseHook
    {
        /// <summary>
        /// 钩子句柄；未安装时为 IntPtr.Zero。
        /// </summary>
        private IntPtr hookHandle = IntPtr.Zero;

        /// <summary>
        /// The native hook calls through this delegate, so it lives as long as this object and the
        /// GC cannot collect it while the hook is installed.
        /// </summary>
        private readonly HookProcedure hookProcedure;

        /// <summary>
        /// Buttons whose press this hook has seen and whose release it has not, so that a release
        /// can tell whether it completes a click.
        /// </summary>
        private MouseButtons pressedButtons = MouseButtons.None;

        public MouseHook()
        {
            hookProcedure = HookCallback;
        }

        /// <summary>
        /// 鼠标按键按下或抬起时发生。
        /// </summary>
        public event Action<MouseInputArgs> MouseInput;

        /// <summary>
        /// 安装钩子；已安装时不做任何事。
        /// </summary>
        public void Install()
        {
            if (hookHandle != IntPtr.Zero) return;
            hookHandle = NativeMethods.SetWindowsHookEx(NativeMethods.WH_MOUSE_LL, hookProcedure,
                NativeMethods.GetModuleHandle(null), 0);
        }

        /// <summary>
        /// 卸载钩子；未安装时不做任何事。
        /// </summary>
        public void Uninstall()
        {
            if (hookHandle == IntPtr.Zero) return;
            NativeMethods.UnhookWindowsHookEx(hookHandle);
            hookHandle = IntPtr.Zero;
            pressedButtons = MouseButtons.None;
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative code must go straight on to the next hook.
            if (nCode >= 0)
            {
                switch ((WindowMessage)wParam.ToInt32())
                {
                    case WindowMessage.LBUTTONDOWN: OnButtonDown(MouseButtons.Left, lParam); break;
                    case WindowMessage.LBUTTONUP: OnButtonUp(MouseButtons.Left, lParam); break;
                    case WindowMessage.RBUTTONDOWN: OnButtonDown(MouseButtons.Right, lParam); break;
                    case WindowMessage.RBUTTONUP: OnButtonUp(MouseButtons.Right, lParam); break;
                    case WindowMessage.MBUTTONDOWN: OnButtonDown(MouseButtons.Middle, lParam); break;
                    case WindowMessage.MBUTTONUP: OnButtonUp(MouseButtons.Middle, lParam); break;
                    // 两个侧键按同一个按键处理
                    case WindowMessage.XBUTTONDOWN: OnButtonDown(MouseButtons.XButton1, lParam); break;
                    case WindowMessage.XBUTTONUP: OnButtonUp(MouseButtons.XButton1, lParam); break;
                }
            }
            return NativeMethods.CallNextHookEx(hookHandle, nCode, wParam, lParam);
        }

        private void OnButtonDown(MouseButtons button, IntPtr lParam)
        {
            pressedButtons |= button;
            Report(ButtonAction.Down, lParam);
        }

        /// <summary>
        /// Every release is reported as Up, because a drag may have begun with a press made before
        /// the hook was installed. A release whose press was seen as well then also reports
        /// DownUp, a completed click, unless an Up handler has uninstalled the hook.
        /// </summary>
        private void OnButtonUp(MouseButtons button, IntPtr lParam)
        {
            bool pressSeen = (pressedButtons & button) != 0;
            pressedButtons &= ~button;
            Report(ButtonAction.Up, lParam);
            if (pressSeen && hookHandle != IntPtr.Zero) Report(ButtonAction.DownUp, lParam);
        }

        private void Report(ButtonAction state, IntPtr lParam)
        {
            // MSLLHOOKSTRUCT 以 POINT pt（屏幕坐标）开头
            NativeCursor.CursorPosition pt = (NativeCursor.CursorPosition)Marshal.PtrToStructure(
                lParam, typeof(NativeCursor.CursorPosition));
            MouseInput?.Invoke(new MouseInputArgs(state, new Point(pt.X, pt.Y)));
        }
    }
}
