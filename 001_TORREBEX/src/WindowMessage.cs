/// <summary>
/// Each member is the value of the Win32 message of the same name with the WM_ prefix dropped;
/// CLOSE is 0x0010, the value of WM_CLOSE.
/// </summary>
internal enum WindowMessage
{
    CLOSE = 0x0010,
    KEYDOWN = 0x0100,
    KEYUP = 0x0101,
    LBUTTONDOWN = 0x0201,
    LBUTTONUP = 0x0202,
    RBUTTONDOWN = 0x0204,
    RBUTTONUP = 0x0205,
    MBUTTONDOWN = 0x0207,
    MBUTTONUP = 0x0208,
    XBUTTONDOWN = 0x020B,
    XBUTTONUP = 0x020C
}
