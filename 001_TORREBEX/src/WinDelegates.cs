using System;

/// <summary>
/// The callback sets handled to report whether it consumed the message; the returned IntPtr is its
/// result.
/// </summary>
internal delegate System.IntPtr WindowMessageHandler(WindowMessage uMsg, System.IntPtr wParam, System.IntPtr lParam, out bool handled);
/// <summary>
/// Win32 HOOKPROC as SetWindowsHookEx takes it. For the low-level hooks wParam is the message
/// (for example WM_KEYDOWN) and lParam points to the hook's data structure. The installer must
/// keep the delegate in a field while the hook is installed, or the GC may collect it.
/// </summary>
internal delegate System.IntPtr HookProcedure(int nCode, System.IntPtr wParam, System.IntPtr lParam);
