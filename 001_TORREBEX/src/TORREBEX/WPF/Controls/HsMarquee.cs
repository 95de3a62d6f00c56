/*
 * Scrolls its content through the control by animating the Margin of the template part
 * PART_Content with a keyframe storyboard, with an optional pause at the centre. OnLoaded calls
 * Init, Init calls BuildStoryBoard, and BuildStoryBoard reads the direction, the timing properties
 * and the current control and content sizes. Init then hooks Completed and begins the storyboard,
 * and OnCompleted raises AnimationEnd and begins it again, so the scroll loops. Once the control
 * is loaded, property changes and size changes rebuild the animation through Init. Hovering the
 * content pauses it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// 字幕
	/// </summary>
	public class HsMarquee : ContentControl
	{
		/// <summary>
		/// Set in OnApplyTemplate. While it is null, BuildStoryBoard creates no animation.
		/// </summary>
		private ContentPresenter contentElement;

		/// <summary>
		/// The current scroll animation. Each rebuild stops the old instance and replaces it with a
		/// new one.
		/// </summary>
		private Storyboard storyboard;

		/// <summary>
		/// True only while Init runs BuildStoryBoard. OnCompleted checks it so that it does not
		/// call Begin in the middle of a rebuild.
		/// </summary>
		private bool isResetStoryboard;

		/// <summary>
		/// 当<see cref="P:Controls.HsMarquee.Direction" />改变时引发。
		/// </summary>
		public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction", typeof(ScrollDirection), typeof(HsMarquee), new UIPropertyMetadata(ScrollDirection.Left, DirectionChanged));

		/// <summary>
		/// 当<see cref="P:Controls.HsMarquee.Duration" />改变时引发。
		/// </summary>
		public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(HsMarquee), new UIPropertyMetadata(TimeSpan.FromSeconds(5.0), DurationChanged));

		/// <summary>
		/// 当<see cref="P:Controls.HsMarquee.Speed" />改变时引发。
		/// </summary>
		public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register("Speed", typeof(int?), typeof(HsMarquee), new PropertyMetadata((PropertyChangedCallback)null));

		/// <summary>
		/// 当<see cref="P:Controls.HsMarquee.IsStopInCenter" />改变时引发。
		/// </summary>
		public static readonly DependencyProperty IsStopInCenterProperty = DependencyProperty.Register("IsStopInCenter", typeof(bool), typeof(HsMarquee), new UIPropertyMetadata(true, IsStopInCenterChanged));

		/// <summary>
		/// 当<see cref="P:Controls.HsMarquee.StopDuration" />改变时引发。
		/// </summary>
		public static readonly DependencyProperty StopDurationProperty = DependencyProperty.Register("StopDuration", typeof(TimeSpan), typeof(HsMarquee), new UIPropertyMetadata(TimeSpan.FromSeconds(1.0), StopDurationChanged));

		/// <summary>
		/// 单次滚动动画结束的路由事件。
		/// </summary>
		public static readonly RoutedEvent AnimationEndEvent = EventManager.RegisterRoutedEvent("AnimationEnd", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HsMarquee));

		/// <summary>
		/// 获取或设置滚动方向。
		/// </summary>
		[Description("获取或设置滚动方向。")]
		public ScrollDirection Direction
		{
			get
			{
				return (ScrollDirection)GetValue(DirectionProperty);
			}
			set
			{
				SetValue(DirectionProperty, value);
			}
		}

		/// <summary>
		/// 滚动方向改变时
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void DirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HsMarquee hsMarquee = d as HsMarquee;
			if (hsMarquee != null)
			{
				// Horizontal scrolls align the content left, so the animated left margin is its
				// offset from the control's left edge. Vertical scrolls align it to the top, so
				// the top margin plays the same role.
				switch (hsMarquee.Direction)
				{
				case ScrollDirection.Left:
					hsMarquee.HorizontalContentAlignment = HorizontalAlignment.Left;
					hsMarquee.VerticalContentAlignment = VerticalAlignment.Center;
					break;
				case ScrollDirection.Right:
					hsMarquee.HorizontalContentAlignment = HorizontalAlignment.Left;
					hsMarquee.VerticalContentAlignment = VerticalAlignment.Center;
					break;
				case ScrollDirection.Up:
					hsMarquee.VerticalContentAlignment = VerticalAlignment.Top;
					hsMarquee.HorizontalContentAlignment = HorizontalAlignment.Center;
					break;
				case ScrollDirection.Down:
					hsMarquee.VerticalContentAlignment = VerticalAlignment.Top;
					hsMarquee.HorizontalContentAlignment = HorizontalAlignment.Center;
					break;
				}
				// Before loading, OnLoaded builds the animation, so only a control that is already
				// loaded rebuilds here.
				if (hsMarquee.IsLoaded)
				{
					hsMarquee.Init();
				}
			}
		}

		/// <summary>
		/// 获取或设置滚动一次的时间。
		/// </summary>
		[Description("获取或设置滚动一次的时间。")]
		public TimeSpan Duration
		{
			get
			{
				return (TimeSpan)GetValue(DurationProperty);
			}
			set
			{
				SetValue(DurationProperty, value);
			}
		}

		/// <summary>
		/// 滚动时间改变时
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void DurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HsMarquee hsMarquee = d as HsMarquee;
			if (hsMarquee != null && hsMarquee.IsLoaded)
			{
				hsMarquee.Init();
			}
		}

		/// <summary>
		/// 获取或设置滚动的速率，（单位：像素/秒）。该值只在大于 0 时起作用。
		/// </summary>
		public int? Speed
		{
			get
			{
				return (int?)GetValue(SpeedProperty);
			}
			set
			{
				SetValue(SpeedProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置一个值，指示滚动到中间是否停留。
		/// </summary>
		[Description("获取或设置一个值，指示滚动到中间是否停留。")]
		public bool IsStopInCenter
		{
			get
			{
				return (bool)GetValue(IsStopInCenterProperty);
			}
			set
			{
				SetValue(IsStopInCenterProperty, value);
			}
		}

		/// <summary>
		/// 当中间是否停留改变时
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void IsStopInCenterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HsMarquee hsMarquee = d as HsMarquee;
			if (hsMarquee != null && hsMarquee.IsLoaded)
			{
				hsMarquee.Init();
			}
		}

		/// <summary>
		/// 获取或设置滚动到中间停留的时间。
		/// </summary>
		[Description("获取或设置滚动到中间停留的时间。")]
		public TimeSpan StopDuration
		{
			get
			{
				return (TimeSpan)GetValue(StopDurationProperty);
			}
			set
			{
				SetValue(StopDurationProperty, value);
			}
		}

		/// <summary>
		/// 当停留时间改变时
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void StopDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HsMarquee hsMarquee = d as HsMarquee;
			if (hsMarquee != null && hsMarquee.IsLoaded)
			{
				hsMarquee.Init();
			}
		}

		/// <summary>
		/// 当单次滚动动画结束时发生。
		/// </summary>
		[Description("当单次滚动动画结束时发生。")]
		public event RoutedEventHandler AnimationEnd
		{
			add
			{
				AddHandler(AnimationEndEvent, value);
			}
			remove
			{
				RemoveHandler(AnimationEndEvent, value);
			}
		}

		/// <summary>
		/// 应用样式
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// If the template has no ContentPresenter named PART_Content, contentElement stays
			// null and no animation is ever built.
			contentElement = (GetTemplateChild("PART_Content") as ContentPresenter);
			if (contentElement != null)
			{
				contentElement.MouseEnter += ContentElementOnMouseEnter;
				contentElement.MouseLeave += ContentElementOnMouseLeave;
			}
		}

		/// <summary>
		/// 鼠标移出时继续滚动动画
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ContentElementOnMouseLeave(object sender, MouseEventArgs e)
		{
			if (storyboard != null)
			{
				// Resume continues from the paused margin instead of starting over.
				storyboard.Resume();
			}
		}

		/// <summary>
		/// 鼠标移入时暂停滚动动画
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ContentElementOnMouseEnter(object sender, MouseEventArgs e)
		{
			if (storyboard != null)
			{
				// While the pointer is over the content, the margin stays where it was when the
				// pointer entered.
				storyboard.Pause();
			}
		}

		/// <summary>
		/// 当内容改变时
		/// </summary>
		/// <param name="oldContent"></param>
		/// <param name="newContent"></param>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);
			// Only content changes made after the template is applied attach the size handler.
			// That handler rebuilds the animation when the presenter's size changes.
			if (contentElement != null)
			{
				contentElement.SizeChanged += ContentElementOnSizeChanged;
			}
		}

		/// <summary>
		/// 当加载时
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Removing the handler means it runs once per instance, so a later Loaded event does
			// not start the animation again.
			Loaded -= OnLoaded;
			if (storyboard == null)
			{
				Init();
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		private void Init()
		{
			// The flag is raised around the rebuild, so OnCompleted skips its restart until the
			// new storyboard exists.
			isResetStoryboard = true;
			BuildStoryBoard();
			isResetStoryboard = false;
			if (storyboard != null)
			{
				storyboard.Completed += OnCompleted;
				if (storyboard != null)
				{
					storyboard.Begin();
				}
			}
		}

		/// <summary>
		/// 获取按速率计算应该滚动的时间
		/// </summary>
		/// <returns></returns>
		public TimeSpan GetDurationBySpeed()
		{
			// Without a Speed value the result is zero. BuildStoryBoard calls this only when Speed
			// is positive.
			if (!Speed.HasValue)
			{
				return TimeSpan.Zero;
			}
			// The travel distance is content size plus control size along the scroll axis, taking
			// the content from fully past one edge to fully past the other. For example, content
			// 200 wide in a control 400 wide at Speed 100 gives 600 / 100 = 6 seconds.
			double num = 0.0;
			switch (Direction)
			{
			case ScrollDirection.Left:
			case ScrollDirection.Right:
				num = contentElement.ActualWidth + ActualWidth;
				break;
			case ScrollDirection.Up:
			case ScrollDirection.Down:
				num = contentElement.ActualHeight + ActualHeight;
				break;
			}
			return TimeSpan.FromSeconds(num / (double)Speed.Value);
		}

		/// <summary>
		/// 构建滚动动画
		/// </summary>
		private void BuildStoryBoard()
		{
			TimeSpan timeSpan = Duration;
			// A positive Speed replaces Duration. A null or non-positive Speed falls back to
			// Duration.
			if (Speed.HasValue && Speed > 0)
			{
				timeSpan = GetDurationBySpeed();
			}
			if (contentElement != null)
			{
				if (storyboard != null)
				{
					storyboard.Stop();
				}
				storyboard = new Storyboard();
				ThicknessAnimationUsingKeyFrames thicknessAnimationUsingKeyFrames = new ThicknessAnimationUsingKeyFrames();
				Storyboard.SetTarget(thicknessAnimationUsingKeyFrames, contentElement);
				// Animating Margin moves the content inside the control without changing the size
				// of either.
				Storyboard.SetTargetProperty(thicknessAnimationUsingKeyFrames, new PropertyPath("Margin", new object[0]));
				// Holds the content's extent along the scroll axis. The vertical cases overwrite
				// it with the content height.
				double actualWidth = contentElement.ActualWidth;
				if (!IsStopInCenter)
				{
					// For Left, the left margin runs from the control width (content just past the
					// right edge) to minus the content width (just past the left edge). The two
					// keyframes carry no easing function, so the motion is linear.
					Thickness thickness = new Thickness(ActualWidth, 0.0, 0.0, 0.0);
					Thickness thickness2 = new Thickness(0.0 - actualWidth, 0.0, 0.0, 0.0);
					switch (Direction)
					{
					case ScrollDirection.Left:
						break;
					case ScrollDirection.Right:
						// Right swaps the start and end offsets of the Left case.
						thickness = new Thickness(0.0 - actualWidth, 0.0, 0.0, 0.0);
						thickness2 = new Thickness(ActualWidth, 0.0, 0.0, 0.0);
						break;
					case ScrollDirection.Up:
						actualWidth = contentElement.ActualHeight;
						// Up moves the top margin from the control height down to minus the
						// content height, and Down reverses this.
						thickness = new Thickness(0.0, ActualHeight, 0.0, 0.0);
						thickness2 = new Thickness(0.0, 0.0 - actualWidth, 0.0, 0.0);
						break;
					case ScrollDirection.Down:
						actualWidth = contentElement.ActualHeight;
						thickness = new Thickness(0.0, 0.0 - actualWidth, 0.0, 0.0);
						thickness2 = new Thickness(0.0, ActualHeight, 0.0, 0.0);
						break;
					}
					thicknessAnimationUsingKeyFrames.KeyFrames.Add(new EasingThicknessKeyFrame(thickness, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0))));
					thicknessAnimationUsingKeyFrames.KeyFrames.Add(new EasingThicknessKeyFrame(thickness2, KeyTime.FromTimeSpan(timeSpan)));
				}
				else
				{
					Thickness thickness3 = new Thickness(ActualWidth, 0.0, 0.0, 0.0);
					// The centre offset puts the content's midpoint at the control's midpoint. For
					// example, with the control 400 wide and the content 100 wide, the frames are
					// 400, 150 and -100. Each half travels 250, so both halves move at the same
					// rate.
					Thickness thickness4 = new Thickness(ActualWidth / 2.0 - actualWidth / 2.0, 0.0, 0.0, 0.0);
					Thickness thickness5 = new Thickness(0.0 - actualWidth, 0.0, 0.0, 0.0);
					switch (Direction)
					{
					case ScrollDirection.Left:
						break;
					case ScrollDirection.Right:
						thickness3 = new Thickness(0.0 - actualWidth, 0.0, 0.0, 0.0);
						thickness4 = new Thickness(ActualWidth / 2.0 - actualWidth / 2.0, 0.0, 0.0, 0.0);
						thickness5 = new Thickness(ActualWidth, 0.0, 0.0, 0.0);
						break;
					case ScrollDirection.Up:
						actualWidth = contentElement.ActualHeight;
						thickness3 = new Thickness(0.0, ActualHeight, 0.0, 0.0);
						thickness4 = new Thickness(0.0, ActualHeight / 2.0 - actualWidth / 2.0, 0.0, 0.0);
						thickness5 = new Thickness(0.0, 0.0 - actualWidth, 0.0, 0.0);
						break;
					case ScrollDirection.Down:
						actualWidth = contentElement.ActualHeight;
						thickness3 = new Thickness(0.0, 0.0 - actualWidth, 0.0, 0.0);
						thickness4 = new Thickness(0.0, ActualHeight / 2.0 - actualWidth / 2.0, 0.0, 0.0);
						thickness5 = new Thickness(0.0, ActualHeight, 0.0, 0.0);
						break;
					}
					thicknessAnimationUsingKeyFrames.KeyFrames.Add(new EasingThicknessKeyFrame(thickness3, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0))));
					// With Duration 5 s and StopDuration 1 s, the keyframe times are 0, 2.5, 3.5
					// and 6 s. Repeating the centre frame holds the content still for
					// StopDuration, so one cycle lasts Duration plus StopDuration.
					thicknessAnimationUsingKeyFrames.KeyFrames.Add(new EasingThicknessKeyFrame(thickness4, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(timeSpan.TotalSeconds / 2.0))));
					thicknessAnimationUsingKeyFrames.KeyFrames.Add(new EasingThicknessKeyFrame(thickness4, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(timeSpan.TotalSeconds / 2.0 + StopDuration.TotalSeconds))));
					thicknessAnimationUsingKeyFrames.KeyFrames.Add(new EasingThicknessKeyFrame(thickness5, KeyTime.FromTimeSpan(timeSpan.Add(StopDuration))));
				}
				// Caps this animation at 20 frames per second.
				thicknessAnimationUsingKeyFrames.SetValue(Timeline.DesiredFrameRateProperty, 20);
				storyboard.Children.Add(thicknessAnimationUsingKeyFrames);
			}
		}

		/// <summary>
		/// 大小改变时重置动画
		/// </summary>
		/// <param name="sizeInfo"></param>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
			// The offsets depend on ActualWidth and ActualHeight, so a loaded control rebuilds
			// whenever its rendered size changes.
			if (IsLoaded)
			{
				Init();
			}
		}

		/// <summary>
		/// 动画结束
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCompleted(object sender, EventArgs e)
		{
			RoutedEventArgs routedEventArgs = new RoutedEventArgs();
			routedEventArgs.RoutedEvent = AnimationEndEvent;
			routedEventArgs.Source = this;
			// The event bubbles, so ancestors can handle AnimationEnd for each finished pass.
			RaiseEvent(routedEventArgs);
			if (!isResetStoryboard && storyboard != null)
			{
				// Begin restarts the same storyboard from its first keyframe, which makes the
				// scroll repeat.
				storyboard.Begin();
			}
		}

		/// <summary>
		/// 控件大小改变时
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ContentElementOnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Rounding both sizes to two decimals keeps changes below 0.005 from rebuilding the
			// animation.
			if (Math.Round(e.NewSize.Height, 2) != Math.Round(e.PreviousSize.Height, 2) || Math.Round(e.NewSize.Width, 2) != Math.Round(e.PreviousSize.Width, 2))
			{
				Init();
			}
		}

		/// <summary>
		/// 初始化 <see cref="T:Controls.HsMarquee" />类。
		/// </summary>
		static HsMarquee()
		{
			// WPF will look up a style keyed by HsMarquee, and that style's template is expected
			// to supply PART_Content.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsMarquee), new FrameworkPropertyMetadata(typeof(HsMarquee)));
		}

		/// <summary>
		/// 初始化 <see cref="T:Controls.HsMarquee" />类的新实例。
		/// </summary>
		public HsMarquee()
		{
			// DirectionChanged runs only when Direction changes, so the constructor sets the
			// alignments for the default Left direction itself.
			base.HorizontalContentAlignment = HorizontalAlignment.Left;
			base.VerticalContentAlignment = VerticalAlignment.Center;
			Loaded += OnLoaded;
		}
	}
}
