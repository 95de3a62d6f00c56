using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace App.Commands
{
    interface IItemBuffer
    {
        /// <summary>
        /// SpecialName is part of this member's metadata and must be kept for anything matching on
        /// it.
        /// </summary>
        [SpecialName] object Peek();
        void Push(object item);
        void Reset();
    }
}
namespace App.Menus
{
    /// <summary>
    /// Fields are public data only; ordering carries no native-layout requirement here.
    /// </summary>
    struct LayoutRecord
    {
        public int Flags;
        public ItemState Owner;
        public Extent Left;
        public Extent Top;
        public Extent Right;
        public Extent Bottom;
        public Extent Width;
        public Extent Height;
        public ItemState Anchor;
        public ItemState Parent;
        public ItemState Previous;
        public ItemState Next;
        public ItemState Child;
        public ItemState Sibling;
    }
}
namespace App.Events
{
    struct EventRecord
    {
        public int Count;
        public IntPtr Pointer;
        public int Index;
        public int Capacity;
        public ItemState Item;
        public bool IsEnabled;
    }
}
namespace App.Layout
{
    struct ColumnPair
    {
        public ItemKey First;
        public ShellHandle Second;
    }
}
namespace App.Text
{
    /// <summary>
    /// Sequential layout fixes field order in native memory, so reordering or inserting fields
    /// breaks marshaling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct UnicodeRecord
    {
        public IntPtr Handle;
        public IntPtr Context;
        public IntPtr Reserved;
        public IntPtr Extra;
        public int Version;
        public int Length;
        public int Mode;
        public int Stage;
        public LabelStyle Style;
        /// <summary>
        /// Each string is marshaled as a pointer to a Unicode string, so it occupies one
        /// pointer-sized slot.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Title;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Caption;
        public SourceLink Subtree;
    }
}
