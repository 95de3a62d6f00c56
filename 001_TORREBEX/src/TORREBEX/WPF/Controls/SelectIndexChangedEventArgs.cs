/*
 * Carries a single selected index for the notification a page item raises when clicked. The value
 * is set by the constructor and stays writable by handlers afterwards.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public class SelectIndexChangedEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int selectIndex;

        public int SelectIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return selectIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                selectIndex = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectIndexChangedEventArgs(int selectIndex)
        {
            SelectIndex = selectIndex;
        }
    }
}
