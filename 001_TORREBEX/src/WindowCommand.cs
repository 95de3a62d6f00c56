/*
 * Declares a uint command code whose only member, CLOSE, has the Win32 WM_CLOSE value 0x0010.
 */
using System.Windows;
using System.Windows.Interop;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Runtime.Versioning;
using System.Windows.Threading;
using Microsoft.Win32.SafeHandles;

internal enum WindowCommand : uint
{
    CLOSE = 0x0010
}
