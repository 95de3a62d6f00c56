/*
 * A Popup whose text boxes can take keyboard focus. A class-level handler sees each focus move
 * inside any instance, and when the target is a text box it activates the native window that hosts
 * that text box through user32 SetActiveWindow.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 其中的文本框可以获得键盘焦点的 Popup。
    /// </summary>
    [ToolboxItemFilter("TORREBEX.WPF.Controls")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class HsDataGridPopup : Popup
    {
        #region 构造函数

        static HsDataGridPopup()
        {
            // Registered once for the type with handledEventsToo set to true, so it still runs
            // when another handler has already marked the focus event handled.
            EventManager.RegisterClassHandler(typeof(HsDataGridPopup), UIElement.PreviewGotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(HsDataGridPopup_PreviewGotKeyboardFocus), true);
        }

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        static extern IntPtr SetActiveWindow(IntPtr hWnd);

        static void HsDataGridPopup_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Activate the window hosting the text box so that it can receive focus.
            var textBox = e.NewFocus as TextBoxBase;
            if (textBox != null)
            {
                // The popup's content lives in its own HwndSource, so this finds the popup's
                // window, not the owner window; a text box without an HwndSource is left alone.
                var hwndSource = PresentationSource.FromVisual(textBox) as HwndSource;
                if (hwndSource != null)
                {
                    SetActiveWindow(hwndSource.Handle);
                }
            }
        }

        #endregion
    }
}
