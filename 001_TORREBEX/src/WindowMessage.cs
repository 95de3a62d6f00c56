/// <summary>
/// CLOSE is 0x0010, the value of the Win32 WM_CLOSE message.
/// </summary>
internal enum WindowMessage
{
    CLOSE = 0x0010
}
