/*
 * Registers six attached dependency properties that let scroll bar appearance be set on any
 * element: a flag for putting the vertical bar on the left, four solid-colour brushes for the
 * thumb and the track root, and a visibility for the thumb buttons. Every property is registered
 * with the Inherits option, so a value set on an ancestor is seen by all descendants that do not
 * set their own. Each property has a static Get/Set pair that only wraps GetValue and SetValue,
 * the accessor pattern XAML needs in order to read and write an attached property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls.AttachProperties
{
	/// <summary>
	/// This class is for a particular supplied template of a scroll bar.
	/// </summary>
	public class ScrollBarService
	{
		/// <summary>
		/// Defaults to false; AffectsArrange makes a change invalidate the arrange pass of the
		/// element the value is set on, so layout is redone when the side changes.
		/// </summary>
		public static readonly DependencyProperty VerticalScrollBarOnLeftSideProperty =
			DependencyProperty.RegisterAttached("VerticalScrollBarOnLeftSide",
			                                    typeof (bool), typeof (ScrollBarService),
			                                    new FrameworkPropertyMetadata(false,
			                                                                  FrameworkPropertyMetadataOptions.AffectsArrange |
			                                                                  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Null by default, so reading it with no value set anywhere up the tree returns null;
		/// unlike the mouse-over and pressed brushes, it also carries AffectsRender, so a change
		/// requests a redraw as well as a new arrange.
		/// </summary>
		public static readonly DependencyProperty ThumbBrushProperty =
			DependencyProperty.RegisterAttached("ThumbBrush",
			                                    typeof(SolidColorBrush), typeof(ScrollBarService),
			                                    new FrameworkPropertyMetadata(null,
																			  FrameworkPropertyMetadataOptions.AffectsArrange |
																			  FrameworkPropertyMetadataOptions.AffectsRender |
			                                                                  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Same options as ThumbBrush: null default, arrange and render invalidation, inherited.
		/// </summary>
		public static readonly DependencyProperty ScrollBarRootBackgroundProperty =
			DependencyProperty.RegisterAttached("ScrollBarRootBackground",
			                                    typeof(SolidColorBrush), typeof(ScrollBarService),
			                                    new FrameworkPropertyMetadata(null,
																			  FrameworkPropertyMetadataOptions.AffectsArrange |
																			  FrameworkPropertyMetadataOptions.AffectsRender |
			                                                                  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Registered with AffectsArrange and Inherits only, without AffectsRender.
		/// </summary>
		public static readonly DependencyProperty ThumbMouseOverBrushProperty =
			DependencyProperty.RegisterAttached("ThumbMouseOverBrush",
			                                    typeof(SolidColorBrush), typeof(ScrollBarService),
			                                    new FrameworkPropertyMetadata(null,
			                                                                  FrameworkPropertyMetadataOptions.AffectsArrange |
			                                                                  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Default is Visibility.Visible, so thumb buttons show unless Collapsed or Hidden is set
		/// on the element or an ancestor.
		/// </summary>
		public static readonly DependencyProperty ThumbButtonVisProperty =
			DependencyProperty.RegisterAttached("ThumbButtonVis",
			                                    typeof(Visibility), typeof(ScrollBarService),
			                                    new FrameworkPropertyMetadata(Visibility.Visible,
			                                                                  FrameworkPropertyMetadataOptions.AffectsArrange |
			                                                                  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Same options as ThumbMouseOverBrush: null default, arrange invalidation only, inherited.
		/// </summary>
		public static readonly DependencyProperty ThumbPressedBrushProperty =
			DependencyProperty.RegisterAttached("ThumbPressedBrush",
			                                    typeof(SolidColorBrush), typeof(ScrollBarService),
			                                    new FrameworkPropertyMetadata(null,
			                                                                  FrameworkPropertyMetadataOptions.AffectsArrange |
			                                                                  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// The unboxing cast cannot fail, because the property type is bool and its default is
		/// false; the value may be the element's own or one inherited from an ancestor.
		/// </summary>
		public static bool GetVerticalScrollBarOnLeftSide(DependencyObject obj)
		{
			return (bool)obj.GetValue(VerticalScrollBarOnLeftSideProperty);
		}

		public static void SetVerticalScrollBarOnLeftSide(DependencyObject obj, bool value)
		{
			obj.SetValue(VerticalScrollBarOnLeftSideProperty, value);
		}

		/// <summary>
		/// Returns null when no element in the inheritance chain has a brush set, so callers must
		/// handle null.
		/// </summary>
		public static SolidColorBrush GetThumbBrush(DependencyObject obj)
		{
			return (SolidColorBrush)obj.GetValue(ThumbBrushProperty);
		}

		/// <summary>
		/// Only a SolidColorBrush is accepted; any other Brush type is refused at compile time
		/// here, and SetValue rejects it by the registered property type.
		/// </summary>
		public static void SetThumbBrush(DependencyObject obj, SolidColorBrush value)
		{
			obj.SetValue(ThumbBrushProperty, value);
		}

		public static SolidColorBrush GetScrollBarRootBackground(DependencyObject obj)
		{
			return (SolidColorBrush)obj.GetValue(ScrollBarRootBackgroundProperty);
		}

		public static void SetScrollBarRootBackground(DependencyObject obj, SolidColorBrush value)
		{
			obj.SetValue(ScrollBarRootBackgroundProperty, value);
		}

		public static SolidColorBrush GetThumbMouseOverBrush(DependencyObject obj)
		{
			return (SolidColorBrush)obj.GetValue(ThumbMouseOverBrushProperty);
		}

		public static void SetThumbMouseOverBrush(DependencyObject obj, SolidColorBrush value)
		{
			obj.SetValue(ThumbMouseOverBrushProperty, value);
		}

		/// <summary>
		/// Unboxes to the Visibility enum; the registered default means this never sees a null
		/// value.
		/// </summary>
		public static Visibility GetThumbButtonVis(DependencyObject obj)
		{
			return (Visibility)obj.GetValue(ThumbButtonVisProperty);
		}

		public static void SetThumbButtonVis(DependencyObject obj, Visibility value)
		{
			obj.SetValue(ThumbButtonVisProperty, value);
		}

		public static SolidColorBrush GetThumbPressedBrush(DependencyObject obj)
		{
			return (SolidColorBrush)obj.GetValue(ThumbPressedBrushProperty);
		}

		public static void SetThumbPressedBrush(DependencyObject obj, SolidColorBrush value)
		{
			obj.SetValue(ThumbPressedBrushProperty, value);
		}
	}
}
