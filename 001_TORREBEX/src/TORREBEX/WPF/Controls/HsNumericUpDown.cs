/*
 * Holds the per-instance state of a numeric spin control: its template parts, hold and spin
 * counters, cached bounds, and flags that guard overlapping updates. It also has a culture lookup
 * and internal accessors that let other parts of the partial class read the root grid and read or
 * replace the value binding.
 */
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
		/// A step of one, which also seeds the starting previous value and, scaled by 100, the
		/// cached minimum.
		/// </summary>
		private const decimal DefaultIncrement = 1m;

		/// <summary>
		/// Label and remark text pair, both empty until set.
		/// </summary>
		private Tuple<string, string> LabelAndRemark = new Tuple<string, string>(string.Empty, string.Empty);
		private Lazy<PropertyInfo> LazyValueProperty;
		private decimal PreviousValue = DefaultIncrement;
		/// <summary>
		/// Starts at 1m * 100 = 100 until a real minimum is cached, while MaximumCache starts at
		/// zero.
		/// </summary>
		private decimal MinimumCache = DefaultIncrement * 100;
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
		private bool IsTemplateApplied;
		private bool IsFocusHandled;
		private int HoldTickCount;
		private bool IsKeyboardInput;
		private bool IsSelectingAll;
		private int SpinRepeatCount;
		private int SpinStepCount;
		private bool IsChangingValue;

		/// <summary>
		/// Hidden from the debugger's variable views, like the binding below.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Grid RootGrid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Binding ValueBinding;


		private bool IsInitialized;


		private CultureInfo GetActiveCulture()
		{
			// An explicitly set Culture wins. When it is null, the control's Language is turned
			// into a specific culture, so a neutral language tag still yields number formatting.
			return this.Culture ?? this.Language.GetSpecificCulture();
		}

		internal Grid GetRootGrid()
		{
			return this.RootGrid;
		}

		private void SetRootGrid(Grid value)
		{
			this.RootGrid = value;
		}

		internal Binding GetValueBinding()
		{
			return this.ValueBinding;
		}

		internal void SetValueBinding(Binding value)
		{
			this.ValueBinding = value;
		}
    }
}
