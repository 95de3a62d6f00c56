/*
 * Static entry point that shows toast notifications inside one shared window. Each Show call first
 * positions the window, creating and showing it if none is open, and then builds a notification
 * control, hooks its closing event, adds it to the window's collection and starts its display
 * timer. When a control asks to close, a storyboard resource is played on it; when that finishes,
 * the control is removed, and the window is closed once it holds none. Closing the window clears
 * the static field, so the next Show creates a fresh window.
 */
using System.Runtime.CompilerServices;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using static Resources2.StringLookup;

namespace TORREBEX.WPF.Controls
{
    public class HsNotification
    {
        /// <summary>
        /// Creates and shows a new Windows Toast Popup.
        /// </summary>
        /// <param name="title">通知标题</param>
        /// <param name="message">通知内容</param>
        /// <param name="toastType">通知类型</param>
        /// <param name="displayTime">显示时间</param>
        /// <param name="parentContainer">通知窗口相对对象</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Show(string title, string message, NotificationTypes toastType = NotificationTypes.Info, TimeSpan? displayTime = null, Rect? parentContainer = null)
        {
            // Must run before AddNotification, which uses _notificationWindow without a null
            // check. This overload always ends at the TopRight corner, with parentContainer passed
            // on as the display origin.
            PositionWindow(parentContainer);
            AddNotification(title, message, toastType, displayTime);
        }

        /// <param name="title">通知标题</param>
        /// <param name="message">通知内容</param>
        /// <param name="recttype">通知窗口位置</param>
        /// <param name="toastType">通知类型</param>
        /// <param name="displayTime">显示时间</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Show(string title, string message, RectType recttype, NotificationTypes toastType = NotificationTypes.Info, TimeSpan? displayTime = null)
        {
            // Same order as the Rect overload: EnsureWindow must have produced a window before
            // AddNotification touches it.
            PositionWindow(recttype);
            AddNotification(title, message, toastType, displayTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PositionWindow(Rect? origin)
        {
            // Whatever origin is given, the corner used is fixed to TopRight.
            EnsureWindow(origin);
            _notificationWindow.Reposition(RectType.TopRight);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PositionWindow(RectType rectType)
        {
            // Passing null overwrites any DisplayOrigin left by an earlier Rect-based call on a
            // window that is still open.
            EnsureWindow(null);
            _notificationWindow.Reposition(rectType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnsureWindow(Rect? origin)
        {
            if (_notificationWindow == null)
            {
                // Show is called before Closed is hooked. The Closed subscription is what resets
                // the static field later.
                _notificationWindow = new HsNotificationWindow { DisplayOrigin = origin };
                _notificationWindow.Show();
                _notificationWindow.Closed += OnWindowClosed;
            }
            else
                _notificationWindow.DisplayOrigin = origin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddNotification(string title, string message, NotificationTypes toastType, TimeSpan? displayTime)
        {
            var ToastControl = new HsNotificationControl
                                   {
                                       Title = title,
                                       Message = message,
                                       NotificationType = toastType
                                   };
            // Hooked before the timer starts, so both timer expiry and the close button route back
            // to OnNotificationClosing.
            ToastControl.NotificationClosing += OnNotificationClosing;

            _notificationWindow.HsNotificationControls.Add(ToastControl);
            // A null displayTime is passed through; the control substitutes its own default
            // duration.
            ToastControl.Show(displayTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnNotificationClosing(object sender,  NotificationClosingEventArgs e)
        {
            // Each closing adds its own Completed handler, which captures this event's control, to
            // the storyboard found through the control's resource lookup.
            var storyboard = e.NotificationControl.FindResource(Nk3zfvvhnc(5922)) as Storyboard;

            Storyboard.SetTarget(storyboard, e.NotificationControl);   

            storyboard.Completed += (s, args) => {
                // The window may already have been closed and the field cleared by OnWindowClosed
                // before the animation ends.
                if (_notificationWindow == null) return;

                _notificationWindow.HsNotificationControls.Remove(e.NotificationControl);
                // Closing on the last removal raises Closed, which runs OnWindowClosed and nulls
                // the field.
                if (_notificationWindow.HsNotificationControls.Count == 0)
                    _notificationWindow.Close();

            };

            storyboard.Begin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnWindowClosed(object sender, EventArgs e)
        {
            // Unhooks the handler and drops the reference, so EnsureWindow creates and shows a new
            // window on the next Show.
            _notificationWindow.Closed -= OnWindowClosed;
            _notificationWindow = null;
        }

        #region private field

        /// <summary>
        /// The one window shared by all notifications; it is null whenever no window is open.
        /// </summary>
        private static HsNotificationWindow _notificationWindow;

        #endregion
    }
}
