using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TORREBEX.WPF.Controls
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_NumericUp", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_NumericDown", Type = typeof(RepeatButton))]
    public partial class HsNumericUpDown : Control, IInputControl, ILabelControl
    {
		/// <summary>
		/// Using decimal keeps repeated steps exact. Ten steps of 0.1m add up to exactly 1.0m,
		/// whereas double would drift.
		/// </summary>
		private const decimal DefaultIncrement = 1m;

		/// <summary>
		/// A Tuple cannot be modified, so updating either the label or the remark means assigning a
		/// new tuple with both values.
		/// </summary>
		private Tuple<string, string> LabelAndRemark;
		/// <summary>
		/// The Lazy defers the reflection lookup until the first time Value is read. With the
		/// default constructor, its factory runs at most once even when threads race.
		/// </summary>
		private Lazy<PropertyInfo> LazyValueProperty;
		private decimal PreviousValue;
		private decimal MinimumCache;
		private decimal MaximumCache;
		private bool IsSynchronizing;
		private bool IsHoldingButton;
		private RepeatButton NumericUpButton;
		private RepeatButton NumericDownButton;
		private RepeatButton UpSpinButton;
		private RepeatButton DownSpinButton;
		private HsTextBox valueTextBox;
		private ScrollViewer scrollViewer;
		private Border OuterBorder;
		/// <summary>
		/// This flag lets code check whether template parts such as PART_TextBox could already have
		/// been looked up.
		/// </summary>
		private bool IsTemplateApplied;
		private bool IsFocusHandled;
		private int HoldTickCount;
		private bool IsKeyboardInput;
		private bool IsSelectingAll;
		/// <summary>
		/// Both static fields are shared by every instance of the control, so a write from one
		/// control is seen by all of them.
		/// </summary>
		private static int GlobalSpinCounter;
		private static bool IsGlobalSuppressed;
		private int SpinRepeatCount;
		private int SpinStepCount;
		private bool IsChangingValue;

		/// <summary>
		/// Hidden from debugger variable windows, this field is meant to be reached through
		/// GetRootGrid and SetRootGrid.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Grid RootGrid;

		/// <summary>
		/// Hidden from debugger variable windows, this field is meant to be reached through
		/// GetValueBinding and SetValueBinding.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Binding ValueBinding;

		/// <summary>
		/// Each of these fields is public, static and readonly, so one registration is shared
		/// across all instances and cannot be replaced after it has been assigned.
		/// </summary>
		public static readonly DependencyProperty IsAllowedNullableValueProperty;
		public static readonly DependencyProperty DoesChangeToMaxMinProperty;
		public static readonly DependencyProperty BorderFocusBrushProperty;
		public static readonly DependencyProperty RestrictStartWithZeroProperty;
		public static readonly DependencyProperty BorderDropShadowColorProperty;
		public static readonly DependencyProperty BorderMouseOverBrushProperty;
		public static readonly DependencyProperty BorderShadowVisibilityProperty;
		public static readonly DependencyProperty ShowValidationBorderProperty;
		public static readonly DependencyProperty IsLockProperty;
		public static readonly DependencyProperty LockButtonVisibilityProperty;
		public static readonly DependencyProperty ButtonsAlignmentProperty;
		public static readonly DependencyProperty WatermarkProperty;

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Description("获取或设置文本框的水印文字大小。")]
		public static readonly DependencyProperty WatermarkSizeProperty;

		public static readonly DependencyProperty WatermarkBrushProperty;
		public static readonly DependencyProperty ValidationRulesProperty;
		public static readonly DependencyProperty ValidationTriggerProperty;
		public static readonly DependencyProperty IsStartValidationProperty;
		/// <summary>
		/// The key is what allows writing, so the property is read-only to anyone who only has
		/// HasValidationErrorProperty.DependencyProperty. Code holding the public key can still set
		/// it, because the key itself is public.
		/// </summary>
		public static readonly DependencyPropertyKey HasValidationErrorProperty;
		public static readonly DependencyProperty ValidationPlacementModeProperty;
		public static readonly DependencyProperty CaretBrushProperty;
		public static readonly DependencyProperty LabelContentProperty;
		public static readonly DependencyProperty LabelContainerWidthProperty;
		public static readonly DependencyProperty LabelContentMarginProperty;
		public static readonly DependencyProperty LabelHorizontalAlignmentProperty;
		public static readonly DependencyProperty LabelVerticalAlignmentProperty;
		public static readonly DependencyProperty LabelFontBrushProperty;
		public static readonly DependencyProperty LabelFontSizeProperty;
		public static readonly DependencyProperty HostWidthProperty;
		public static readonly DependencyProperty HostHeightProperty;
		public static readonly DependencyProperty DelayProperty;
		public static readonly DependencyProperty TextAlignmentProperty;
		public static readonly DependencyProperty SpeedupProperty;
		public static readonly DependencyProperty IsReadOnlyProperty;
		public static readonly DependencyProperty StringFormatProperty;
		public static readonly DependencyProperty InterceptArrowKeysProperty;
		public static readonly DependencyProperty ValueProperty;
		public static readonly DependencyProperty MinimumProperty;
		public static readonly DependencyProperty MaximumProperty;
		public static readonly DependencyProperty IntervalProperty;
		public static readonly DependencyProperty SupportMouseWheelProperty;
		public static readonly DependencyProperty TrackMouseWheelWhenMouseOverProperty;
		public static readonly DependencyProperty HideUpDownButtonsProperty;
		public static readonly DependencyProperty UpDownButtonsMarginProperty;
		public static readonly DependencyProperty ShowUpDownBtnsBorderProperty;
		public static readonly DependencyProperty UpDownButtonsWidthProperty;
		public static readonly DependencyProperty SupportManualInputProperty;
		public static readonly DependencyProperty CultureProperty;
		public static readonly DependencyProperty SelectAllOnlyFocusProperty;
		public static readonly DependencyProperty SelectAllOnFocusProperty;
		public static readonly DependencyProperty IsKeepSelectAllOnFocusProperty;
		public static readonly DependencyProperty DisableDecimalsProperty;
		public static readonly DependencyProperty DisableNegativeProperty;
		public static readonly DependencyProperty ChineseNumberVisibilityProperty;
		public static readonly DependencyProperty ChineseNumberVisibilityOnGotFocusProperty;
		public static readonly DependencyProperty HoldUpProperty;
		public static readonly DependencyProperty UpDownBtnBackgroundBrushProperty;
		public static readonly DependencyProperty UpBtnForegroundBrushProperty;
		public static readonly DependencyProperty DownBtnForegroundBrushProperty;
		public static readonly DependencyProperty UpBtnBackgroundMouseOverBrushProperty;
		public static readonly DependencyProperty DownBtnBackgroundMouseOverBrushProperty;
		public static readonly DependencyProperty UpBtnForegroundMouseOverBrushProperty;
		public static readonly DependencyProperty DownBtnForegroundMouseOverBrushProperty;
		public static readonly DependencyProperty UpBtnBackgroundPressedBrushProperty;
		public static readonly DependencyProperty DownBtnBackgroundPressedBrushProperty;
		public static readonly DependencyProperty UpBtnForegroundPressedBrushProperty;
		public static readonly DependencyProperty DownBtnForegroundPressedBrushProperty;
		public static readonly DependencyProperty CornerRadiusProperty;
		public static readonly DependencyProperty SupportFormatWithInputtingProperty;
		public static readonly DependencyProperty MaxLengthProperty;
		public static readonly DependencyProperty LabelTextTrimmingProperty;
		public static readonly DependencyProperty DownBtnContentTemplateProperty;
		public static readonly DependencyProperty UpBtnContentTemplateProperty;
		public static readonly DependencyProperty LabelRemarkProperty;
		public static readonly DependencyProperty LabelRemarkBrushProperty;
		public static readonly DependencyProperty LabelRemarkHorizontalAlignmentProperty;
		public static readonly DependencyProperty LabelRemarkVerticalAlignmentProperty;
		public static readonly DependencyProperty LabelRemarkContentMarginProperty;
		public static readonly DependencyProperty LabelRemarkFontSizeProperty;
		public static readonly DependencyProperty LabelRemarkFontFamilyProperty;
		public static readonly DependencyProperty LabelRemarkTextTrimmingProperty;
		public static readonly DependencyProperty LabelRemarkContainerWidthProperty;
		public static readonly DependencyProperty DecimalCountProperty;
		public static readonly DependencyProperty IsValidifyWhenInputProperty;
		public static readonly DependencyProperty IsSupportRoundingProperty;
		public static readonly DependencyProperty LabelUnitProperty;
		public static readonly DependencyProperty LabelUnitBrushProperty;
		public static readonly DependencyProperty LabelUnitHorizontalAlignmentProperty;
		public static readonly DependencyProperty LabelUnitVerticalAlignmentProperty;
		public static readonly DependencyProperty LabelUnitMarginProperty;
		public static readonly DependencyProperty LabelUnitFontSizeProperty;
		public static readonly DependencyProperty LabelUnitTextTrimmingProperty;
		public static readonly DependencyProperty LabelUnitContainerWidthProperty;
		public static readonly DependencyProperty UnitBackgroundProperty;
		public static readonly DependencyProperty UnitBorderBrushProperty;
		public static readonly DependencyProperty UnitBorderThicknessProperty;
		public static readonly DependencyProperty WatermarkMarginProperty;
		public static readonly DependencyProperty HasValueChangedProperty;
		public static readonly DependencyProperty OriginalValueProperty;
		public static readonly DependencyProperty UnitItemsSourceProperty;
		public static readonly DependencyProperty UnitLabelVisibilityProperty;
		public static readonly DependencyProperty UnitComBoBoxlVisibilityProperty;
		public static readonly DependencyProperty UnitComBoBoxWidthProperty;
		public static readonly DependencyProperty IsGotFocusedProperty;
		public static readonly DependencyProperty IsCanCopyPasteProperty;
		public static readonly DependencyProperty UnitModeProperty;
		public static readonly DependencyProperty LabelContainerMaxWidthProperty;
		public static readonly DependencyProperty IconBtnMarginMarginProperty;
		public static readonly DependencyProperty RepeatButtonMarginProperty;

		public static readonly RoutedEvent LockChangedEvent;
		public static readonly RoutedEvent ValueIncrementedEvent;
		public static readonly RoutedEvent ValueDecrementedEvent;
		public static readonly RoutedEvent DelayChangedEvent;
		public static readonly RoutedEvent MaximumReachedEvent;
		public static readonly RoutedEvent MinimumReachedEvent;
		public static readonly RoutedEvent ValueChangedEvent;
		public static readonly RoutedEvent ValidationResultChangedEvent;

		public static readonly DependencyProperty IncreaseDecreaseModeProperty;

		/// <summary>
		/// This private field has the same name as the inherited FrameworkElement.IsInitialized
		/// property. Inside this class, the name refers to this field, not to WPF's initialization
		/// state.
		/// </summary>
		private bool IsInitialized;

		/// <summary>
		/// A plain auto-property, separate from CultureProperty, so setting it raises no
		/// dependency-property callback, cannot be styled or bound, and never triggers reformatting
		/// by itself.
		/// </summary>
		public CultureInfo Culture
		{
			get;
			set;
		}

		private CultureInfo GetActiveCulture()
		{
			// An explicit Culture takes precedence; when it is null, the culture comes from the
			// element's Language. For example, a Language of "de-DE" with no Culture set gives
			// German number formatting.
			return this.Culture ?? this.Language.GetSpecificCulture();
		}

		/// <summary>
		/// This returns null until SetRootGrid has stored a grid, so callers within the assembly
		/// must be able to handle null.
		/// </summary>
		internal Grid GetRootGrid()
		{
			return this.RootGrid;
		}

		/// <summary>
		/// Because this setter is private, only this class can replace the root grid, while the
		/// rest of the assembly can only read it.
		/// </summary>
		private void SetRootGrid(Grid value)
		{
			this.RootGrid = value;
		}

		internal Binding GetValueBinding()
		{
			return this.ValueBinding;
		}

		/// <summary>
		/// This only stores the reference. It does not attach the binding to any target, and it
		/// does not clear a binding that was applied earlier.
		/// </summary>
		internal void SetValueBinding(Binding value)
		{
			this.ValueBinding = value;
		}
    }
}
