/*
 * Runs a staggered pulse animation over the Shape children of a templated Grid named PART_Root,
 * for use as a busy indicator. The template part is looked up from OnApplyTemplate and from the
 * first Loaded event, and the setup runs only for whichever call first finds it. The setup gives
 * each shape its starting size and builds one repeating Storyboard that grows and shrinks each
 * shape in turn. IsInMotion starts or stops that Storyboard once it exists, and its value at build
 * time decides whether the animation starts at once. The size, timing and motion-type properties
 * are read only while the Storyboard is built, so later changes to them are not picked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.ComponentModel;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 流水控件
    /// </summary>
    [TemplatePart(Name = "PART_Root", Type = typeof(Grid))]
    public class HsProcessWait : Control
    {
        /// <summary>
        /// Set by the first Loaded event so that a later Loaded, such as after the control is
        /// removed from the tree and added back, does not repeat the setup.
        /// </summary>
        private bool _Inited = false;
        /// <summary>
        /// Template root whose Shape children are animated; once it is non-null,
        /// ApplyTemplateHelper returns at once, so the animation is built at most once per control
        /// instance.
        /// </summary>
        private Grid _Root = null;
        /// <summary>
        /// Repeating Storyboard built by SetAnimaiton; while it is null, SetMotionRunning does
        /// nothing.
        /// </summary>
        private Storyboard _MoveSb = null;

        #region 依赖属性

        /// <summary>
        /// 最小尺寸的 依赖属性
        /// </summary>
        public static readonly DependencyProperty SharpMinSizeProperty = DependencyProperty.Register("SharpMinSize", typeof(Size), typeof(HsProcessWait), new FrameworkPropertyMetadata(new Size(5, 5)));
        /// <summary>
        /// 最大尺寸的 依赖属性
        /// </summary>
        public static readonly DependencyProperty SharpMaxSizeProperty = DependencyProperty.Register("SharpMaxSize", typeof(Size), typeof(HsProcessWait), new FrameworkPropertyMetadata(new Size(10, 10)));
        /// <summary>
        /// 单元形状混动的动画持续时间的 依赖属性
        /// </summary>
        public static readonly DependencyProperty SizeDurationProperty = DependencyProperty.Register("SizeDuration", typeof(Duration), typeof(HsProcessWait), new PropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 0, 200))));
        /// <summary>
        /// 每个下一个节拍形状的间隔的 依赖属性
        /// </summary>
        public static readonly DependencyProperty BeatIntervalProperty = DependencyProperty.Register("BeatInterval", typeof(TimeSpan), typeof(HsProcessWait), new PropertyMetadata(new TimeSpan(0, 0, 0, 0, 150)));
        /// <summary>
        /// 单元形状变化类型的 依赖属性
        /// </summary>
        public static readonly DependencyProperty MotionTypeProperty = DependencyProperty.Register("MotionType", typeof(EnumMotionType), typeof(HsProcessWait), new PropertyMetadata(EnumMotionType.BlowUp));
        /// <summary>
        /// 是否运行的 依赖属性
        /// </summary>
        public static readonly DependencyProperty IsInMotionProperty = DependencyProperty.Register("IsInMotion", typeof(bool), typeof(HsProcessWait), new PropertyMetadata(true, IsInMotionPropertyChangedCallback));
        #endregion

        static HsProcessWait()
        {
            // Points the default style key at this type so the control takes its template from the
            // theme style keyed by HsProcessWait.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsProcessWait), new FrameworkPropertyMetadata(typeof(HsProcessWait)));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public HsProcessWait()
        {
            this.Loaded += OnControlLoaded;
        }

        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            if (this._Inited)
                return;


            this._Inited = true;
            // Both this handler and OnApplyTemplate reach ApplyTemplateHelper; its _Root check
            // keeps the second call from building a second Storyboard.
            this.ApplyTemplateHelper();
        }

        private IEnumerable<Shape> GetChildren()
        {
            // Walks the root's direct children lazily and skips anything that is not a Shape;
            // _Root must already be set. The Grid's child order is also the order in which the
            // shapes pulse.
            foreach (var item in _Root.Children)
            {
                if (item is Shape)
                    yield return (Shape)item;
            }
        }

        /// <summary>
        /// 声明呈现时
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyTemplateHelper();
        }

        /// <summary>
        /// 应用样式时 
        /// </summary>
        private void ApplyTemplateHelper()
        {
            if (_Root != null)
                return;

            // If the part is missing or is not a Grid, _Root stays null, so a later call from
            // Loaded or OnApplyTemplate tries again.
            _Root = this.Template.FindName("PART_Root", this) as Grid;
            if (_Root == null)
                return;

            // Each shape starts at the size its animation begins from: SharpMinSize for BlowUp and
            // SharpMaxSize for any other motion type, so the first beat does not jump.
            foreach (var item in GetChildren())
            {
                item.Width = MotionType == EnumMotionType.BlowUp ? SharpMinSize.Width : SharpMaxSize.Width;
                item.Height = MotionType == EnumMotionType.BlowUp ? SharpMinSize.Height : SharpMaxSize.Height;
            }

            SetAnimaiton();
        }

        #region 属性
        /// <summary>
        /// 获取或设置 单元形状最小尺寸
        /// </summary>
        [Description("获取或设置 单元形状最小尺寸")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Size SharpMinSize
        {
            get { return (Size)GetValue(SharpMinSizeProperty); }
            set { SetValue(SharpMinSizeProperty, value); }
        }

        /// <summary>
        /// 获取或设置 单元形状最大尺寸
        /// </summary>
        [Description("获取或设置 单元形状最大尺寸")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Size SharpMaxSize
        {
            get { return (Size)GetValue(SharpMaxSizeProperty); }
            set { SetValue(SharpMaxSizeProperty, value); }
        }

        /// <summary>
        /// 获取或设置 单元形状尺寸变化过程时间
        /// </summary>
        [Description("获取或设置 单元形状尺寸变化过程时间")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Duration SizeDuration
        {
            get { return (Duration)GetValue(SizeDurationProperty); }
            set { SetValue(SizeDurationProperty, value); }
        }

        /// <summary>
        /// 获取或设置 单元形状尺寸变化过程时间
        /// 每个下一个节拍形状的间隔
        /// </summary>
        [Description("获取或设置 单元形状尺寸变化过程时间")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TimeSpan BeatInterval
        {
            get { return (TimeSpan)GetValue(BeatIntervalProperty); }
            set { SetValue(BeatIntervalProperty, value); }
        }

        /// <summary>
        /// 获取或设置 单元形状变化方式
        /// </summary>
        [Description("获取或设置 单元形状变化方式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public EnumMotionType MotionType
        {
            get { return (EnumMotionType)GetValue(MotionTypeProperty); }
            set { SetValue(MotionTypeProperty, value); }
        }

        /// <summary>
        /// 获取或设置 是否运行
        /// </summary>
        [Description("获取或设置 是否运行")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsInMotion
        {
            get { return (bool)GetValue(IsInMotionProperty); }
            set { SetValue(IsInMotionProperty, value); }
        }


        private static void IsInMotionPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsProcessWait hpw = d as HsProcessWait;
            if (hpw == null)
                return;

            // Changes made while the control is still initializing are ignored. SetAnimaiton
            // starts the storyboard itself, if IsInMotion, once the template is applied.
            if (!hpw.IsInitialized)
                return;

            // Only IsInMotion registers this callback, and the new value is passed straight to
            // SetMotionRunning.
            if (e.Property.Equals(IsInMotionProperty))
            {
                var valueNew = (bool)e.NewValue;
                hpw.SetMotionRunning(valueNew);
            }
        }

        internal void SetMotionRunning(bool isInMotion)
        {
            if (this._MoveSb == null)
                return;

            // Begin restarts the Storyboard from the start instead of resuming it. Stop drops the
            // animated values, so the shapes return to the width and height set in
            // ApplyTemplateHelper.
            if (isInMotion)
                this._MoveSb.Begin();
            else
                this._MoveSb.Stop();
        }

        #endregion

        /// <summary>
        /// 应用 动画
        /// </summary>
        private void SetAnimaiton()
        {
            // All shapes share one Storyboard that repeats forever, so the whole sequence loops as
            // a unit rather than each shape on its own.
            this._MoveSb = new Storyboard();
            this._MoveSb.RepeatBehavior = RepeatBehavior.Forever;

            var shapes = GetChildren().ToList();
            // The first shape waits one BeatInterval, and each later shape starts one BeatInterval
            // after the one before it.
            var beginTime = this.BeatInterval;

            for (int i = 0; i < shapes.Count; i++)
            {
                var shp = shapes[i];

                var sizeStart = MotionType == EnumMotionType.BlowUp ? SharpMinSize : SharpMaxSize;
                var sizeEnd = MotionType == EnumMotionType.BlowUp ? SharpMaxSize : SharpMinSize;
                // The width and height animations of a shape share this one easing instance.
                CircleEase easing = new CircleEase() { EasingMode = EasingMode.EaseOut };

                DoubleAnimation da = new DoubleAnimation(sizeStart.Width, sizeEnd.Width, this.SizeDuration);
                da.EasingFunction = easing;
                // With AutoReverse, each animation runs from start to end and back again, which
                // takes twice SizeDuration. With the defaults (150 ms beat, 200 ms duration) and
                // three shapes, the shapes start at 150, 300 and 450 ms, and each cycle ends at
                // 450 + 400 = 850 ms before it repeats.
                da.AutoReverse = true;
                da.BeginTime = beginTime;
                Storyboard.SetTarget(da, shp);
                Storyboard.SetTargetProperty(da, new PropertyPath(Shape.WidthProperty));
                this._MoveSb.Children.Add(da);

                da = new DoubleAnimation(sizeStart.Height, sizeEnd.Height, this.SizeDuration);
                da.EasingFunction = easing;
                da.AutoReverse = true;
                da.BeginTime = beginTime;
                Storyboard.SetTarget(da, shp);
                Storyboard.SetTargetProperty(da, new PropertyPath(Shape.HeightProperty));
                this._MoveSb.Children.Add(da);

                beginTime = beginTime.Add(this.BeatInterval);
            }

            // The animation starts only if IsInMotion is already true; otherwise it waits for the
            // property callback to call SetMotionRunning(true).
            if (this.IsInMotion)
                this._MoveSb.Begin();
        }


    }
}
