using System;
using System.Runtime.InteropServices;

namespace NativeInterop
{
    /// <summary>
    /// user32 和 kernel32 的导入：低级输入钩子与键盘状态。
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Win32 WH_KEYBOARD_LL: a low-level keyboard hook, called before the key reaches any
        /// window.
        /// </summary>
        internal const int WH_KEYBOARD_LL = 13;

        /// <summary>
        /// Win32 WH_MOUSE_LL: a low-level mouse hook, called before the mouse input reaches any
        /// window.
        /// </summary>
        internal const int WH_MOUSE_LL = 14;

        /// <summary>
        /// Installs a hook for every thread of the desktop when dwThreadId is 0. Returns
        /// IntPtr.Zero on failure. A low-level hook is called on the installing thread, so that
        /// thread must pump messages (a WPF UI thread does).
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowsHookExW", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SetWindowsHookEx(int idHook, HookProcedure lpfn, IntPtr hMod, uint dwThreadId);

        /// <summary>
        /// Passes the hook information on to the next hook in the chain and returns its result.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Removes a hook installed by SetWindowsHookEx.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A null name gives the handle of the process's own executable.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandleW", CharSet = CharSet.Unicode)]
        internal static extern IntPtr GetModuleHandle(string lpModuleName);

        /// <summary>
        /// Fills the 256-byte array with the calling thread's key states, one byte per virtual
        /// key: the high bit is set while the key is down, the low bit while a toggle key (such
        /// as Caps Lock, index 0x14) is on.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetKeyboardState")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetKeyboardState(byte[] lpKeyState);
    }
}
