/*
 * A toast control whose text, colours, styles and type live in dependency properties, and whose
 * lifetime is driven by a timer. The constructor resolves an entrance storyboard and targets it at
 * the control, then plays it once the control is loaded. Show(displayTime) starts a
 * DispatcherTimer. On the tick, or when the template's close button is clicked, OnToastClosing
 * raises the direct routed NotificationClosing event carrying the control, and the subscriber
 * handles the exit animation and removal. NotificationType changes feed NotificationIcon through
 * UpdateNotificationIcon, which runs again after the template is applied.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using static Resources2.StringLookup;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// Its look comes from a default style keyed to this type. The constructor requires a
    /// storyboard resource, and the template may supply a close button part.
    /// </summary>
    public class HsNotificationControl : System.Windows.Controls.ContentControl
    {
        #region private field

        /// <summary>
        /// Created by Show rather than the constructor, so it stays null until Show runs.
        /// </summary>
        private DispatcherTimer _displayTimer;

        /// <summary>
        /// Resolved once in the constructor and bound to this instance. OnLoaded replays it.
        /// </summary>
        private readonly Storyboard _showStoryboard;
        #endregion

        #region public property

        /// <summary>
        /// 通知标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(Nk3zfvvhnc(5958), typeof (string),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置通知标题
        /// </summary>
        public string Title
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        // Read through the property system, so a style or binding can supply the value.
		        // With nothing set it is null.
		        return (string) GetValue(TitleProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        // Sets a local value, which takes precedence over values supplied by the style.
		        SetValue(TitleProperty, value);
		    }
		}

        /// <summary>
        /// 通知内容
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(Nk3zfvvhnc(17168), typeof (string),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置通知内容
        /// </summary>
        public string Message
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        return (string) GetValue(MessageProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(MessageProperty, value);
		    }
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnNotificationTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the callback is attached only to ToastTypeProperty, which is
            // registered on this type.
            var control = (HsNotificationControl) d;
            control.UpdateNotificationIcon();
        }

        /// <summary>
        /// 通知类型
        /// </summary>
        public static readonly DependencyProperty ToastTypeProperty =
            DependencyProperty.Register(Nk3zfvvhnc(5972), typeof (NotificationTypes),
                typeof (HsNotificationControl), new PropertyMetadata(OnNotificationTypeChanged));

        /// <summary>
        /// 获取及设置通知类型
        /// </summary>
        public NotificationTypes NotificationType
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        // The change callback fires only when the effective value actually changes.
		        // Setting the enum's default value therefore leaves the icon untouched until
		        // OnApplyTemplate calls UpdateNotificationIcon.
		        return (NotificationTypes) GetValue(ToastTypeProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(ToastTypeProperty, value);
		    }
		}

        /// <summary>
        /// 标题字号
        /// </summary>
        public static readonly DependencyProperty FontSizeTitleProperty =
            DependencyProperty.Register(Nk3zfvvhnc(5994), typeof (double),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置标题字号
        /// </summary>
        public double FontSizeTitle
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        // No default metadata was given, so this reads 0.0 unless a style or caller sets
		        // it.
		        return (double) GetValue(FontSizeTitleProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(FontSizeTitleProperty, value);
		    }
		}

        /// <summary>
        /// Success Border 背景色
        /// </summary>
        public static readonly DependencyProperty ColourSuccessProperty =
            DependencyProperty.Register(Nk3zfvvhnc(6024), typeof (Brush),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置 Success Border 背景色
        /// </summary>
        public Brush ColourSuccess
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        // Like the other colour properties, this is null unless the style or template sets
		        // a brush.
		        return (Brush) GetValue(ColourSuccessProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(ColourSuccessProperty, value);
		    }
		}

        /// <summary>
        /// Danger Border 背景色
        /// </summary>
        public static readonly DependencyProperty ColourDangerProperty =
            DependencyProperty.Register(Nk3zfvvhnc(6054), typeof (Brush),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置 Danger Border 背景色
        /// </summary>
        public Brush ColourDanger
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        return (Brush) GetValue(ColourDangerProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(ColourDangerProperty, value);
		    }
		}

        /// <summary>
        /// Info Border 背景色
        /// </summary>
        public static readonly DependencyProperty ColourInfoProperty =
            DependencyProperty.Register(Nk3zfvvhnc(6082), typeof (Brush),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置 Info Border 背景色
        /// </summary>
        public Brush ColourInfo
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        return (Brush) GetValue(ColourInfoProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(ColourInfoProperty, value);
		    }
		}

        /// <summary>
        /// Warning Border 背景色
        /// </summary>
        public static readonly DependencyProperty ColourWarningProperty =
            DependencyProperty.Register(Nk3zfvvhnc(6106), typeof (Brush),
                typeof (HsNotificationControl));

        /// <summary>
        /// 获取及设置 Warning Border 背景色
        /// </summary>
        public Brush ColourWarning
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        return (Brush) GetValue(ColourWarningProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(ColourWarningProperty, value);
		    }
		}

        /// <summary>
        /// 通知图标
        /// </summary>
        public static readonly DependencyProperty NotificationIconProperty =
            DependencyProperty.Register(Nk3zfvvhnc(17186), typeof (NotificationTypes),
                typeof (HsNotificationControl), new PropertyMetadata(null));

        /// <summary>
        /// 获取及设置 通知图标
        /// </summary>
        public NotificationTypes NotificationIcon
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        return (NotificationTypes) GetValue(NotificationIconProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(NotificationIconProperty, value);
		    }
		}

        /// <summary>
        /// 标题样式
        /// </summary>
        public static readonly DependencyProperty TitleTextBlockStyleProperty =
            DependencyProperty.Register(Nk3zfvvhnc(6318), typeof (Style),
                typeof (HsNotificationControl), new UIPropertyMetadata(new Style()));

        /// <summary>
        /// 获取及设置 标题样式
        /// </summary>
        public Style TitleTextBlockStyle
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        // The default is a single Style instance created at registration, shared by every
		        // control that does not set its own.
		        return (Style) GetValue(TitleTextBlockStyleProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(TitleTextBlockStyleProperty, value);
		    }
		}

        /// <summary>
        /// 内容样式
        /// </summary>
        public static readonly DependencyProperty MessageTextBlockStyleProperty =
            DependencyProperty.Register(Nk3zfvvhnc(17222), typeof (Style),
                typeof (HsNotificationControl), new UIPropertyMetadata(new Style()));

        /// <summary>
        /// 获取及设置 内容样式
        /// </summary>
        public Style MessageTextBlockStyle
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
		        return (Style) GetValue(MessageTextBlockStyleProperty);
		    }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        SetValue(MessageTextBlockStyleProperty, value);
		    }
		}

        #endregion

        #region 自定义事件

        /// <summary>
        /// 当通知关闭时发生。
        /// </summary>
        public static readonly RoutedEvent NotificationClosingEvent = EventManager.RegisterRoutedEvent(Nk3zfvvhnc(17268),
            RoutingStrategy.Direct, typeof (NotificationClosingEventHandle), typeof (HsNotificationControl));

        /// <summary>
        /// 在发生 NotificationClosingEvent 事件时，将通知控制项关闭事件传达给所有订阅者。
        /// </summary>
        [Description("当通知关闭时发生。")]
        public event NotificationClosingEventHandle NotificationClosing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(NotificationClosingEvent, value);  }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(NotificationClosingEvent,value); }
        }

        /// <summary>
        /// 引发 NotificationClosingEvent 事件。此方法也提供用于 NotificationClosingEvent 的路由行为。
        /// </summary>
        /// <param name="args">包含事件数据的 NotificationClosingEventArgs。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnNotificationClosing(NotificationClosingEventArgs args)
        {
            // RaiseEvent requires RoutedEvent to be set on the args. Source is set to this control
            // before raising.
            args.RoutedEvent = NotificationClosingEvent;
            args.Source = this;
            RaiseEvent(args);
        }
        #endregion

        #region constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static HsNotificationControl()
        {
            // Makes WPF resolve the default style and template by this type, which is where
            // OnApplyTemplate looks for the close button part.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (HsNotificationControl),
                new FrameworkPropertyMetadata(typeof (HsNotificationControl)));
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsNotificationControl()
        {
            // The control has no parent yet, so this lookup can only reach its own,
            // application-level and theme resources. FindResource throws if the key is missing.
            _showStoryboard = FindResource(Nk3zfvvhnc(6388)) as Storyboard;
            // Storyboard animations without an explicit target then apply to this control.
            Storyboard.SetTarget(_showStoryboard, this);
            // Starting the storyboard is deferred until the control is in the visual tree.
            Loaded += OnLoaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again if the control is removed and re-added, which restarts the
            // entrance animation.
            _showStoryboard.Begin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // If the template has no part with this name, or the part is not a ButtonBase, no
            // click handler is attached and only the timer closes the toast.
            var closeButton = GetTemplateChild(Nk3zfvvhnc(6420)) as ButtonBase;
            if (closeButton != null)
            {
                closeButton.Click += OnCloseButtonClick;
            }

            // The icon is recomputed after the base template work, covering a NotificationType
            // that was never changed from its default and so never raised the callback.
            base.OnApplyTemplate();
            UpdateNotificationIcon();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDisplayTimerTick(object sender, EventArgs e)
        {
            // Stopping first keeps this from firing again every interval; the toast closes once
            // per expiry.
            _displayTimer.Stop();
            OnToastClosing();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnToastClosing()
        {
            // The args carry this control so the handler knows which toast to animate and remove.
            var args = new NotificationClosingEventArgs {NotificationControl = this};
            OnNotificationClosing(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateNotificationIcon()
        {
            // Each known type maps to itself, for example Warning gives Warning. Any other value,
            // such as Basic or a number cast to the enum, falls to the default branch and gives
            // Basic.
            switch (NotificationType)
            {
                case NotificationTypes.Success:
                    NotificationIcon = NotificationTypes.Success;
                    break;
                case NotificationTypes.Error:
                    NotificationIcon = NotificationTypes.Error;
                    break;
                case NotificationTypes.Info:
                    NotificationIcon = NotificationTypes.Info;
                    break;
                case NotificationTypes.Warning:
                    NotificationIcon = NotificationTypes.Warning;
                    break;
                default:
                    NotificationIcon = NotificationTypes.Basic;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Show(TimeSpan? displayTime)
        {
            // The default duration is 0 days, 0 hours, 0 minutes, 4 seconds and 500 milliseconds,
            // which is 4.5 seconds.
            displayTime ??= new TimeSpan(0,0,0,4,500);
            // The timer ticks on the dispatcher of the thread that creates it. A negative interval
            // makes the Interval setter throw.
            _displayTimer = new DispatcherTimer {Interval = displayTime.Value};
            // A new timer and handler are created on every call; the tick handler is the only
            // place the timer is stopped.
            _displayTimer.Tick += OnDisplayTimerTick;
            _displayTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Takes the same closing path as timer expiry: raise NotificationClosing and let the
            // subscriber remove the control.
            OnToastClosing();
        }
    }

    /// <summary>
    /// 通知关闭事件的处理方法
    /// </summary>
    public delegate void NotificationClosingEventHandle(object sender, NotificationClosingEventArgs e);

    /// <summary>
    /// Provides data for the NotificationClosing event.
    /// </summary>
    public class NotificationClosingEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The setter is internal, so code outside this assembly cannot fill it. OnToastClosing
        /// sets it to the raising control.
        /// </summary>
        public HsNotificationControl NotificationControl { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
    }
}
