/*
 * Shows a borderless, transparent modal message window built from a control template, returning a
 * MessageBoxResult the way the standard MessageBox does. Every Show and ShowException overload
 * chains into one of five full overloads. Each of these creates a box, picks an owner (falling
 * back to the thread's active WPF window), stores the button set, icon and default result in
 * static fields, and blocks in ShowDialog. When the template is applied, OnApplyTemplate reads
 * those static fields to wire the buttons, set their captions and visibility, set the icon and
 * focus the default button. Button clicks and keys record dialogOutcome and cancelled, which the
 * caller maps to a result once ShowDialog returns; ShowException runs the dialog through the
 * application dispatcher in exception mode.
 */
namespace TORREBEX.WPF.Controls
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;

    /// <summary>
    /// The template is expected to supply these two text blocks, plus elements named grid and
    /// hsbutton1 to hsbutton5 that the code looks up by name; a missing button is replaced by a
    /// detached instance, so lookups never yield null.
    /// </summary>
    [TemplatePart(Name="PART_Message", Type=typeof(TextBlock)), TemplatePart(Name="PART_Title", Type=typeof(TextBlock))]
    public sealed class HsMessageBox : Window
    {
        /// <summary>
        /// Default for TitleForeground; an alpha of 100 out of 255 makes the colour about 39
        /// percent opaque. The one brush object is shared by every instance as the metadata
        /// default.
        /// </summary>
        private static readonly Brush TitleForegroundBrush = new SolidColorBrush(Color.FromArgb(100, 0x2d, 100, 160));
        /// <summary>
        /// Registered under the name Title, so the Title property below hides Window.Title;
        /// assigning box.Title in the Show overloads writes this property, not the window's own
        /// caption.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(HsMessageBox), new PropertyMetadata("提示窗口"));
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(HsMessageBox), new PropertyMetadata(""));
        public static readonly DependencyProperty TitleForegroundProperty = DependencyProperty.Register("TitleForeground", typeof(Brush), typeof(HsMessageBox), new PropertyMetadata(TitleForegroundBrush));
        public static readonly DependencyProperty MessageBoxIconProperty = DependencyProperty.Register("MessageBoxIcon", typeof(MessageBoxImage), typeof(HsMessageBox), new PropertyMetadata(MessageBoxImage.None));
        /// <summary>
        /// A single empty Style object is the default for every box that sets no style of its own;
        /// the No and Cancel style properties below work the same way.
        /// </summary>
        public static readonly DependencyProperty YesButtonStyleProperty = DependencyProperty.Register("YesButtonStyle", typeof(Style), typeof(HsMessageBox), new UIPropertyMetadata(new Style()));
        public static readonly DependencyProperty NoButtonStyleProperty = DependencyProperty.Register("NoButtonStyle", typeof(Style), typeof(HsMessageBox), new UIPropertyMetadata(new Style()));
        public static readonly DependencyProperty CancelButtonStyleProperty = DependencyProperty.Register("CancelButtonStyle", typeof(Style), typeof(HsMessageBox), new UIPropertyMetadata(new Style()));
        /// <summary>
        /// Read in the constructor and in OnApplyTemplate; CreateExceptionBox sets it after
        /// construction but before the template is applied.
        /// </summary>
        public static readonly DependencyProperty IsExceptionModeProperty = DependencyProperty.Register("IsExceptionMode", typeof(bool), typeof(HsMessageBox), new PropertyMetadata(false));
        public static readonly DependencyProperty IsReverseButtonProperty = DependencyProperty.Register("IsReverseButton", typeof(bool), typeof(HsMessageBox), new PropertyMetadata(false));
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(HsMessageBox), new PropertyMetadata(""));
        private bool _isInitialized;
        private Grid grid;
        private Button hsbutton1;
        private Button hsbutton2;
        private Button hsbutton3;
        private Button hsbutton4;
        private Button hsbutton5;
        /// <summary>
        /// Records which button InitializeResultMode focused; it stays null when the default result
        /// is None.
        /// </summary>
        private Button focusedButton;
        /// <summary>
        /// Three-state outcome written by the button handlers and the IME Y key: true for
        /// hsbutton1, false for hsbutton3 or hsbutton4, null for hsbutton5. The constructor starts
        /// it at false, so a box closed by Enter or Escape reports false.
        /// </summary>
        internal bool? dialogOutcome;
        /// <summary>
        /// These three are static and so shared by every box: each full Show and ShowException
        /// overload writes them before ShowDialog, and OnApplyTemplate reads them while the dialog
        /// opens. A box opened any other way picks up whatever the last call stored.
        /// </summary>
        private static MessageBoxImage msgIcon;
        private static MessageBoxButton msgOption;
        private static MessageBoxResult msgResult;
        /// <summary>
        /// Exposed for the template to position the icon; defaults to Dock.Left.
        /// </summary>
        public static readonly DependencyProperty IconPlacementProperty = DependencyProperty.Register("IconPlacement", typeof(Dock), typeof(HsMessageBox), new PropertyMetadata(Dock.Left));
        /// <summary>
        /// Set by hsbutton4 and hsbutton5; the YesNoCancel mapping uses it to tell Cancel from No
        /// when dialogOutcome is not true.
        /// </summary>
        internal bool cancelled;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static HsMessageBox()
        {
            // Makes the theme style keyed by the HsMessageBox type apply, so the control template
            // with its named parts comes from that style rather than the plain Window template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsMessageBox), new FrameworkPropertyMetadata(typeof(HsMessageBox)));
        }

        /// <summary>
        /// Returns the active window attached to the calling thread's message queue, or zero if
        /// there is none; only GetActiveWpfWindow calls it.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        public static extern IntPtr GetActiveWindow();
        /// <summary>
        /// Used to confirm the handle still names an existing window before HwndSource is asked to
        /// wrap it.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        public static extern bool IsWindow(IntPtr hWnd);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMessageBox()
        {
            // Resetting the result fields means a box closed without any button reports
            // dialogOutcome false and cancelled false.
            this._isInitialized = false;
            this.dialogOutcome = false;
            this.cancelled = false;
            // Any failure while setting these window properties is swallowed, leaving the box with
            // Window defaults.
            try
            {
                // Centred on screen unless a Show overload finds an owner and switches to
                // CenterOwner.
                base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // AllowsTransparency needs WindowStyle None and must be set before the window is
                // shown; with no system chrome, any title area and buttons come from the template.
                base.AllowsTransparency = true;
                base.WindowStyle = WindowStyle.None;
                // At this point the flag holds its registered default unless a style sets it;
                // CreateExceptionBox attaches its own Loaded handler with the same body after
                // setting the flag.
                if (this.IsExceptionMode)
                {
                    base.Loaded += new RoutedEventHandler(this.HsMessageBox_Loaded);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HsMessageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the window is laid out, so ActualHeight below holds a measured value. The
            // template's grid needs at least three row definitions.
            this.grid = this.GetTemplateChildSafely<Grid>("grid");
            if (this.grid != null)
            {
                // Fixes row 1 at its measured pixel height; a row measured at 120 becomes a fixed
                // 120, so later changes in row 2 do not resize it.
                this.grid.RowDefinitions[1].Height = new GridLength(this.grid.RowDefinitions[1].ActualHeight);
                // A default GridLength has value 0 and unit Auto, so row 2 sizes to its content;
                // with SizeToContent.Height from OnApplyTemplate, the window height then follows
                // that content.
                this.grid.RowDefinitions[2].Height = new GridLength();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private T GetTemplateChildSafely<T>(string t) where T: FrameworkElement, new()
        {
            // Looks the name up in the applied template; the as cast yields null both when the
            // part is missing and when it has another type.
            T local = base.GetTemplateChild(t) as T;
            if (local == null)
            {
                // Substitutes a fresh, unparented element so callers can dereference the result
                // without null checks; such a button is never displayed, and its Click never
                // fires.
                local = Activator.CreateInstance<T>();
            }
            return local;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeControlEvents()
        {
            // Buttons are looked up after base.OnApplyTemplate has built the visual tree. Each
            // handler is removed before it is added, so a template applied a second time does not
            // attach it twice.
            this.hsbutton2 = this.GetTemplateChildSafely<Button>("hsbutton2");
            this.hsbutton2.Click -= new RoutedEventHandler(this.button2_Click);
            this.hsbutton2.Click += new RoutedEventHandler(this.button2_Click);
            this.hsbutton5 = this.GetTemplateChildSafely<Button>("hsbutton5");
            this.hsbutton5.Click -= new RoutedEventHandler(this.button5_Click);
            this.hsbutton5.Click += new RoutedEventHandler(this.button5_Click);
            this.hsbutton1 = this.GetTemplateChildSafely<Button>("hsbutton1");
            this.hsbutton1.Click -= new RoutedEventHandler(this.button1_Click);
            this.hsbutton1.Click += new RoutedEventHandler(this.button1_Click);
            this.hsbutton3 = this.GetTemplateChildSafely<Button>("hsbutton3");
            this.hsbutton3.Click -= new RoutedEventHandler(this.button3_Click);
            this.hsbutton3.Click += new RoutedEventHandler(this.button3_Click);
            this.hsbutton4 = this.GetTemplateChildSafely<Button>("hsbutton4");
            this.hsbutton4.Click -= new RoutedEventHandler(this.button4_Click);
            this.hsbutton4.Click += new RoutedEventHandler(this.button4_Click);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeControlMode()
        {
            // msgOption comes from the last Show call. hsbutton1 is the affirmative button,
            // hsbutton3 the negative one and hsbutton4 the cancel one; a caption not assigned here
            // stays as the template gives it.
            switch (msgOption)
            {
                // OK and Cancel: hsbutton1 is labelled Confirm, hsbutton4 is labelled Cancel, and
                // hsbutton3 is hidden.
                case MessageBoxButton.OKCancel:
                    this.hsbutton1.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Confirm;
                    this.hsbutton1.Visibility = Visibility.Visible;
                    this.hsbutton3.Visibility = Visibility.Collapsed;
                    this.hsbutton4.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Cancel;
                    this.hsbutton4.Visibility = Visibility.Visible;
                    break;

                case MessageBoxButton.YesNoCancel:
                    this.hsbutton1.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Yes;
                    this.hsbutton1.Visibility = Visibility.Visible;
                    this.hsbutton3.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_No;
                    this.hsbutton3.Visibility = Visibility.Visible;
                    this.hsbutton4.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Cancel;
                    this.hsbutton4.Visibility = Visibility.Visible;
                    break;

                // The Cancel caption is assigned even though the button is collapsed in this
                // layout.
                case MessageBoxButton.YesNo:
                    this.hsbutton1.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Yes;
                    this.hsbutton1.Visibility = Visibility.Visible;
                    this.hsbutton3.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_No;
                    this.hsbutton3.Visibility = Visibility.Visible;
                    this.hsbutton4.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Cancel;
                    this.hsbutton4.Visibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.OK:
                // Any value other than the three cases above, OK included, shows only hsbutton1.
                default:
                    this.hsbutton1.Content = TORREBEX.WPF.Controls.Properties.Resources.Common_Confirm;
                    this.hsbutton1.Visibility = Visibility.Visible;
                    this.hsbutton3.Visibility = Visibility.Collapsed;
                    this.hsbutton4.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeIconMode()
        {
            // Copies the static icon onto the dependency property so the template can bind to it.
            this.MessageBoxIcon = msgIcon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeResultMode()
        {
            // Moves keyboard focus to the button that matches the default result. None, or any
            // other value, leaves focus where it is and focusedButton null. Overloads without a
            // defaultResult argument pick No for YesNo, Cancel for OKCancel and YesNoCancel, and
            // OK for OK.
            switch (msgResult)
            {
                case MessageBoxResult.OK:
                    this.hsbutton1.Focus();
                    this.focusedButton = this.hsbutton1;
                    break;

                case MessageBoxResult.Cancel:
                    this.hsbutton4.Focus();
                    this.focusedButton = this.hsbutton4;
                    break;

                case MessageBoxResult.Yes:
                    this.hsbutton1.Focus();
                    this.focusedButton = this.hsbutton1;
                    break;

                case MessageBoxResult.No:
                    this.hsbutton3.Focus();
                    this.focusedButton = this.hsbutton3;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText)
        {
            // The short overloads fill in no owner, an empty caption and the OK button set, then
            // chain to the owner-taking forms.
            return Show(null, messageBoxText, "", MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, bool topMost)
        {
            return Show(null, messageBoxText, "", MessageBoxButton.OK, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(null, messageBoxText, caption, MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, string caption, bool topMost)
        {
            return Show(null, messageBoxText, caption, MessageBoxButton.OK, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(null, messageBoxText, caption, button);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, bool topMost)
        {
            return Show(null, messageBoxText, caption, button, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, "", MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText, bool topMost)
        {
            return Show(owner, messageBoxText, "", MessageBoxButton.OK, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            // Chooses the button to focus: the negative or cancel button for the two- and
            // three-choice sets, and OK for the single-button set; any other value stays None.
            MessageBoxResult defaultresult = MessageBoxResult.None;
            switch (button)
            {
                case MessageBoxButton.YesNo:
                    defaultresult = MessageBoxResult.No;
                    break;

                case MessageBoxButton.OK:
                    defaultresult = MessageBoxResult.OK;
                    break;

                case MessageBoxButton.OKCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;

                case MessageBoxButton.YesNoCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;
            }
            // Overloads without an icon argument always pass MessageBoxImage.None.
            return Show(owner, messageBoxText, caption, button, MessageBoxImage.None, defaultresult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, bool topMost)
        {
            // Same default-result choice as the overload above, passed on together with topMost.
            MessageBoxResult defaultresult = MessageBoxResult.None;
            switch (button)
            {
                case MessageBoxButton.YesNo:
                    defaultresult = MessageBoxResult.No;
                    break;

                case MessageBoxButton.OK:
                    defaultresult = MessageBoxResult.OK;
                    break;

                case MessageBoxButton.OKCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;

                case MessageBoxButton.YesNoCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;
            }
            return Show(owner, messageBoxText, caption, button, MessageBoxImage.None, defaultresult, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return Show(null, messageBoxText, caption, button, icon, defaultResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topMost)
        {
            return Show(null, messageBoxText, caption, button, icon, defaultResult, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            // A new instance is made per call, and its template is applied only inside ShowDialog,
            // so the static fields below just need to be written before that call.
            HsMessageBox box = new HsMessageBox();
            box.Message = messageBoxText;
            box.Title = caption;
            if (owner == null)
            {
                // With no owner given, the active WPF window on this thread becomes the owner; if
                // there is none, the box stays centred on screen.
                owner = GetActiveWpfWindow();
            }
            box.Owner = owner;
            if (owner != null)
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            // Stored statically because OnApplyTemplate runs inside ShowDialog and has no other
            // route to these arguments.
            msgResult = defaultResult;
            msgOption = button;
            msgIcon = icon;
            // Blocks until the window closes; the handlers have set dialogOutcome and cancelled by
            // the time the switch below reads them.
            box.ShowDialog();
            // Worked cases: OKCancel gives OK for true, Cancel for false and None for null. YesNo
            // gives Yes for true and No otherwise. YesNoCancel gives Yes for true, then Cancel if
            // cancelled, else No. The OK set gives OK only for true. Closing with Escape leaves
            // false and not cancelled, so an OK box returns None and a YesNoCancel box returns No.
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    if (box.dialogOutcome == true)
                    {
                        return MessageBoxResult.OK;
                    }
                    return (box.dialogOutcome == false) ? MessageBoxResult.Cancel : MessageBoxResult.None;

                case MessageBoxButton.YesNo:
                    return (box.dialogOutcome == true) ? MessageBoxResult.Yes : MessageBoxResult.No;

                case MessageBoxButton.YesNoCancel:
                    return (box.dialogOutcome == true) ? MessageBoxResult.Yes : (box.cancelled ? MessageBoxResult.Cancel : MessageBoxResult.No);
            }
            return (box.dialogOutcome == true) ? MessageBoxResult.OK : MessageBoxResult.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topMost)
        {
            // Same flow as the overload above, except that Topmost is set when topMost is true;
            // false leaves the Window default.
            HsMessageBox box = new HsMessageBox();
            box.Message = messageBoxText;
            box.Title = caption;
            if (owner == null)
            {
                owner = GetActiveWpfWindow();
            }
            box.Owner = owner;
            if (topMost)
            {
                box.Topmost = true;
            }
            if (owner != null)
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            msgResult = defaultResult;
            msgOption = button;
            msgIcon = icon;
            box.ShowDialog();
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    if (box.dialogOutcome == true)
                    {
                        return MessageBoxResult.OK;
                    }
                    return (box.dialogOutcome == false) ? MessageBoxResult.Cancel : MessageBoxResult.None;

                case MessageBoxButton.YesNo:
                    return (box.dialogOutcome == true) ? MessageBoxResult.Yes : MessageBoxResult.No;

                case MessageBoxButton.YesNoCancel:
                    return (box.dialogOutcome == true) ? MessageBoxResult.Yes : (box.cancelled ? MessageBoxResult.Cancel : MessageBoxResult.No);
            }
            return (box.dialogOutcome == true) ? MessageBoxResult.OK : MessageBoxResult.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topMost, bool isReverseButton)
        {
            HsMessageBox box = new HsMessageBox();
            box.Message = messageBoxText;
            box.Title = caption;
            // Set before ShowDialog so the template can read it when it is applied; the rest of
            // the flow matches the topMost overload.
            box.IsReverseButton = isReverseButton;
            if (owner == null)
            {
                owner = GetActiveWpfWindow();
            }
            box.Owner = owner;
            if (topMost)
            {
                box.Topmost = true;
            }
            if (owner != null)
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            msgResult = defaultResult;
            msgOption = button;
            msgIcon = icon;
            box.ShowDialog();
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    if (box.dialogOutcome == true)
                    {
                        return MessageBoxResult.OK;
                    }
                    return (box.dialogOutcome == false) ? MessageBoxResult.Cancel : MessageBoxResult.None;

                case MessageBoxButton.YesNo:
                    return (box.dialogOutcome == true) ? MessageBoxResult.Yes : MessageBoxResult.No;

                case MessageBoxButton.YesNoCancel:
                    return (box.dialogOutcome == true) ? MessageBoxResult.Yes : (box.cancelled ? MessageBoxResult.Cancel : MessageBoxResult.No);
            }
            return (box.dialogOutcome == true) ? MessageBoxResult.OK : MessageBoxResult.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage)
        {
            // The short exception overloads fill in no owner, an empty caption and the OK button
            // set, then chain onward.
            return ShowException(null, messageBoxText, errormessage, "", MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, bool topMost)
        {
            return ShowException(null, messageBoxText, errormessage, "", MessageBoxButton.OK, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, string caption)
        {
            return ShowException(null, messageBoxText, errormessage, caption, MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, string caption, bool topMost)
        {
            return ShowException(null, messageBoxText, errormessage, caption, MessageBoxButton.OK, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, string caption, MessageBoxButton button)
        {
            return ShowException(null, messageBoxText, errormessage, caption, button);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, string caption, MessageBoxButton button, bool topMost)
        {
            return ShowException(null, messageBoxText, errormessage, caption, button, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(Window owner, string messageBoxText, string errormessage)
        {
            return ShowException(owner, messageBoxText, errormessage, "", MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(Window owner, string messageBoxText, string errormessage, bool topMost)
        {
            return ShowException(owner, messageBoxText, errormessage, "", MessageBoxButton.OK, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(Window owner, string messageBoxText, string errormessage, string caption, MessageBoxButton button)
        {
            // Same default-result choice as in Show: No for YesNo, Cancel for OKCancel and
            // YesNoCancel, and OK for OK.
            MessageBoxResult defaultresult = MessageBoxResult.None;
            switch (button)
            {
                case MessageBoxButton.YesNo:
                    defaultresult = MessageBoxResult.No;
                    break;

                case MessageBoxButton.OK:
                    defaultresult = MessageBoxResult.OK;
                    break;

                case MessageBoxButton.OKCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;

                case MessageBoxButton.YesNoCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;
            }
            return ShowException(owner, messageBoxText, errormessage, caption, button, MessageBoxImage.None, defaultresult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(Window owner, string messageBoxText, string errormessage, string caption, MessageBoxButton button, bool topMost)
        {
            MessageBoxResult defaultresult = MessageBoxResult.None;
            switch (button)
            {
                case MessageBoxButton.YesNo:
                    defaultresult = MessageBoxResult.No;
                    break;

                case MessageBoxButton.OK:
                    defaultresult = MessageBoxResult.OK;
                    break;

                case MessageBoxButton.OKCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;

                case MessageBoxButton.YesNoCancel:
                    defaultresult = MessageBoxResult.Cancel;
                    break;
            }
            return ShowException(owner, messageBoxText, errormessage, caption, button, MessageBoxImage.None, defaultresult, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return ShowException(null, messageBoxText, errormessage, caption, button, icon, defaultResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(string messageBoxText, string errormessage, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topMost)
        {
            return ShowException(null, messageBoxText, errormessage, caption, button, icon, defaultResult, topMost);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(Window owner, string messageBoxText, string errormessage, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            // result receives cancelled inside the UI-thread delegate; mbox is also assigned there
            // and read after Invoke returns.
            bool result = false;
            HsMessageBox mbox = null;
            // The static fields are written on the calling thread before the dispatch, so they are
            // in place before the template is applied on the UI thread.
            msgResult = defaultResult;
            msgOption = button;
            msgIcon = icon;
            // Dispatcher.Invoke runs the delegate on the application's UI thread and blocks the
            // caller until it returns, which here means until the dialog closes. This overload can
            // therefore be called from a worker thread, but it needs a running Application.
            Application.Current.Dispatcher.Invoke(new Action(delegate {
                mbox = CreateExceptionBox();
                mbox.Message = messageBoxText;
                mbox.ErrorMessage = errormessage;
                mbox.Title = caption;
                if (owner == null)
                {
                    // This runs on the UI thread, so GetActiveWindow reports that thread's active
                    // window rather than the caller's.
                    owner = GetActiveWpfWindow();
                }
                mbox.Owner = owner;
                if (owner != null)
                {
                    mbox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                mbox.ShowDialog();
                result = mbox.cancelled;
            }));
            // Same mapping as in Show, except that the YesNoCancel cancel check reads the captured
            // result flag.
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    if (mbox.dialogOutcome == true)
                    {
                        return MessageBoxResult.OK;
                    }
                    return (mbox.dialogOutcome == false) ? MessageBoxResult.Cancel : MessageBoxResult.None;

                case MessageBoxButton.YesNoCancel:
                    return (mbox.dialogOutcome == true) ? MessageBoxResult.Yes : (result ? MessageBoxResult.Cancel : MessageBoxResult.No);

                case MessageBoxButton.YesNo:
                    return (mbox.dialogOutcome == true) ? MessageBoxResult.Yes : MessageBoxResult.No;
            }
            return (mbox.dialogOutcome == true) ? MessageBoxResult.OK : MessageBoxResult.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult ShowException(Window owner, string messageBoxText, string errormessage, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topMost)
        {
            bool result = false;
            HsMessageBox mbox = null;
            msgResult = defaultResult;
            msgOption = button;
            msgIcon = icon;
            // Same as the overload above, with Topmost set when topMost is true.
            Application.Current.Dispatcher.Invoke(new Action(delegate {
                mbox = CreateExceptionBox();
                mbox.Message = messageBoxText;
                mbox.ErrorMessage = errormessage;
                mbox.Title = caption;
                if (owner == null)
                {
                    owner = GetActiveWpfWindow();
                }
                mbox.Owner = owner;
                if (topMost)
                {
                    mbox.Topmost = true;
                }
                if (owner != null)
                {
                    mbox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                mbox.ShowDialog();
                result = mbox.cancelled;
            }));
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    if (mbox.dialogOutcome == true)
                    {
                        return MessageBoxResult.OK;
                    }
                    return (mbox.dialogOutcome == false) ? MessageBoxResult.Cancel : MessageBoxResult.None;

                case MessageBoxButton.YesNoCancel:
                    return (mbox.dialogOutcome == true) ? MessageBoxResult.Yes : (result ? MessageBoxResult.Cancel : MessageBoxResult.No);

                case MessageBoxButton.YesNo:
                    return (mbox.dialogOutcome == true) ? MessageBoxResult.Yes : MessageBoxResult.No;
            }
            return (mbox.dialogOutcome == true) ? MessageBoxResult.OK : MessageBoxResult.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static HsMessageBox CreateExceptionBox()
        {
            // Called on the UI thread inside Dispatcher.Invoke. Setting IsExceptionMode before
            // ShowDialog lets OnApplyTemplate size the window to its content height at width 460.
            HsMessageBox box = new HsMessageBox();
            box.IsExceptionMode = true;
            // Same layout step as HsMessageBox_Loaded: row 1 is fixed at its measured height and
            // row 2 becomes Auto.
            box.Loaded += (s, e) => {
                if (box != null)
                {
                    box.grid = box.GetTemplateChildSafely<Grid>("grid");
                    if (box.grid != null)
                    {
                        box.grid.RowDefinitions[1].Height = new GridLength(box.grid.RowDefinitions[1].ActualHeight);
                        box.grid.RowDefinitions[2].Height = new GridLength();
                    }
                }
            };
            return box;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            FrameworkElement originalSource = e.Source as FrameworkElement;
            // A drag starts only when the clicked element is the title bar named "ControlTemplate"
            // or lies inside it, so clicks on the body do not move the window.
            FrameworkElement element = VisualTreeUtil.VisualTreeFinder.FindParent<FrameworkElement>(originalSource, "ControlTemplate");
            if (element != null)
            {
                // The left button is down here, as DragMove requires; the window then follows the
                // mouse until the button is released.
                base.DragMove();
            }
            // The base handler still runs after any drag, so other listeners still see the event.
            base.OnMouseLeftButtonDown(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // Exception mode is handled here rather than in the constructor because the flag is
            // set after construction: height follows content while width is fixed at 460.
            if (this.IsExceptionMode)
            {
                base.SizeToContent = SizeToContent.Height;
                base.Width = 460.0;
            }
            base.OnApplyTemplate();
            // Order matters: InitializeControlEvents fills the button fields that
            // InitializeControlMode and InitializeResultMode dereference.
            this.InitializeControlEvents();
            this.InitializeControlMode();
            this.InitializeIconMode();
            this.InitializeResultMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Both Enter and Escape close the window without touching dialogOutcome or cancelled,
            // so the box reports the constructor values (false, not cancelled); see the mapping in
            // Show.
            base.OnKeyDown(e);
            if (e.Key == System.Windows.Input.Key.Return)
            {
                base.Close();
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                base.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Only keys the IME handled are checked here. With no IME, ImeProcessedKey is
            // Key.None, so plain Y/N presses do not reach these branches. This path sets
            // DialogResult, and the Y branch also sets dialogOutcome, which is what Show reads.
            if (e.ImeProcessedKey == System.Windows.Input.Key.Y)
            {
                this.dialogOutcome = true;
                // Setting DialogResult on a window opened with ShowDialog closes that window.
                this.DialogResult = true;
                base.Close();
            }
            else if (e.ImeProcessedKey == System.Windows.Input.Key.N)
            {
                // Only DialogResult is set here; dialogOutcome keeps its earlier value, which is
                // false unless a button already changed it.
                this.DialogResult = false;
                base.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // hsbutton1 is the affirmative button in every layout, labelled Confirm or Yes.
            this.dialogOutcome = true;
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Minimizes the dialog without closing it, so ShowDialog keeps blocking.
            base.WindowState = WindowState.Minimized;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            // false without cancelled maps to Cancel for OKCancel and to No for YesNo and
            // YesNoCancel.
            this.dialogOutcome = false;
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            // cancelled is what lets YesNoCancel return Cancel rather than No.
            this.dialogOutcome = false;
            this.cancelled = true;
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            // null together with cancelled maps to None for OKCancel and OK, to No for YesNo, and
            // to Cancel for YesNoCancel.
            this.dialogOutcome = null;
            this.cancelled = true;
            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Window GetActiveWpfWindow()
        {
            // The handle is zero when no window on this thread is active; IsWindow then fails and
            // null is returned.
            IntPtr hWnd = GetActiveWindow();
            if (IsWindow(hWnd))
            {
                // FromHwnd returns null for a window not hosted by WPF, and a root visual that is
                // not a Window makes the cast yield null.
                HwndSource source = HwndSource.FromHwnd(hWnd);
                if (source != null)
                {
                    Window item = source.RootVisual as Window;
                    return item;
                }
            }
            return null;
        }

        public ICommand RowExpanderBtnCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new command object is built on every read. A Border parameter that is Visible
                // becomes Collapsed, while any other state, Hidden included, becomes Visible;
                // other parameter types are ignored.
                return new RelayCommand<object>(delegate (object param) {
                    Border border = param as Border;
                    if (border != null)
                    {
                        border.Visibility = (border.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
                    }
                });
            }
        }

        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string) base.GetValue(TitleProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(TitleProperty, value);
            }
        }

        public string Message
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string) base.GetValue(MessageProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(MessageProperty, value);
            }
        }

        public Brush TitleForeground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush) base.GetValue(TitleForegroundProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(TitleForegroundProperty, value);
            }
        }

        public MessageBoxImage MessageBoxIcon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (MessageBoxImage) base.GetValue(MessageBoxIconProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(MessageBoxIconProperty, value);
            }
        }

        public Style YesButtonStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Style) base.GetValue(YesButtonStyleProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(YesButtonStyleProperty, value);
            }
        }

        public Style NoButtonStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Style) base.GetValue(NoButtonStyleProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(NoButtonStyleProperty, value);
            }
        }

        public Style CancelButtonStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Style) base.GetValue(CancelButtonStyleProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(CancelButtonStyleProperty, value);
            }
        }

        /// <summary>
        /// Selects the error layout; it takes effect only if set before the template is applied, as
        /// CreateExceptionBox does.
        /// </summary>
        [Browsable(true), Description("获取或设置是否是异常类型提示框"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsExceptionMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool) base.GetValue(IsExceptionModeProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(IsExceptionModeProperty, value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced), Description("获取或设置是否是异常类型提示框"), Browsable(true)]
        public bool IsReverseButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool) base.GetValue(IsReverseButtonProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(IsReverseButtonProperty, value);
            }
        }

        /// <summary>
        /// Set by ShowException from its errormessage argument, alongside Message.
        /// </summary>
        public string ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string) base.GetValue(ErrorMessageProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(ErrorMessageProperty, value);
            }
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("获取或设置图标对齐方式")]
        public Dock IconPlacement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Dock) base.GetValue(IconPlacementProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(IconPlacementProperty, value);
            }
        }
    }
}
