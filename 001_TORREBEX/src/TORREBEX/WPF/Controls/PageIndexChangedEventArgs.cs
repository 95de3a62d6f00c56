/*
 * Carries the data for a routed page-change notification: a page index and a page size. Both are
 * set by the constructor and stay writable afterwards, so any handler that receives the args can
 * change them.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

namespace TORREBEX.WPF.Controls
{
    public class PageIndexChangedEventArgs : RoutedEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int pageIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint pageSize;

        public int PageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return pageIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                pageIndex = value;
            }
        }

        /// <summary>
        /// The size is unsigned, so it can't be negative and its smallest value is zero. The index
        /// is a signed int and can hold negative values.
        /// </summary>
        public uint PageSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return pageSize;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                pageSize = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageIndexChangedEventArgs(int pageIndex, uint pageSize)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
        }
    }
}
