/*
 * Holds item appearance settings for a ListBox subclass: selected and hover brushes for background
 * and foreground, an item margin, an item horizontal alignment and a flag for bold checked items.
 * Each setting is a dependency property with a CLR wrapper that only calls GetValue or SetValue.
 * None of them has a change callback, and the class itself never reads them, so they take effect
 * only where a style or template binds to them. The static constructor points the default style
 * key at this type, so WPF looks for a style keyed by HsListBox rather than using ListBox's.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// 列表框
	/// </summary>
	public class HsListBox : ListBox, IItemsControl
	{
		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.ItemSelectedBackgroundBrush" />改变时引发
		/// </summary>
		public static readonly DependencyProperty ItemSelectedBackgroundBrushProperty = DependencyProperty.Register("ItemSelectedBackgroundBrush", typeof(SolidColorBrush), typeof(HsListBox), new UIPropertyMetadata(null));

		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.ItemMouseOverBackgroundBrush" />改变时引发
		/// </summary>
		public static readonly DependencyProperty ItemMouseOverBackgroundBrushProperty = DependencyProperty.Register("ItemMouseOverBackgroundBrush", typeof(SolidColorBrush), typeof(HsListBox), new UIPropertyMetadata(null));

		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.ItemSelectedForegroundBrush" />改变时引发
		/// </summary>
		public static readonly DependencyProperty ItemSelectedForegroundBrushProperty = DependencyProperty.Register("ItemSelectedForegroundBrush", typeof(SolidColorBrush), typeof(HsListBox), new UIPropertyMetadata(null));

		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.ItemMouseOverForegroundBrush" />改变时引发
		/// </summary>
		public static readonly DependencyProperty ItemMouseOverForegroundBrushProperty = DependencyProperty.Register("ItemMouseOverForegroundBrush", typeof(SolidColorBrush), typeof(HsListBox), new UIPropertyMetadata(null));

		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.ItemMargin" />改变时引发
		/// </summary>
		public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register("ItemMargin", typeof(Thickness), typeof(HsListBox), new UIPropertyMetadata(new Thickness(0.0, 5.0, 0.0, 5.0)));

		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.ItemHorizontalAlignment" />改变时引发
		/// </summary>
		public static readonly DependencyProperty ItemHorizontalAlignmentProperty = DependencyProperty.Register("ItemHorizontalAlignment", typeof(HorizontalAlignment), typeof(HsListBox), new UIPropertyMetadata(HorizontalAlignment.Left));

		/// <summary>
		/// 当<see cref="P:Controls.HsListBox.IsCheckedItemBold" />改变时引发
		/// </summary>
		public static readonly DependencyProperty IsCheckedItemBoldProperty = DependencyProperty.Register("IsCheckedItemBold", typeof(bool), typeof(HsListBox), new UIPropertyMetadata(false));

		/// <summary>
		/// 获取或设置选中项背景的画刷。
		/// </summary>
		[Browsable(true)]
		[Description("获取或设置选中项背景的画刷。")]
		public SolidColorBrush ItemSelectedBackgroundBrush
		{
			get
			{
				// The brush properties default to null in their metadata, so this returns null
				// until a brush is assigned or a style supplies one.
				return (SolidColorBrush)GetValue(ItemSelectedBackgroundBrushProperty);
			}
			set
			{
				// SetValue stores a local value, and in WPF's value precedence a local value
				// overrides one set by a style setter.
				SetValue(ItemSelectedBackgroundBrushProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置鼠标悬停时项背景的画刷。
		/// </summary>
		[Browsable(true)]
		[Description("获取或设置鼠标悬停时项背景的画刷。")]
		public SolidColorBrush ItemMouseOverBackgroundBrush
		{
			get
			{
				return (SolidColorBrush)GetValue(ItemMouseOverBackgroundBrushProperty);
			}
			set
			{
				SetValue(ItemMouseOverBackgroundBrushProperty, value);
			}
		}

		/// <summary>
		/// 项选中前景色
		/// </summary>
		[Browsable(true)]
		[Description("项选中前景色")]
		public SolidColorBrush ItemSelectedForegroundBrush
		{
			get
			{
				return (SolidColorBrush)GetValue(ItemSelectedForegroundBrushProperty);
			}
			set
			{
				SetValue(ItemSelectedForegroundBrushProperty, value);
			}
		}

		/// <summary>
		/// 项鼠标进入时前景色
		/// </summary>
		[Browsable(true)]
		[Description("项鼠标进入时前景色")]
		public SolidColorBrush ItemMouseOverForegroundBrush
		{
			get
			{
				// No change callback is registered for this brush, so assigning it runs no code in
				// this class.
				return (SolidColorBrush)GetValue(ItemMouseOverForegroundBrushProperty);
			}
			set
			{
				SetValue(ItemMouseOverForegroundBrushProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置项内容的边距
		/// </summary>
		[Browsable(true)]
		[Description("获取或设置项内容的边距")]
		public Thickness ItemMargin
		{
			get
			{
				// Unless set, this returns the metadata default, which has 5 above and 5 below and
				// no left or right margin.
				return (Thickness)GetValue(ItemMarginProperty);
			}
			set
			{
				SetValue(ItemMarginProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置项内容的水平对齐方式
		/// </summary>
		[Browsable(true)]
		[Description("获取或设置项内容的水平对齐方式")]
		public HorizontalAlignment ItemHorizontalAlignment
		{
			get
			{
				// The metadata defaults this enum-typed property to Left, so reading it before any
				// value is set returns Left.
				return (HorizontalAlignment)GetValue(ItemHorizontalAlignmentProperty);
			}
			set
			{
				SetValue(ItemHorizontalAlignmentProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置项内容选中时字体是否加粗
		/// </summary>
		[Browsable(true)]
		[Description("获取或设置项内容选中时字体是否加粗")]
		public bool IsCheckedItemBold
		{
			get
			{
				// Returns the metadata default of false until a value is set.
				return (bool)GetValue(IsCheckedItemBoldProperty);
			}
			set
			{
				SetValue(IsCheckedItemBoldProperty, value);
			}
		}

		/// <summary>
		/// 初始化 <see cref="T:Controls.HsListBox" />类的新实例。
		/// </summary>
		public HsListBox()
		{
		}

		/// <summary>
		/// 初始化 <see cref="T:Controls.HsListBox" />类。
		/// </summary>
		static HsListBox()
		{
			// Overriding the default style key makes WPF look up a theme style keyed by HsListBox.
			// Without it the inherited ListBox style would apply, and the item properties above
			// would not be wired to anything.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsListBox), new FrameworkPropertyMetadata(typeof(HsListBox)));
		}
	}
}
