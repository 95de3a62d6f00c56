/*
 * Declares a uint flag set; its only member, None, is zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


[Flags]
internal enum StateFlags : uint
{
    None = 0
}
