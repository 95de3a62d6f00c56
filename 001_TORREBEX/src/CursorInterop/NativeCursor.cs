namespace CursorInterop
{
    // Узнать координаты указателя мыши в экранных координатах.
    internal class NativeCursor
    {
        // Import user32.dll (containing the function we need) for GetCursorPos
        // См. MSDN: http://msdn2.microsoft.com/en-us/library/ms648390.aspx
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetCursorPos", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetCursorPos(out CursorPosition p0);

        /// <summary>
        /// Layout must match the Win32 POINT structure that GetCursorPos fills: two 32-bit ints, X
        /// then Y, in sequential order.
        /// </summary>
        public struct CursorPosition
        {
            public CursorPosition(int a, int b)
            {
                X = a;
                Y = b;
            }
            /// <summary>
            /// Keep X declared before Y; the native call writes by field position.
            /// </summary>
            public int X;
            public int Y;
        }
    }
}
