/*
 * A WPF button that shows a tile whose template panel slides up and back so a second image area
 * scrolls into view. When the tile is loaded it starts a background thread. That thread sleeps for
 * a fixed or random interval, then posts a call to the UI thread. The call animates the panel's
 * top margin between 0 and minus the tile's height. The thread keeps looping only while the shared
 * mWorker field still refers to it. Unloaded clears that field and the loaded flag, so the loop
 * ends after its current sleep and a later Loaded starts a fresh thread.
 */
using System;

using System.ComponentModel;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Controls.Primitives;

using System.Windows.Media;

using System.Threading;

using System.Windows.Media.Animation;



namespace TORREBEX.WPF.Controls
{

    /// <summary>

    /// 动态磁贴

    /// </summary>
    [TemplatePart(Name = "PART_IcImages", Type = typeof(StackPanel))]
    public class HsTile : Button
    {
        #region 依赖属性 MouseOverBorderBrush

        /// <summary>

        /// 获取或设置鼠标悬停时边框的画刷。

        /// </summary>

        [EditorBrowsable(EditorBrowsableState.Advanced),
        Description("获取或设置鼠标悬停时边框的画刷。"),
        Browsable(true)]

        public Brush MouseOverBorderBrush

        {

            get { return (Brush)GetValue(MouseOverBorderBrushProperty); }

            set { SetValue(MouseOverBorderBrushProperty, value); }

        }



        /// <summary>

        /// 获取或设置鼠标悬停时边框的画刷的依赖属性。

        /// </summary>

        public static readonly DependencyProperty MouseOverBorderBrushProperty =

            DependencyProperty.Register("MouseOverBorderBrush", typeof(Brush), typeof(HsTile), new PropertyMetadata(null));



        #endregion



        #region 依赖属性 Title

        /// <summary>

        /// 获取或设置标题。

        /// </summary>

        [Browsable(true),
        Description("获取或设置标题。"),
        EditorBrowsable(EditorBrowsableState.Advanced)]

        public string Title

        {

            get { return (string)GetValue(TitleProperty); }

            set { SetValue(TitleProperty, value); }

        }



        /// <summary>

        /// 获取或设置标题的依赖属性。

        /// </summary>

        public static readonly DependencyProperty TitleProperty =

            DependencyProperty.Register("Title", typeof(string), typeof(HsTile), new PropertyMetadata(null));



        #endregion



        #region 依赖属性 Count
        /// <summary>
        /// 数字显示
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced),
        Description("数字显示")]
        internal string Count
        {
            get { return (string)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        /// <summary>
        /// 数字显示的依赖属性
        /// </summary>
        internal static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(string), typeof(HsTile), new PropertyMetadata(null));

        #endregion



        #region 依赖属性 TitleFontSize



        /// <summary>

        /// 获取或设置标题元素的字号。

        /// </summary>

        [EditorBrowsable(EditorBrowsableState.Advanced),
        Description("获取或设置标题元素的字号。"),
        Browsable(true)]

        public int TitleFontSize

        {

            // The default of 16 in the registration is an int literal, matching the registered int
            // type that this getter casts to.
            get { return (int)GetValue(TitleFontSizeProperty); }

            set { SetValue(TitleFontSizeProperty, value); }

        }



        /// <summary>
        /// 获取或设置标题元素的字号的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TitleFontSizeProperty =

            DependencyProperty.Register("TitleFontSize", typeof(int), typeof(HsTile), new PropertyMetadata(16));



        #endregion



        #region 依赖属性 DefaultTransImage



        /// <summary>

        /// 获取或设置滚动的默认图片。

        /// </summary>

        [EditorBrowsable(EditorBrowsableState.Advanced),
        Description("获取或设置滚动的默认图片。"),
        Browsable(true)]

        public ImageSource DefaultTransImage

        {

            get { return (ImageSource)GetValue(DefaultTransImageProperty); }

            set { SetValue(DefaultTransImageProperty, value); }

        }



        /// <summary>

        /// 获取或设置滚动的默认图片的依赖属性。

        /// </summary>

        public static readonly DependencyProperty DefaultTransImageProperty =

            DependencyProperty.Register("DefaultTransImage", typeof(ImageSource), typeof(HsTile), new PropertyMetadata(null));



        #endregion



        #region 依赖属性 AttachTransImage



        /// <summary>

        /// 获取或设置滚动的附加图片。

        /// </summary>

        [EditorBrowsable(EditorBrowsableState.Advanced),
        Description("获取或设置滚动的附加图片。"),
        Browsable(true)]

        public ImageSource AttachTransImage

        {

            get { return (ImageSource)GetValue(AttachTransImageProperty); }

            set { SetValue(AttachTransImageProperty, value); }

        }



        /// <summary>

        /// 获取或设置滚动的附加图片的依赖属性。

        /// </summary>

        public static readonly DependencyProperty AttachTransImageProperty =
            DependencyProperty.Register("AttachTransImage", typeof(ImageSource), typeof(HsTile), new PropertyMetadata(null));



        #endregion



        #region 依赖属性 ImgTransDuration



        /// <summary>

        /// 获取或设置图片切换一次的动画持续时间。

        /// </summary>

        [Description("获取或设置图片切换一次的动画持续时间。"),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Advanced)]

        public Duration ImgTransDuration

        {

            // The default registered below is 1.5 seconds: the TimeSpan arguments are days, hours,
            // minutes, seconds = 1 and milliseconds = 500.
            get { return (Duration)GetValue(ImgTransDurationProperty); }

            set { SetValue(ImgTransDurationProperty, value); }

        }



        /// <summary>

        /// 获取或设置图片切换一次的动画持续时间的依赖属性。

        /// </summary>

        public static readonly DependencyProperty ImgTransDurationProperty =

            DependencyProperty.Register("ImgTransDuration", typeof(Duration), typeof(HsTile), new PropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 1, 500))));

        #endregion



        #region 依赖属性 ImgTransInterval

        /// <summary>
        /// 默认滚动间隔
        /// </summary>
        private TimeSpan _intv = new TimeSpan(0, 0, 5);

        /// <summary>
        /// This is a plain CLR property backed by a field, not a dependency property, so it cannot
        /// be bound or styled. Run reads it on the worker thread at the start of every cycle. While
        /// EnableRandomTransInterval is true, which is the default, Run ignores it.
        /// </summary>
        [Description("获取或设置图片切换的时间间隔，默认5秒"),
        EditorBrowsable(EditorBrowsableState.Advanced),
        Browsable(true)]
        public TimeSpan ImgTransInterval
        {
            get { return _intv; }
            set { _intv = value; }
        }



        /// <summary>
        /// 默认产生随机滚动间隔
        /// </summary>
        private bool _isRandomInterval = true;

        /// <summary>
        /// When true, each cycle of Run picks a new random wait of 3000 to 9999 ms instead of using
        /// ImgTransInterval.
        /// </summary>
        [Description("获取或设置一个值指示是否启用图片切换的间隔。"),
        EditorBrowsable(EditorBrowsableState.Advanced),
        Browsable(true)]
        public bool EnableRandomTransInterval
        {
            get { return _isRandomInterval; }
            set { _isRandomInterval = value; }
        }
        #endregion



        #region 注册 Style

        static HsTile()

        {

            // Points the default style key at HsTile so the theme style for this type supplies the
            // template that contains PART_IcImages.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsTile), new FrameworkPropertyMetadata(typeof(HsTile)));

        }



        #endregion



        #region 注册 Template



        /// <summary>
        /// The panel whose top margin Translate animates. It stays null until OnApplyTemplate runs,
        /// and until then Translate does nothing.
        /// </summary>
        private StackPanel icImages; //需要使用的图片容器



        /// <summary>

        /// 在应用模板样式的时候执行。

        /// </summary>

        public override void OnApplyTemplate()

        {

            base.OnApplyTemplate();



            // If the template has no PART_IcImages, the helper returns a new detached StackPanel.
            // Translate then animates an element that is never shown instead of failing.
            icImages = GetTemplateChild<StackPanel>("PART_IcImages");



            // Removing each handler before adding it keeps exactly one subscription even when the
            // template is applied more than once.
            Loaded -= new RoutedEventHandler(HsTile_Loaded);

            Loaded += new RoutedEventHandler(HsTile_Loaded);

            Unloaded -= new RoutedEventHandler(HsTile_Unloaded);

            Unloaded += new RoutedEventHandler(HsTile_Unloaded);

        }



        //是否已加载资源

        private bool mIsLoaded = false;

        //当前轮换线程
        private volatile Thread mWorker;

        void HsTile_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing mWorker is the stop signal: Run compares it with Thread.CurrentThread both
            // in its loop condition and after every sleep.
            mIsLoaded = false;
            mWorker = null;
        }

        void HsTile_Loaded(object sender, RoutedEventArgs e)
        {

            // Loaded can fire again, for example after re-parenting. This flag stops a second
            // worker from starting while one is active.
            if (mIsLoaded) return;

            mIsLoaded = true;



            Thread t = new Thread(new ThreadStart(Run));

            // A background thread does not keep the process alive when the application exits.
            t.IsBackground = true;

            // mWorker is assigned before Start. Otherwise Run's first loop check would not find
            // itself registered and would exit at once.
            mWorker = t;

            t.Start();

        }



        /// <summary>

        /// 轮换一次图片

        /// </summary>

        private void Translate(bool autoTimer)

        {
            if (icImages == null) return;

            if (DefaultTransImage == null || AttachTransImage == null) return;



            double newThickness = 0;

            // Toggles direction. For a tile 150 high, a top of 0 targets -150, and any other top,
            // including a part-way value, targets 0.
            if (icImages.Margin.Top == 0)

            {

                newThickness = -this.ActualHeight;

            }



            ThicknessAnimation th = new ThicknessAnimation();

            // EaseOut circle easing moves fast at first and slows into the end position.
            th.EasingFunction = new CircleEase() { EasingMode = EasingMode.EaseOut };

            th.To = new Thickness(0, newThickness, 0, 0);

            th.Duration = this.ImgTransDuration;

            // With no From value, the animation starts at the current animated margin. By default
            // it holds its final value, so the next call reads the end position in Margin.Top.
            icImages.BeginAnimation(System.Windows.FrameworkElement.MarginProperty, th);

        }

        /// <summary>
        /// The new() constraint is what lets the helper build a fallback instance when the named
        /// part is absent or of another type.
        /// </summary>
        private T GetTemplateChild<T>(string templateChildName) where T : System.Windows.FrameworkElement, new()
        {

            T current = GetTemplateChild(templateChildName) as T;

            if (current == null)

            {

                current = new T();

            }

            return current;

        }

        #endregion



        private void Run()

        {

            // If Unloaded and then Loaded happen during one sleep, mWorker names the new thread,
            // so this old thread exits and only one thread drives the tile.
            while (mWorker == Thread.CurrentThread)

            {

                TimeSpan intv = this.ImgTransInterval;

                if (EnableRandomTransInterval)

                {

                    Random rnd = new Random();

                    // Next's upper bound is exclusive, so the wait is 3000 to 9999 ms.
                    intv = new TimeSpan(0, 0, 0, 0, rnd.Next(3000, 10000));

                }



                // The sleep blocks only this worker thread, never the UI thread.
                Thread.Sleep(intv);

                // Checked again because Unloaded may have cleared mWorker during the sleep.
                // Without this check one more transition would be queued after unloading.
                if (mWorker != Thread.CurrentThread) break;

                // Margin and ActualHeight may only be touched on the UI thread, so Translate runs
                // through the dispatcher. BeginInvoke queues it without making the worker wait.
                this.Dispatcher.BeginInvoke(new Action(NoAutoTimer));

            }

        }



        private void NoAutoTimer()

        {

            // Runs on the UI thread as the dispatcher callback for each timed cycle.
            Translate(true);

        }

    }

}
