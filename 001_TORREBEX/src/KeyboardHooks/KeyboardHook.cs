using System;
using System.Runtime.InteropServices;
using NativeInterop;
using Control = System.Windows.Forms.Control;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Keys = System.Windows.Forms.Keys;

namespace KeyboardHooks
{
    /// <summary>
    /// 处理全局键盘钩子报告的按键按下。
    /// </summary>
    /// <param name="e">按下的键；KeyData 含当时的修饰键</param>
    internal delegate void KeyDownHandler(KeyEventArgs e);

    /// <summary>
    /// 加密输入用的全局低级键盘钩子（WH_KEYBOARD_LL）。
    /// </summary>
    /// <remarks>
    /// The hook is installed only from StartEncryptInput to StopEncryptInput, so the handlers
    /// hear keys only while encrypting; the hook is global, and a handler heard at other times
    /// would take keys typed into other controls. While it is installed, each character key is
    /// taken from the input stream: its key-down goes to the handlers, and neither its down nor
    /// its up is passed to CallNextHookEx, so other low-level hooks (a keylogger too) never see
    /// it, and the hook returns nonzero, so the focused window does not get it either and the
    /// handlers alone turn it into text. Every other key, and every key while Ctrl is held,
    /// passes on untouched.
    /// </remarks>
    internal class KeyboardHook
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
        /// 按键按下的处理程序。
        /// </summary>
        private KeyDownHandler keyDownHandlers;

        public KeyboardHook()
        {
            hookProcedure = HookCallback;
        }

        /// <summary>
        /// 添加按键按下的处理程序。
        /// </summary>
        public void AddKeyDownHandler(KeyDownHandler handler)
        {
            keyDownHandlers += handler;
        }

        /// <summary>
        /// 移除按键按下的处理程序。
        /// </summary>
        public void RemoveKeyDownHandler(KeyDownHandler handler)
        {
            keyDownHandlers -= handler;
        }

        /// <summary>
        /// 开始加密输入：安装钩子；已安装时不做任何事。
        /// </summary>
        public void StartEncryptInput()
        {
            if (hookHandle != IntPtr.Zero) return;
            hookHandle = NativeMethods.SetWindowsHookEx(NativeMethods.WH_KEYBOARD_LL, hookProcedure,
                NativeMethods.GetModuleHandle(null), 0);
        }

        /// <summary>
        /// 停止加密输入：卸载钩子；未安装时不做任何事。
        /// </summary>
        public void StopEncryptInput()
        {
            if (hookHandle == IntPtr.Zero) return;
            NativeMethods.UnhookWindowsHookEx(hookHandle);
            hookHandle = IntPtr.Zero;
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative code must go straight on to the next hook. WM_SYSKEYDOWN and WM_SYSKEYUP
            // (keys with Alt held) are not taken, so access keys keep working.
            if (nCode >= 0)
            {
                WindowMessage message = (WindowMessage)wParam.ToInt32();
                // KBDLLHOOKSTRUCT 以 DWORD vkCode 开头
                Keys key = (Keys)Marshal.ReadInt32(lParam);
                if ((message == WindowMessage.KEYDOWN || message == WindowMessage.KEYUP)
                    && IsCharacterKey(key) && (Control.ModifierKeys & Keys.Control) == Keys.None)
                {
                    // The handlers' Handled is not read: a taken key is always kept from the rest
                    // of the chain and from the window.
                    if (message == WindowMessage.KEYDOWN)
                        keyDownHandlers?.Invoke(new KeyEventArgs(key | Control.ModifierKeys));
                    return new IntPtr(1);
                }
            }
            return NativeMethods.CallNextHookEx(hookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// Keys that type a character on a US layout: letters, the digit row, the numeric keypad
        /// digits and operators, and the punctuation keys (virtual keys 186 to 192 and 219 to
        /// 222). Space, Backspace, Delete, Enter, Tab, the arrows and the modifiers are left to
        /// the focused window, which edits and moves with them.
        /// </summary>
        private static bool IsCharacterKey(Keys key)
        {
            return (key >= Keys.A && key <= Keys.Z)
                || (key >= Keys.D0 && key <= Keys.D9)
                || (key >= Keys.NumPad0 && key <= Keys.Divide && key != Keys.Separator)
                || (key >= Keys.Oem1 && key <= Keys.Oem3)
                || (key >= Keys.OemOpenBrackets && key <= Keys.Oem7);
        }
    }
}
