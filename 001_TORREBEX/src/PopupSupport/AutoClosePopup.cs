/*
 * A popup that closes itself on outside input and reopens once to show a validation message when
 * its placement target becomes visible again. Loaded reads the owning input control from Tag and
 * the placement target, then watches the target's visibility. Opened installs mouse and keyboard
 * hooks and a window wheel handler, and Closed removes them, so the hooks live only while the
 * popup is open. A button press from the mouse hook, a press of the listed keys, or a wheel turn
 * outside the owning control sets IsOpen to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Reflection;

using TORREBEX.WPF.Controls;

namespace PopupSupport
{
    internal class AutoClosePopup : System.Windows.Controls.Primitives.Popup
    {
        /// <summary>
        /// Set on the first Loaded so the setup in OnLoaded runs once, even if Loaded is raised
        /// again.
        /// </summary>
        private bool m_bLoaded;
        /// <summary>
        /// Owning input control, read from Tag; when it is null, visibility tracking and wheel
        /// handling stay off.
        /// </summary>
        private FrameworkElement m_AttachedElement;
        private FrameworkElement m_PopupTemplateAttachedElement;
        private MouseHooking.MouseHook _mouseHook;
        private Hooks.KeyboardHook _keyboardHook;
        /// <summary>
        /// True after the popup was reopened for a validation error; blocks another reopen until
        /// the control is hidden with no error.
        /// </summary>
        private bool _bShowValidationErrorTooltip;

        public AutoClosePopup() : base()
        {
            m_bLoaded = false;
            m_AttachedElement = null;
            m_PopupTemplateAttachedElement = null;
            _mouseHook = null;
            _keyboardHook = null;
            _bShowValidationErrorTooltip = false;

            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Opened += new EventHandler(OnOpened);
            this.Closed += new EventHandler(OnClosed);

            // Writes the cached static field behind SystemParameters.MenuDropAlignment through
            // reflection, so the property reads false for the whole process and not just for this
            // popup.
            if (SystemParameters.MenuDropAlignment)
            {
                Type type = typeof(SystemParameters);
                FieldInfo field = type.GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                field.SetValue(null, false);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            if (m_bLoaded)
                return;
            m_bLoaded = true;

            m_AttachedElement = this.Tag as FrameworkElement;
            if (m_AttachedElement == null)
                return;

            m_PopupTemplateAttachedElement = PlacementTarget as FrameworkElement;
            if (m_PopupTemplateAttachedElement == null)
                return;
            // Removing before adding keeps exactly one subscription if this target was already
            // wired.
            m_PopupTemplateAttachedElement.IsVisibleChanged -=
                new DependencyPropertyChangedEventHandler(PlacementTarget_OnIsVisibleChanged);
            m_PopupTemplateAttachedElement.IsVisibleChanged +=
                new DependencyPropertyChangedEventHandler(PlacementTarget_OnIsVisibleChanged);
        }

        private void OnClosed(object sender, EventArgs args)
        {
            // Hooks are set to null after uninstalling so OnOpened creates fresh ones on the next
            // open.
            if (_mouseHook != null)
            {
                _mouseHook.Uninstall();
                _mouseHook = null;
            }

            if (_keyboardHook != null)
            {
                _keyboardHook.Uninstall();
                _keyboardHook = null;
            }

            // Without an attached element OnOpened added no wheel handler, so there is nothing to
            // remove.
            if (m_AttachedElement == null)
                return;

            Window window = Window.GetWindow(m_AttachedElement);
            if (window != null)
            {
                window.PreviewMouseWheel -= new MouseWheelEventHandler(window_PreviewMouseWheel);
            }
        }

        private void OnOpened(object sender, EventArgs args)
        {
            // The null checks stop a second Opened from stacking another hook on top of a live
            // one.
            if (_mouseHook == null)
            {
                _mouseHook = new MouseHooking.MouseHook();
                _mouseHook.MouseInput += new Action<MouseInputModel.MouseInputArgs>(OnMouseInput);
                _mouseHook.Install();
            }

            if (_keyboardHook == null)
            {
                _keyboardHook = new Hooks.KeyboardHook();
                _keyboardHook.KeyboardInput += new Action<Input2.KeyboardInputArgs>(OnKeyboardInput);
                _keyboardHook.Install();
            }

            if (m_AttachedElement == null)
                return;

            Window window = Window.GetWindow(m_AttachedElement);
            if (window != null)
            {
                window.PreviewMouseWheel += new MouseWheelEventHandler(window_PreviewMouseWheel);
            }
        }

        private void OnKeyboardInput(Input2.KeyboardInputArgs e)
        {
            // Only key-down messages act, so a key closes the popup on press rather than on both
            // press and release.
            if (e.Message == Messages.MessageKind.KeyUp)
                return;

            // Tab, left Windows key, left Ctrl, left Alt
            if (e.Key == 9 || e.Key == 91 || e.Key == 162 || e.Key == 164)
                this.IsOpen = false;
        }

        /// <summary>
        /// Any button press reported by the mouse hook closes the popup; where the press happened
        /// is not checked.
        /// </summary>
        private void OnMouseInput(MouseInputModel.MouseInputArgs args)
        {
            if (args.State == Notifications.ButtonAction.Down)
            {
                this.IsOpen = false;
            }
        }

        private void window_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A wheel turn outside the attached element closes the popup; for a 100x20 control, a
            // turn at (50,30) has Y > 20 and closes it, while one on the edge at (100,20) keeps it
            // open.
            Point p = e.GetPosition(m_AttachedElement);

            if (p.X < 0 || p.Y < 0 || p.X > m_AttachedElement.ActualWidth || p.Y > m_AttachedElement.ActualHeight)
            {
                this.IsOpen = false;
            }
        }

        private void PlacementTarget_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The three branches run the same logic against HsMACTextBox, HsIPTextBox or
            // IInputControl; an element of none of these types leaves the popup unchanged.
            if (m_AttachedElement is HsMACTextBox)
            {
                HsMACTextBox mactextbox = m_AttachedElement as HsMACTextBox;
                if (mactextbox == null)
                    return;

                // NewValue is the boxed visibility value. On hide the popup always closes, but the
                // flag is cleared only if the error is gone, so an error that persists across a
                // hide does not reopen the popup on the next show.
                if (!e.NewValue.Equals(true))
                {
                    this.IsOpen = false;

                    //Re-enable showing Tooltip when hide/show again
                    if (!mactextbox.HasValidationError)
                        _bShowValidationErrorTooltip = false;
                }
                else
                {
                    // On show, reopen once when a validation error exists and its border is
                    // displayed; for example, show with error reopens and sets the flag, hide with
                    // error keeps it set, and the next show stays closed.
                    if (_bShowValidationErrorTooltip == false && 
                        mactextbox.HasValidationError && 
                        mactextbox.ShowValidationBorder)
                    {
                        this.IsOpen = true;

                        _bShowValidationErrorTooltip = true;
                    }
                }
            }
            else if (m_AttachedElement is HsIPTextBox)
            {
                HsIPTextBox mactextbox = m_AttachedElement as HsIPTextBox;
                if (mactextbox == null)
                    return;

                if (!e.NewValue.Equals(true))
                {
                    this.IsOpen = false;

                    //Re-enable showing Tooltip when hide/show again
                    if (!mactextbox.HasValidationError)
                        _bShowValidationErrorTooltip = false;
                }
                else
                {
                    if (_bShowValidationErrorTooltip == false &&
                        mactextbox.HasValidationError &&
                        mactextbox.ShowValidationBorder)
                    {
                        this.IsOpen = true;

                        _bShowValidationErrorTooltip = true;
                    }
                }
            }
            else
            {
                IInputControl mactextbox = m_AttachedElement as IInputControl;
                if (mactextbox == null)
                    return;

                if (!e.NewValue.Equals(true))
                {
                    this.IsOpen = false;

                    //Re-enable showing Tooltip when hide/show again
                    if (!mactextbox.HasValidationError)
                        _bShowValidationErrorTooltip = false;
                }
                else
                {
                    if (_bShowValidationErrorTooltip == false && 
                        mactextbox.HasValidationError &&
                        mactextbox.ShowValidationBorder)
                    {
                        this.IsOpen = true;

                        _bShowValidationErrorTooltip = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of a public property named Window if the element's type has one,
        /// otherwise climbs the logical Parent chain; a null element, a property value that isn't a
        /// Window, or a parent that isn't a FrameworkElement ends the search with null.
        /// </summary>
        private Window FindAncestorWindow(FrameworkElement el)
        {
            if (el == null)
                return null;

            PropertyInfo propertyInfo = el.GetType().GetProperty("Window");
            if (propertyInfo != null)
            {
                Window win = propertyInfo.GetValue(el, null) as Window;
                if (win != null)
                    return win;
                return null;
            }
            else
            {
                if (el.Parent != null)
                {
                    Window win = FindAncestorWindow(el.Parent as FrameworkElement);
                    if (win != null)
                        return win;
                    return null;
                }
                else
                    return null;
            }
        }
    }
}
