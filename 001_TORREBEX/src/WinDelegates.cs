using System;

/// <summary>
/// The callback sets handled to report whether it consumed the message; the returned IntPtr is its
/// result.
/// </summary>
internal delegate System.IntPtr WindowMessageHandler(WindowMessage uMsg, System.IntPtr wParam, System.IntPtr lParam, out bool handled);
