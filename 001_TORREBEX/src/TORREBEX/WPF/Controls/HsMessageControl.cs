using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// Content control for one notice; MessageType picks the icon, and the template is expected to
    /// pick the matching background and border brushes.
    /// </summary>
    public class HsMessageControl : ContentControl
    {
        #region Fields
        /// <summary>
        /// Created anew by each call to Show and stopped on its first tick, so the timed close
        /// fires at most once per Show.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Looked up by resource key in the constructor and started when the control is loaded.
        /// </summary>
        private Storyboard _storyboard;
        #endregion

        #region Dependecy Properties
        /// <summary>
        ///     Identifies the <see cref="MessageClosing" /> routed event.
        /// </summary>
        public static readonly RoutedEvent MessageClosingEvent = EventManager.RegisterRoutedEvent("MessageClosing", RoutingStrategy.Direct,
                typeof(MessageClosingEventHandle), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="Title" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="MessageType" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ToastTypeProperty = DependencyProperty.Register("MessageType", typeof(MessageTypes),
                typeof(HsMessageControl),
                new PropertyMetadata(OnMessageTypeChanged));

        /// <summary>
        ///     Identifies the <see cref="FontSizeTitle" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty FontSizeTitleProperty = DependencyProperty.Register("FontSizeTitle", typeof(double), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="ColourSuccess" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColourSuccessProperty = DependencyProperty.Register("ColourSuccess", typeof(Brush), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="ColourDanger" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColourDangerProperty = DependencyProperty.Register("ColourDanger", typeof(Brush), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="ColourInfo" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColourInfoProperty = DependencyProperty.Register("ColourInfo", typeof(Brush), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="ColourWarning" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColourWarningProperty = DependencyProperty.Register("ColourWarning", typeof(Brush), typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="MessageIcon" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty MessageIconProperty = DependencyProperty.Register("MessageIcon", typeof(MessageTypes),
                typeof(HsMessageControl),
                new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        ///     Identifies the <see cref="BorderColourSuccess" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderColourSuccessProperty = DependencyProperty.Register("BorderColourSuccess", typeof(Brush),
                typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="BorderColourDanger" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderColourDangerProperty = DependencyProperty.Register("BorderColourDanger", typeof(Brush),
                typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="BorderColourInfo" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderColourInfoProperty = DependencyProperty.Register("BorderColourInfo", typeof(Brush),
                typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="BorderColourWarning" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderColourWarningProperty = DependencyProperty.Register("BorderColourWarning", typeof(Brush),
                typeof(HsMessageControl));

        /// <summary>
        ///     Identifies the <see cref="TitleTextBlockStyle" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleTextBlockStyleProperty = DependencyProperty.Register(
                "TitleTextBlockStyle", typeof(Style),
                typeof(HsMessageControl),
                new UIPropertyMetadata(new Style()));

        /// <summary>
        ///     The title of the toast.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        ///     The toast type. This determines which colour the toast will be.
        /// </summary>
        public MessageTypes MessageType
        {
            get { return (MessageTypes)GetValue(ToastTypeProperty); }
            set { SetValue(ToastTypeProperty, value); }
        }

        /// <summary>
        /// Every change of MessageType copies the new value into MessageIcon, so the icon never
        /// lags the type once a change has happened.
        /// </summary>
        private static void OnMessageTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var toastControl = (HsMessageControl)d;
            // This is not raised for a control that keeps the default MessageType, so
            // OnApplyTemplate calls SetIcon as well.
            toastControl.SetIcon();
        }

        /// <summary>
        ///     The title's font size.
        /// </summary>
        public double FontSizeTitle
        {
            get { return (double)GetValue(FontSizeTitleProperty); }
            set { SetValue(FontSizeTitleProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Success" /> toast backgrond colour.
        /// </summary>
        public Brush ColourSuccess
        {
            get { return (Brush)GetValue(ColourSuccessProperty); }
            set { SetValue(ColourSuccessProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Error" /> toast background colour.
        /// </summary>
        public Brush ColourDanger
        {
            get { return (Brush)GetValue(ColourDangerProperty); }
            set { SetValue(ColourDangerProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Info" /> toast background colour.
        /// </summary>
        public Brush ColourInfo
        {
            get { return (Brush)GetValue(ColourInfoProperty); }
            set { SetValue(ColourInfoProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Warning" /> toast background colour.
        /// </summary>
        public Brush ColourWarning
        {
            get { return (Brush)GetValue(ColourWarningProperty); }
            set { SetValue(ColourWarningProperty, value); }
        }

        /// <summary>
        ///     Automatically set by <see cref="MessageType" /> to display a relevant icon to the user.
        /// </summary>
        public MessageTypes MessageIcon
        {
            get { return (MessageTypes)GetValue(MessageIconProperty); }
            set { SetValue(MessageIconProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Success" /> toast border colour.
        /// </summary>
        public Brush BorderColourSuccess
        {
            get { return (Brush)GetValue(BorderColourSuccessProperty); }
            set { SetValue(BorderColourSuccessProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Error" /> toast border colour.
        /// </summary>
        public Brush BorderColourDanger
        {
            get { return (Brush)GetValue(BorderColourDangerProperty); }
            set { SetValue(BorderColourDangerProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Info" /> toast border colour.
        /// </summary>
        public Brush BorderColourInfo
        {
            get { return (Brush)GetValue(BorderColourInfoProperty); }
            set { SetValue(BorderColourInfoProperty, value); }
        }

        /// <summary>
        ///     The <see cref="MessageTypes.Warning" /> toast border colour.
        /// </summary>
        public Brush BorderColourWarning
        {
            get { return (Brush)GetValue(BorderColourWarningProperty); }
            set { SetValue(BorderColourWarningProperty, value); }
        }

        /// <summary>
        ///     Dependancy property for the title's Text Style
        /// </summary>
        public Style TitleTextBlockStyle
        {
            get { return (Style)GetValue(TitleTextBlockStyleProperty); }
            set { SetValue(TitleTextBlockStyleProperty, value); }
        }
        #endregion

        /// <summary>
        ///     Occurs when the toast controller closes.
        /// </summary>
        [System.ComponentModel.Description("当通知关闭时发生。")]
        public event MessageClosingEventHandle MessageClosing
        {
            add { AddHandler(MessageClosingEvent, value); }
            remove { RemoveHandler(MessageClosingEvent, value); }
        }

        /// <summary>
        ///     A routed event raised when the message is cleared.
        /// </summary>
        /// <param name="args">A <see cref="MessageClosingEventArgs" /> containing event data.</param>
        protected virtual void OnMessageClosing(MessageClosingEventArgs args)
        {
            // The event and source are stamped here, so callers building the args only need to
            // fill MessageControl.
            args.RoutedEvent = MessageClosingEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        /// <summary>
        /// Points the default style key at this type so the theme style for HsMessageControl
        /// supplies the template.
        /// </summary>
        static HsMessageControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsMessageControl), new FrameworkPropertyMetadata(typeof(HsMessageControl)));
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public HsMessageControl()
        {
            // FindResource throws if no resource named "Moo" can be found from here, so
            // constructing the control fails when that resource is not reachable.
            this._storyboard = this.FindResource("Moo") as Storyboard;
            // The storyboard is aimed at this control itself, so its animations run against this
            // instance's properties.
            Storyboard.SetTarget(_storyboard, this);
            // The storyboard is started on Loaded rather than here because the control is not yet
            // in a visual tree.
            Loaded += OnLoaded;
        }

        /// <summary>
        ///     Starts the storyboard once the control is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once if the control is removed and added again, which
            // restarts the storyboard each time.
            _storyboard.Begin();
        }

        /// <summary>
        ///     When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call
        ///     <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element
        ///     displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // This check is always true; the handler is attached on every template application.
            if (this != null)
            {
                // Each call to OnApplyTemplate attaches another handler, so a control whose
                // template is applied twice raises MessageClosing twice per click.
                this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Command_Clicked);
            }

            // SetIcon runs after the base call so MessageIcon is set even when MessageType was
            // never changed from its default.
            base.OnApplyTemplate();
            SetIcon();
        }

        /// <summary>
        ///     Closes the display after <see cref="Show" />.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before raising the event, so a slow handler cannot cause a
            // second tick and a second close.
            _timer.Stop();
            OnToastClosing();
        }

        /// <summary>
        ///     Raises the <see cref="MessageClosing" /> event.
        /// </summary>
        protected void OnToastClosing()
        {
            // MessageControl has an internal setter, so only this assembly fills it; handlers use
            // it to know which notice to remove.
            var args = new MessageClosingEventArgs { MessageControl = this };
            OnMessageClosing(args);
        }

        /// <summary>
        ///     Sets the icon for the control.
        /// </summary>
        private void SetIcon()
        {
            // Types not listed here leave MessageIcon unchanged.
            switch (MessageType)
            {
                case MessageTypes.Success:
                    MessageIcon = MessageTypes.Success;
                    break;
                case MessageTypes.Error:
                    MessageIcon = MessageTypes.Error;
                    break;
                case MessageTypes.Info:
                    MessageIcon = MessageTypes.Info;
                    break;
                case MessageTypes.Warning:
                    MessageIcon = MessageTypes.Warning;
                    break;
            }
        }

        /// <summary>
        ///     Shows the control for the given time, after which it closes.
        /// </summary>
        /// <param name="displayTime">
        ///     The time the toast control will appear on screen. The default value is two seconds.
        /// </param>
        public void Show(TimeSpan? displayTime = null)
        {
            // A null argument falls back to two seconds; zero or negative spans go straight to
            // DispatcherTimer, which rejects negative intervals.
            if (displayTime == null) displayTime = new TimeSpan(0, 0, 2);
            // A second call makes a new timer without stopping the earlier one, so both can tick
            // and each raises MessageClosing.
            _timer = new DispatcherTimer { Interval = displayTime.Value };
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        /// <summary>
        ///     Occurs when the user clicks on the control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        private void Command_Clicked(object sender, MouseButtonEventArgs e)
        {
            // A click raises MessageClosing without stopping the timer, so the timed close can
            // still fire later unless the handler removes the control.
            OnToastClosing();
        }
    }

    /// <summary>
    /// 消息关闭事件的处理方法
    /// </summary>
    public delegate void MessageClosingEventHandle(object sender, MessageClosingEventArgs e);

    /// <summary>
    ///     Event data for the <see cref="HsMessageControl.MessageClosing" /> event.
    /// </summary>
    public class MessageClosingEventArgs : RoutedEventArgs
    {
        public MessageClosingEventArgs()
        {        }

        /// <summary>
        ///     Gets the <see cref="HsMessageControl" />.
        /// </summary>
        public HsMessageControl MessageControl { get; internal set; }
    }
}
