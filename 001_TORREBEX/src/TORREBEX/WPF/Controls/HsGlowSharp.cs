/*
 * Shows a template rectangle briefly by animating its Opacity: it fades in, holds, then fades out.
 * Setting IsStartAlive to true plays the sequence, and setting StopGlow to true stops it; both
 * changes go through one shared callback. The storyboard is built the first time it plays and is
 * reused after that. The callback only does anything once the control is initialized, and the
 * rectangle only exists after OnApplyTemplate has found PART_Rect.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Security;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 出彩动画
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [ToolboxItemFilter("TORREBEX.WPF.Controls")]
    [TemplatePart(Name = "PART_Rect", Type = typeof(Rectangle))]
    public class HsGlowSharp : Control
    {
        /// <summary>
        /// The rectangle whose Opacity is animated. It is null until OnApplyTemplate runs, and
        /// stays null if the template has no Rectangle named PART_Rect.
        /// </summary>
        private Rectangle m_Rect;
        /// <summary>
        /// Built on the first play and reused afterwards. The durations are read when it is built,
        /// so later changes to AnimationDuration or AliveDuration do not alter it.
        /// </summary>
        private Storyboard m_Animation;

        /// <summary>
        /// 获取或设置动画持续时间
        /// </summary>
        [Description("获取或设置动画持续时间"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Duration AnimationDuration
        {
            get { return (Duration)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }
        /// <summary>
        /// The default is a zero-length duration, so with the defaults both fades are instant
        /// jumps. Inherits lets an ancestor element supply the value.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register(
                                                                                "AnimationDuration",
                                                                                typeof(Duration), typeof(HsGlowSharp),
                                                                                new FrameworkPropertyMetadata(new Duration(new TimeSpan())
                                                                                , FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 获取或设置 停留时间
        /// </summary>
        [Description("获取或设置 停留时间"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Duration AliveDuration
        {
            get { return (Duration)GetValue(AliveDurationProperty); }
            set { SetValue(AliveDurationProperty, value); }
        }
        /// <summary>
        /// How long the rectangle stays fully visible, from the end of the fade-in to the start of
        /// the fade-out. The default is one second.
        /// </summary>
        public static readonly DependencyProperty AliveDurationProperty = DependencyProperty.Register(
                                                                                "AliveDuration",
                                                                                typeof(Duration), typeof(HsGlowSharp),
                                                                                new FrameworkPropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 1))
                                                                                , FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 获取或设置 停留时间
        /// </summary>
        [Description("获取或设置 停留时间"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsStartAlive
        {
            get { return (bool)GetValue(IsStartAliveProperty); }
            set { SetValue(IsStartAliveProperty, value); }
        }
        /// <summary>
        /// Only a change to true plays the animation. Binding two-way by default lets a bound
        /// source see the value the control holds.
        /// </summary>
        public static readonly DependencyProperty IsStartAliveProperty = DependencyProperty.Register(
                                                                                "IsStartAlive",
                                                                                typeof(bool), typeof(HsGlowSharp),
                                                                                new FrameworkPropertyMetadata(false
                                                                                ,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,OnCausedProperty));

        /// <summary>
        /// 获取或设置 是否强制停止闪动动画
        /// </summary>
        [Description("获取或设置 是否强制停止闪动动画"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool StopGlow
        {
            get { return (bool)GetValue(StopGlowProperty); }
            set { SetValue(StopGlowProperty, value); }
        }
        /// <summary>
        /// Only a change to true acts. Setting it back to false does not restart anything; the next
        /// change of IsStartAlive to true plays the animation again.
        /// </summary>
        public static readonly DependencyProperty StopGlowProperty = DependencyProperty.Register(
                                                                                "StopGlow",
                                                                                typeof(bool), typeof(HsGlowSharp),
                                                                                new FrameworkPropertyMetadata(false
                                                                                , FrameworkPropertyMetadataOptions.Inherits, OnCausedProperty));

        /// <summary>
        /// Changes that arrive before the control is initialized are dropped here and are not
        /// replayed later.
        /// </summary>
        private static void OnCausedProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            HsGlowSharp Glow = sender as HsGlowSharp;
            if (null == Glow) return;
            if (!Glow.IsInitialized) return;
            if (e.Property.Equals(IsStartAliveProperty))
            {
                bool isMove = (bool)e.NewValue;
                Glow.ApplyStartAlive(isMove);
            }
            else if (e.Property.Equals(StopGlowProperty))
            {
                bool isStartAlive = (bool)e.NewValue;
                Glow.SetStopGlow(isStartAlive);
            }
        }

        internal void ApplyStartAlive(bool a)
        {
            // A false value does not stop a running animation. Without the template rectangle,
            // nothing plays.
            if (!a || null == m_Rect) return;
            RunStoryboard();
        }

        internal void SetStopGlow(bool a)
        {
            // Before the first play there is no storyboard, so a true value has nothing to stop.
            if (a && m_Animation != null)
            {
                m_Animation.Stop();
            }
        }


        static HsGlowSharp()
        {
            // Points the default style key at this type, so the theme style for HsGlowSharp is
            // applied; OnApplyTemplate then searches that template for PART_Rect.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsGlowSharp), new FrameworkPropertyMetadata(typeof(HsGlowSharp)));
        }

        /// <summary>
        /// 重新启动播放动画
        /// </summary>
        private void RunStoryboard()
        {
            if (m_Animation == null)
            {
                m_Animation = new Storyboard();

                // Animates Opacity to 1 from its current value over AnimationDuration, starting at
                // time zero.
                DoubleAnimation _DoubleAnimation = new DoubleAnimation(1, AnimationDuration);
                _DoubleAnimation.SetValue(Storyboard.TargetProperty, m_Rect);
                _DoubleAnimation.SetValue(Storyboard.TargetPropertyProperty, new PropertyPath(UIElement.OpacityProperty));
                m_Animation.Children.Add(_DoubleAnimation);
                DoubleAnimation _DoubleAnimation2 = new DoubleAnimation(0, AnimationDuration);
                // The fade-out starts after the fade-in plus the hold. For example, with
                // AnimationDuration 0.5s and AliveDuration 1s, the fade-in runs 0–0.5s, the hold
                // 0.5–1.5s, and the fade-out 1.5–2s, ending at Opacity 0.
                _DoubleAnimation2.BeginTime = AliveDuration.TimeSpan + AnimationDuration.TimeSpan;
                _DoubleAnimation2.SetValue(Storyboard.TargetProperty, m_Rect);
                _DoubleAnimation2.SetValue(Storyboard.TargetPropertyProperty, new PropertyPath(UIElement.OpacityProperty));
                m_Animation.Children.Add(_DoubleAnimation2);
            }
            // Also reached on later plays, which reuse the storyboard that was already built.
            m_Animation.Begin();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // FindName gives null if the part is missing, and the as-cast gives null if it is not
            // a Rectangle; both cases disable playback.
            m_Rect = Template.FindName("PART_Rect", this) as Rectangle;
        }
    }
}
