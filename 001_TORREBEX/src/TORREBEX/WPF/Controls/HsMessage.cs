/*
 * Static helpers that show one toast message at a time in a single shared HsMessageWindow. Each
 * Show call makes sure the window exists, clears any earlier message control, adds a new one, and
 * starts its display. When a message raises MessageClosing, its closing storyboard plays, the
 * control is removed, and the window closes once it holds no controls. Closing the window resets
 * the shared field, so the next Show creates a new window.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 消息提示
    /// </summary>
    public class HsMessage
    {
        /// <summary>
        /// The shared window. It is null when no toast window is open and is reset by Win_Closed.
        /// </summary>
        private static HsMessageWindow toastWindow;
        [DllImport("user32.dll", EntryPoint = "GetActiveWindow", ExactSpelling = true, CharSet = CharSet.Auto), SuppressUnmanagedCodeSecurity, SecurityCritical]
        public static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll", EntryPoint = "IsWindow", ExactSpelling = true, CharSet = CharSet.Auto), SuppressUnmanagedCodeSecurity, SecurityCritical]
        public static extern bool IsWindow(IntPtr hWnd);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Show(Window owner, string title, MessageTypes toastType = MessageTypes.Info
           , TimeSpan? displayTime = null, WindowStartupLocation wl = WindowStartupLocation.CenterOwner)
        {
            // If the owner is null, the active window of the calling thread is used as the owner,
            // when there is one.
            CreateToastWindow(owner, wl);
            var _MessageControl = new HsMessageControl { Title = title, MessageType = toastType };
            _MessageControl.MessageClosing += _MessageControl_MessageClosing;
            // Clearing first keeps only the newest message in the window.
            if (toastWindow.HsMessageControls.Count > 0) toastWindow.HsMessageControls.Clear();
            toastWindow.HsMessageControls.Add(_MessageControl);
            _MessageControl.Show(displayTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Window GetActiveOwnerWindow()
        {
            // The handle may be zero when the calling thread has no active window; IsWindow
            // rejects it in that case.
            IntPtr intPtr = GetActiveWindow();
            if (IsWindow(intPtr))
            {
                // FromHwnd gives null for windows not hosted by WPF, and the root visual may not
                // be a Window; both cases return null.
                HwndSource source = HwndSource.FromHwnd(intPtr);
                if (source != null)
                {
                    Window rootVisual = source.RootVisual as Window;
                    return rootVisual;
                }
            }
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Show(string title, MessageTypes toastType = MessageTypes.Info, TimeSpan? displayTime = null, Rect? parentContainer = null)
        {
            CreateToastWindow(parentContainer);
            var _MessageControl = new HsMessageControl { Title = title, MessageType = toastType };
            _MessageControl.MessageClosing += _MessageControl_MessageClosing;
            if (toastWindow.HsMessageControls.Count > 0) toastWindow.HsMessageControls.Clear();
            toastWindow.HsMessageControls.Add(_MessageControl);
            _MessageControl.Show(displayTime);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateToastWindow(Window owner, WindowStartupLocation wl = WindowStartupLocation.CenterOwner)
        {
            if (null == toastWindow)
            {
                toastWindow = new HsMessageWindow();
            }
            if (null == owner) owner = GetActiveOwnerWindow();
            // The owner may still be null here, and then the startup location is left unchanged.
            toastWindow.Owner = owner;
            if (null != owner)
            {
                toastWindow.WindowStartupLocation = wl;
            }
            toastWindow.Show();
            // Win_Closed is attached each time this overload runs.
            toastWindow.Closed += Win_Closed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateToastWindow(Rect? parentContainer)
        {
            if (null == toastWindow)
            {
                // The window is only created and shown on the first call; later calls just update
                // DisplayOrigin. Either way, Reposition runs afterwards.
                toastWindow = new HsMessageWindow { DisplayOrigin = parentContainer };
                toastWindow.Show();
                toastWindow.Closed += Win_Closed;
            }
            else
                toastWindow.DisplayOrigin = parentContainer;
            toastWindow.Reposition();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _MessageControl_MessageClosing(object sender, MessageClosingEventArgs e)
        {
            // FindResource throws if NoteClosingStoryboard cannot be found from the message
            // control.
            var _Story = e.MessageControl.FindResource("NoteClosingStoryboard") as Storyboard;
            Storyboard.SetTarget(_Story, e.MessageControl);
            _Story.Completed += (s, a) =>
            {
                // The window may already have been closed by the time the storyboard completes.
                if (null == toastWindow) return;
                toastWindow.HsMessageControls.Remove(e.MessageControl);
                if (toastWindow.HsMessageControls.Count == 0) toastWindow.Close();
            };
            _Story.Begin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Win_Closed(object sender, EventArgs e)
        {
            if (null != toastWindow)
            {
                toastWindow.Closed -= Win_Closed;
            }
            // Clearing the field makes the next Show call create and show a new window.
            toastWindow = null;
        }
    }
}
