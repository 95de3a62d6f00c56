/*
 * Holds content and exposes glow timing settings for a templated control whose default style is
 * keyed by its own type. Three of its dependency properties are shared with HsGlowSharp through
 * AddOwner, with metadata marked Inherits so that values set on an ancestor flow down the element
 * tree. IsStartAlive and ContentMargin are registered here, and the wrapper properties only read
 * and write these values.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System;
namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// Polygon 发光特效
    /// </summary>
    [ToolboxItem(false)]
    [System.ComponentModel.DesignTimeVisible(false)]
    [System.ComponentModel.ToolboxItemFilter("TORREBEX.WPF.Controls")]
    public class HsGlowContent : ContentControl
    {
        /// <summary>
        /// These fields are assigned in the static constructor rather than inline.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty;
        public static readonly DependencyProperty AliveDurationProperty;
        public static readonly DependencyProperty IsStartAliveProperty;
        public static readonly DependencyProperty StopGlowProperty;
        public static readonly DependencyProperty ContentMarginProperty;

        /// <summary>
        /// 静态构造方法
        /// </summary>
        static HsGlowContent()
        {
            // AddOwner keeps HsGlowSharp's property identity, so a value set through either type
            // is the same property. This metadata gives HsGlowContent a zero duration by default.
            AnimationDurationProperty = HsGlowSharp.AnimationDurationProperty.AddOwner(typeof(HsGlowContent), new FrameworkPropertyMetadata(new Duration(TimeSpan.Zero), FrameworkPropertyMetadataOptions.Inherits));
            // For HsGlowContent, the default here is one second.
            AliveDurationProperty = HsGlowSharp.AliveDurationProperty.AddOwner(typeof(HsGlowContent), new FrameworkPropertyMetadata(new Duration(TimeSpan.FromSeconds(1)), FrameworkPropertyMetadataOptions.Inherits));

            // BindsTwoWayByDefault makes a binding that has no explicit Mode push changes from
            // this control back to its source.
            IsStartAliveProperty = DependencyProperty.Register("IsStartAlive", typeof(bool), typeof(HsGlowContent), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            StopGlowProperty = HsGlowSharp.StopGlowProperty.AddOwner(typeof(HsGlowContent), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
            ContentMarginProperty = DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(HsGlowContent), new UIPropertyMetadata(new Thickness(0)));
            // Keys the default style to HsGlowContent so the control does not take
            // ContentControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsGlowContent), new FrameworkPropertyMetadata(typeof(HsGlowContent)));

        }

        /// <summary>
        /// 动画持续时间
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置动画持续时间")]
        public Duration AnimationDuration
        {
            get { return (Duration)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }

        /// <summary>
        /// 停留时间
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置 停留时间")]
        public Duration AliveDuration
        {
            get { return (Duration)GetValue(AliveDurationProperty); }
            set { SetValue(AliveDurationProperty, value); }
        }


        /// <summary>
        /// 是否开始停留
        /// </summary>
        [Browsable(true), Description("获取或设置 停留时间"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsStartAlive
        {
            // Returns whichever value was written last, either locally or back through a two-way
            // binding.
            get { return (bool)GetValue(IsStartAliveProperty); }
            set { SetValue(IsStartAliveProperty, value); }
        }

        /// <summary>
        /// 是否强制停止闪动动画
        /// </summary>
        [Browsable(true), Description("获取或设置 是否强制停止闪动动画"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool StopGlow
        {
            get { return (bool)GetValue(StopGlowProperty); }
            set { SetValue(StopGlowProperty, value); }
        }

        /// <summary>
        /// 内容边距
        /// </summary>
        [Browsable(true), Description("获取或设置 内容边距"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness ContentMargin
        {
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }


        #region Dependency Properties


        private static void IsStartAlivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // The as cast yields null for any object that is not an HsGlowSharp, and the method
            // then returns without further work.
            HsGlowSharp ctrl = d as HsGlowSharp;
            if (ctrl == null) return;

            if (!ctrl.IsInitialized)
            {
            }
        }
        #endregion


    }
}
