/*
 * Exposes the spin box's settings as CLR wrappers over WPF dependency properties. Every getter
 * reads through GetValue and every setter writes through SetValue, so bindings, styles and
 * property metadata apply to each one. The static methods are the callbacks that metadata can
 * name. The coerce functions clamp incoming values: Value is kept inside Minimum–Maximum, a value
 * is raised to at least Minimum, a negative button width becomes NaN, and a null string becomes
 * empty. The change handlers forward to instance methods of the control. After a bound changes
 * they re-coerce the dependent properties in a fixed order. ValueChanged is a routed event whose
 * handlers are attached with AddHandler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace TORREBEX.WPF.Controls
{
    public partial class HsNumericUpDown : Control, IInputControl, ILabelControl
    {
        #region +-的按钮设置
        /// <summary>
        /// 依赖属性：Interval
        /// </summary>
        [Description("指示每单击一下按钮时增加或减少的数量。")]
        [Bindable(true)]
        [Category("Behavior")]
        public decimal Interval
        {
            // Reads through GetValue rather than a backing field, so a bound or styled Interval is
            // seen here as well as a locally set one. The unboxing cast expects the stored value
            // to be a decimal.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (decimal)this.GetValue(IntervalProperty); }
            // SetValue stores a local value, which outranks style values. It then runs whatever
            // coerce and change callbacks the property's metadata registers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// Coerce callback that raises a value to the control's current Minimum and never lowers
        /// it. With Minimum 1: a base value of 0.5 becomes 1, and 3 stays 3. There is no upper
        /// bound. baseValue must be a boxed decimal, because a null or any other type makes the
        /// unboxing cast throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CoerceToMinimum(DependencyObject d, object baseValue)
        {
            // Minimum is read when coercion runs. A value coerced here is only re-checked against
            // a later Minimum when CoerceValue is called again for that property, as
            // HandleMinimumChanged does for Maximum.
            decimal num = ((HsNumericUpDown)d).Minimum;
            decimal newValue = (decimal)baseValue;
            // The comparison is strict, so a value equal to Minimum comes back unchanged.
            if (newValue < num)
            {
                return num;
            }
            return newValue;
        }

        /// <summary>
        /// Ignores the old and new interval values. Any change simply commits the pending keyboard
        /// edit through CommitKeyboardChange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsNumericUpDown c = (HsNumericUpDown)d;
            c.CommitKeyboardChange();
        }

        /// <summary>
        /// DefaultValue here only informs designers and serializers. The value the property
        /// actually starts with comes from its dependency property metadata.
        /// </summary>
        [Description("获取或设置一个值，指示是否支持鼠标滚轮改变值。")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool SupportMouseWheel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(SupportMouseWheelProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(SupportMouseWheelProperty, value); }
        }

        /// <summary>
        /// 依赖属性：TrackMouseWheelWhenMouseOver
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("获取或设置一个值，指示否支持鼠标悬停时(不获取焦点)滚动滚轮改变值。")]
        public bool TrackMouseWheelWhenMouseOver
        {
            // Both wheel flags are plain stored booleans. These accessors do not react to them, so
            // the wheel behaviour is decided wherever the flags are read.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(TrackMouseWheelWhenMouseOverProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(TrackMouseWheelWhenMouseOverProperty, value); }
        }
        #endregion
        #region +-的按钮出现，消失的属性
        [Description("获取或设置一个值，指示+ -按钮显示的方式。")]
        [Category("Appearance")]
        [DefaultValue(false)]
        [Bindable(true)]
        public HideUpDownButtons HideUpDownButtons
        {
            // The property shares its name with its enum type. In the cast, HideUpDownButtons
            // resolves to the type, so the stored value must be that enum.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (HideUpDownButtons)this.GetValue(HideUpDownButtonsProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(HideUpDownButtonsProperty, value); }
        }
        #endregion
        #region +-的按钮位置和显示边框
        /// <summary>
        ///  获取或设置标签元素的外边距
        /// </summary>
        [Description("获取或设置标签元素的外边距。")]
        public Thickness UpDownButtonsMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Thickness)this.GetValue(UpDownButtonsMarginProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpDownButtonsMarginProperty, value); }
        }
        /// <summary>
        ///  获取或设置是否显示+-按钮边框
        /// </summary>
        [Description("获取或设置是否显示+-按钮边框。")]
        public bool ShowUpDownBtnsBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(ShowUpDownBtnsBorderProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(ShowUpDownBtnsBorderProperty, value); }
        }
        /// <summary>
        /// double.NaN is the value WPF layout treats as Auto for a Width. CoerceUpDownButtonsWidth
        /// maps invalid input back to it.
        /// </summary>
        [DefaultValue(double.NaN)]
        [Category("Appearance")]
        [Bindable(true)]
        [Description("获取或设置加减按钮宽度。")]
        public double UpDownButtonsWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)this.GetValue(UpDownButtonsWidthProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpDownButtonsWidthProperty, value); }
        }

        /// <summary>
        /// Turns any negative width into NaN and returns every other double unchanged. For example,
        /// -5 becomes NaN, 0 stays 0 and 24 stays 24.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CoerceUpDownButtonsWidth(DependencyObject d, object baseValue)
        {
            try
            {
                double value = (double)baseValue;
                // NaN < 0.0 is false, so NaN passes through as NaN. Positive infinity is not
                // negative and is also returned as is.
                if (value < 0.0) value = double.NaN;
                return value;
            }
            catch
            {
                // Reached when baseValue is null or not a boxed double, because the unboxing cast
                // throws. The width then falls back to NaN instead of failing the SetValue.
                return double.NaN;
            }
        }
        #endregion
        #region 其他特性
        /// <summary>
        /// 获取或设置一个值，指示是否支持手工输入。
        /// </summary>
        [Description("获取或设置一个值，指示是否支持手工输入。")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool SupportManualInput
        {
            // Stays independent of IsReadOnly. The text box is made read-only when either property
            // asks for it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(SupportManualInputProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(SupportManualInputProperty, value); }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSupportManualInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != e.NewValue && e.NewValue != null)
            {
                HsNumericUpDown c = (HsNumericUpDown)d;
                // The text box becomes read-only when manual input is switched off or IsReadOnly
                // is true. The non-short-circuit | evaluates both sides but gives the same result
                // as ||. HandleIsReadOnlyChanged computes the same combination from the other
                // side, so the later change of either property still reflects both.
                c.SetTextBoxReadOnly((!(bool)e.NewValue) | c.IsReadOnly);
            }
        }

        /// <summary>
        /// 数值语言文化特性，仅表示显示的语言文化，并不是真正的一种语言格式
        /// </summary>
        [DefaultValue(null)]
        [Category("Behavior")]
        [Description("获取或设置一个值，指示StringFormat属性的语言文化。")]
        public CultureInfo Culture
        {
            // The reference cast returns null when nothing is stored. Unboxing a null would throw
            // in the value-type wrappers here, but this cast does not.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (CultureInfo)this.GetValue(CultureProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(CultureProperty, value); }
        }

        /// <summary>
        /// 依赖属性：SelectAllOnlyFocus
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("获取或设置一个值，仅第一次获取焦点时全选文本。")]
        [Bindable(true)]
        public bool SelectAllOnlyFocus
        {
            // These three focus-selection flags are only stored by these accessors. How they
            // combine is decided by the code that handles focus.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(SelectAllOnlyFocusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(SelectAllOnlyFocusProperty, value); }
        }

        /// <summary>
        /// 依赖属性：SelectAllOnFocus
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Bindable(true)]
        [Description("获取或设置一个值，指示是否支持文本框获取焦点时全选文本。")]
        public bool SelectAllOnFocus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(SelectAllOnFocusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(SelectAllOnFocusProperty, value); }
        }

        /// <summary>
        /// 依赖属性：IsKeepSelectAllOnFocus
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Bindable(true)]
        [Description("获取或设置一个值，指示是否支持文本框获取焦点时始终全选文本。")]
        public bool IsKeepSelectAllOnFocus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsKeepSelectAllOnFocusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsKeepSelectAllOnFocusProperty, value); }
        }

        /// <summary>
        /// 依赖属性：DisableDecimals
        /// </summary>
        [Bindable(true)]
        [Category("Common")]
        [Description("获取或设置一个值，指示是否不显示小数。")]
        [DefaultValue(false)]
        public bool DisableDecimals
        {
            // Turning this on truncates the current Value through OnDisableDecimalsChanged.
            // Turning it off again does not bring the dropped fraction back.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(DisableDecimalsProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DisableDecimalsProperty, value); }
        }


        /// <summary>
        /// Acts only when the flag becomes true and Value is non-null. Value is then truncated
        /// toward zero: 3.7 becomes 3 and -3.7 becomes -3. A null Value stays null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnDisableDecimalsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsNumericUpDown numericUpDown = (HsNumericUpDown)d;
            if ((bool)e.NewValue && (numericUpDown.Value.HasValue))
            {
                // GetValueOrDefault is safe here because of the HasValue check above. The
                // assignment goes through the Value setter, so the truncated number still passes
                // Value's own coercion and change callbacks and raises a new value change.
                numericUpDown.Value = Math.Truncate(numericUpDown.Value.GetValueOrDefault());
            }
        }

        /// <summary>
        /// 依赖属性：DisableNegative
        /// </summary>
        [DefaultValue(false)]
        [Category("Common")]
        [Bindable(true)]
        [Description("获取或设置一个值，指示是否禁止输入负数。")]
        public bool DisableNegative
        {
            // A stored flag only. Nothing in this accessor changes the current Value when it is
            // set.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(DisableNegativeProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DisableNegativeProperty, value); }
        }

        /// <summary>
        /// 依赖属性：ChineseNumberVisibility
        /// </summary>
        [DefaultValue(false)]
        [Description("显示中文数字标签")]
        [Bindable(true)]
        [Category("Behavior")]
        public bool ChineseNumberVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(ChineseNumberVisibilityProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(ChineseNumberVisibilityProperty, value); }
        }

        /// <summary>
        /// Refreshes the adorner on every change, in either direction. UpdateChineseAdorner reads
        /// the current property values itself rather than e.NewValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnChineseNumberVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsNumericUpDown c = (HsNumericUpDown)d;
            c.UpdateChineseAdorner();
        }

        /// <summary>
        /// 依赖属性：ChineseNumberVisibilityOnGotFocus
        /// </summary>
        [Description("获取或设置一个值，指示获取焦点时是否显示中文数值标签。")]
        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        public bool ChineseNumberVisibilityOnGotFocus
        {
            // Differs from ChineseNumberVisibility in that it concerns showing the label only
            // while focused. These accessors do not trigger an adorner update.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(ChineseNumberVisibilityOnGotFocusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(ChineseNumberVisibilityOnGotFocusProperty, value); }
        }

        /// <summary>
        /// 依赖属性：HoldUp
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Bindable(true)]
        [Description("上下按键，鼠标按下不释放时，连续执行上下按键点击事件")]
        public bool HoldUp
        {
            // A stored flag. Repeating the step while a button is held is handled wherever HoldUp
            // is read.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(HoldUpProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(HoldUpProperty, value); }
        }
        #endregion
        #region +-按钮设置  属性面板初始设置
        /// <summary>
        /// The brush accessors in this and the next two regions only store and fetch values. What
        /// each brush paints is decided by whatever reads these properties.
        /// </summary>
        [Description("获取或设置+-按钮背景的画刷。")]
        public Brush UpDownBtnBackgroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(UpDownBtnBackgroundBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpDownBtnBackgroundBrushProperty, value); }
        }

        [Description("获取或设置+按钮前景的画刷。")]
        public Brush UpBtnForegroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(UpBtnForegroundBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpBtnForegroundBrushProperty, value); }
        }

        [Description("获取或设置-按钮前景的画刷。")]
        public Brush DownBtnForegroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(DownBtnForegroundBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DownBtnForegroundBrushProperty, value); }
        }
        #endregion
        #region +-按钮设置 鼠标停留
        /// <summary>
        /// These are the mouse-over counterparts of the brushes above, kept separately for the +
        /// and - buttons.
        /// </summary>
        [Description("获取或设置鼠标悬停时+按钮背景的画刷。")]
        public Brush UpBtnBackgroundMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(UpBtnBackgroundMouseOverBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpBtnBackgroundMouseOverBrushProperty, value); }
        }
        [Description("获取或设置鼠标悬停时-按钮背景的画刷。")]
        public Brush DownBtnBackgroundMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(DownBtnBackgroundMouseOverBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DownBtnBackgroundMouseOverBrushProperty, value); }
        }
        [Description("获取或设置鼠标悬停时+按钮前景的画刷。")]
        public Brush UpBtnForegroundMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(UpBtnForegroundMouseOverBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpBtnForegroundMouseOverBrushProperty, value); }
        }
        [Description("获取或设置鼠标悬停时-按钮前景的画刷。")]
        public Brush DownBtnForegroundMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(DownBtnForegroundMouseOverBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DownBtnForegroundMouseOverBrushProperty, value); }
        }
        #endregion
        #region + - 按钮设置 鼠标按下
        /// <summary>
        /// These are the pressed-state counterparts, also kept separately for each button and for
        /// background and foreground.
        /// </summary>
        [Description("获取或设置鼠标按下时+按钮背景的画刷。")]
        public Brush UpBtnBackgroundPressedBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(UpBtnBackgroundPressedBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpBtnBackgroundPressedBrushProperty, value); }
        }
        [Description("获取或设置鼠标按下时-按钮背景的画刷。")]
        public Brush DownBtnBackgroundPressedBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(DownBtnBackgroundPressedBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DownBtnBackgroundPressedBrushProperty, value); }
        }
        [Description("获取或设置鼠标按下时+按钮前景的画刷。")]
        public Brush UpBtnForegroundPressedBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(UpBtnForegroundPressedBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpBtnForegroundPressedBrushProperty, value); }
        }
        [Description("获取或设置鼠标按下时-按钮前景的画刷。")]
        public Brush DownBtnForegroundPressedBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(DownBtnForegroundPressedBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DownBtnForegroundPressedBrushProperty, value); }
        }
        #endregion
        #region 圆角
        /// <summary>
        /// Control has no CornerRadius of its own, so the control declares this one for its visuals
        /// to read.
        /// </summary>
        [Description("获取或设置此元素的角到圆的程度。")]
        public CornerRadius CornerRadius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (CornerRadius)this.GetValue(CornerRadiusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(CornerRadiusProperty, value); }
        }
        #endregion
        #region IInputControl 成员

        /// <summary>
        /// This is the input-time formatting switch required by IInputControl. The accessor stores
        /// the flag only.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("获取或设置一个值，指示是否支持输入过程中格式化。")]
        public bool SupportFormatWithInputting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(SupportFormatWithInputtingProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(SupportFormatWithInputtingProperty, value); }
        }

        /// <summary>
        /// An int limit on typed characters. It does not bound the numeric value, which Minimum and
        /// Maximum govern.
        /// </summary>
        [Description("获取或设置可在文本框中手动输入的最大字符数。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int MaxLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)this.GetValue(MaxLengthProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(MaxLengthProperty, value); }
        }
        #endregion
        #region ILabelControl 成员
        /// <summary>
        /// TextTrimming chooses between no trimming and character or word ellipsis. The value is
        /// stored for the label to use.
        /// </summary>
        [Description("获取或设置用省略号代替左侧多余文本")]
        public TextTrimming LabelTextTrimming
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (TextTrimming)this.GetValue(LabelTextTrimmingProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelTextTrimmingProperty, value); }
        }
        #endregion
        #region ILabelControItems 成员
        /// <summary>
        ///  -按钮内容模板。
        /// </summary>
        [Description("获取或设置-按钮内容模板。")]
        public DataTemplate DownBtnContentTemplate
        {
            // The content templates for the - and + buttons are independent. Setting one leaves
            // the other button's content unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (DataTemplate)this.GetValue(DownBtnContentTemplateProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DownBtnContentTemplateProperty, value); }
        }
        [Description("获取或设置+按钮内容模板。")]
        public DataTemplate UpBtnContentTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (DataTemplate)this.GetValue(UpBtnContentTemplateProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(UpBtnContentTemplateProperty, value); }
        }

        /// <summary>
        /// The reference cast yields null when no remark has been stored.
        /// </summary>
        [Description("获取或设置标签标记元素的标记。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(true)]
        public string LabelRemark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)this.GetValue(LabelRemarkProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkProperty, value); }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置标签标记的字体颜色画刷。")]
        [Browsable(true)]
        public Brush LabelRemarkBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)this.GetValue(LabelRemarkBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkBrushProperty, value); }
        }
        [Description("获取或设置标签标记横向的对齐方式。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(true)]
        public HorizontalAlignment LabelRemarkHorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (HorizontalAlignment)this.GetValue(LabelRemarkHorizontalAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkHorizontalAlignmentProperty, value); }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置标签标记纵向的对齐方式。")]
        [Browsable(true)]
        public VerticalAlignment LabelRemarkVerticalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (VerticalAlignment)this.GetValue(LabelRemarkVerticalAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkVerticalAlignmentProperty, value); }
        }
        [Description("获取或设置标签元标记素的外边距。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness LabelRemarkContentMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Thickness)this.GetValue(LabelRemarkContentMarginProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkContentMarginProperty, value); }
        }
        /// <summary>
        /// The remark's font size and family are stored apart from the control's own FontSize and
        /// FontFamily.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置标签标签标记元素的字号元素的字号。")]
        [Browsable(true)]
        public double LabelRemarkFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)this.GetValue(LabelRemarkFontSizeProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkFontSizeProperty, value); }
        }
        [Browsable(true)]
        [Description("获取或设置标签标签标签标记元素的字体。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public FontFamily LabelRemarkFontFamily
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (FontFamily)this.GetValue(LabelRemarkFontFamilyProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(LabelRemarkFontFamilyProperty, value); }
        }
        #endregion
        #region IInputControl 验证
        /// <summary>
        /// The property is read-only from outside the control: HasValidationErrorProperty is a
        /// DependencyPropertyKey.
        /// </summary>
        [Description("获取一个值，指示是否验证失败。")]
        public bool HasValidationError
        {
            // GetValue needs the plain DependencyProperty, which the key exposes through its
            // DependencyProperty member.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(HasValidationErrorProperty.DependencyProperty); }
            // The private setter passes the key itself to SetValue. Only code inside the control
            // can change the error flag, while outside code can still read and bind to it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.SetValue(HasValidationErrorProperty, value); }
        }
        /// <summary>
        /// This only decides whether an error is shown with a border. HasValidationError still
        /// reports the error either way.
        /// </summary>
        [Description("获取或设置验证失败时是否显示验证边框。")]
        public bool ShowValidationBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(ShowValidationBorderProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(ShowValidationBorderProperty, value); }
        }
        #endregion
        #region 代码读取的属性
        /// <summary>
        /// Value is nullable, and null stands for no number. When CoerceValueToRange is its coerce
        /// callback, null is left as it is while any number is clamped into Minimum–Maximum.
        /// </summary>
        [Description("获取或设置数值。")]
        public decimal? Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (decimal?)this.GetValue(ValueProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Changing Minimum is followed by HandleMinimumChanged when that handler is the change
        /// callback. The handler re-coerces Maximum and Value, in that order.
        /// </summary>
        [Description("获取或设置数值的最小值。")]
        public decimal Minimum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (decimal)this.GetValue(MinimumProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(MinimumProperty, value); }
        }
        /// <summary>
        /// Changing Maximum triggers HandleMaximumChanged when that handler is registered. That
        /// re-coerces Value, so a Value above the new Maximum is pulled down.
        /// </summary>
        [Description("获取或设置数值的最大值。")]
        public decimal Maximum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (decimal)this.GetValue(MaximumProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(MaximumProperty, value); }
        }
        /// <summary>
        /// StringFormat follows .NET numeric format strings such as 0.00. A null assigned here
        /// becomes an empty string when CoerceEmptyString is its coerce callback.
        /// </summary>
        [Description("获取或设置数值的格式化字符串，如 0.00。")]
        public string StringFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)this.GetValue(StringFormatProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(StringFormatProperty, value); }
        }
        /// <summary>
        /// DecimalCount and IsSupportRounding are only stored by these accessors. Rounding to the
        /// given number of places is applied where they are read.
        /// </summary>
        [Description("获取或设置小数位数。")]
        public int DecimalCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)this.GetValue(DecimalCountProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DecimalCountProperty, value); }
        }
        [Description("获取或设置一个值，指示是否按小数位数自动格式化（四舍五入）。")]
        public bool IsSupportRounding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsSupportRoundingProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsSupportRoundingProperty, value); }
        }
        /// <summary>
        /// These flags for range checking while typing, allowing an empty value and snapping to
        /// Maximum or Minimum are only stored by these accessors.
        /// </summary>
        [Description("获取或设置一个值，指示输入时是否验证数值范围。")]
        public bool IsValidifyWhenInput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsValidifyWhenInputProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsValidifyWhenInputProperty, value); }
        }
        [Description("获取或设置一个值，指示是否允许空值。")]
        public bool IsAllowedNullableValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsAllowedNullableValueProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsAllowedNullableValueProperty, value); }
        }
        [Description("获取或设置一个值，指示超出范围时是否改为最大值或最小值。")]
        public bool DoesChangeToMaxMin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(DoesChangeToMaxMinProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(DoesChangeToMaxMinProperty, value); }
        }
        [Description("获取或设置一个值，指示是否支持复制粘贴。")]
        public bool IsCanCopyPaste
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsCanCopyPasteProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsCanCopyPasteProperty, value); }
        }
        /// <summary>
        /// The setter is public, so outside code can also reset whether the control counts as
        /// having been focused.
        /// </summary>
        [Description("获取或设置一个值，指示控件是否获得过焦点。")]
        public bool IsGotFocused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsGotFocusedProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsGotFocusedProperty, value); }
        }
        /// <summary>
        /// IsReadOnly is combined with SupportManualInput in HandleIsReadOnlyChanged. The text box
        /// can be read-only even while this is false.
        /// </summary>
        [Description("获取或设置一个值，指示输入框是否只读。")]
        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsReadOnlyProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsReadOnlyProperty, value); }
        }
        /// <summary>
        /// The change callback for IsLock calls ClearValueEditState.
        /// </summary>
        [Description("获取或设置是否锁定；锁定后不能增减。")]
        public bool IsLock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(IsLockProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IsLockProperty, value); }
        }
        [Description("获取或设置一个值，指示是否启用上下左右箭头键。")]
        public bool InterceptArrowKeys
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(InterceptArrowKeysProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(InterceptArrowKeysProperty, value); }
        }
        [Description("获取或设置一个值，指示是否限制以零开头。")]
        public bool RestrictStartWithZero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(RestrictStartWithZeroProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(RestrictStartWithZeroProperty, value); }
        }
        /// <summary>
        /// A stored flag. Changes reach OnSpeedupChanged through HandleSpeedupChanged when that
        /// handler is registered.
        /// </summary>
        [Description("获取或设置一个值，指示按住按钮时是否加速增减。")]
        public bool Speedup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(SpeedupProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(SpeedupProperty, value); }
        }
        /// <summary>
        /// Stored as an ordinary read-write property, so callers can clear the flag themselves.
        /// </summary>
        [Description("获取或设置一个值，指示文本是否已不同于原始值。")]
        public bool HasValueChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)this.GetValue(HasValueChangedProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(HasValueChangedProperty, value); }
        }
        /// <summary>
        /// Kept as text rather than as a number, so the comparison is made against the text box's
        /// string.
        /// </summary>
        [Description("获取或设置原始值（与输入框文本比较）。")]
        public string OriginalValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)this.GetValue(OriginalValueProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(OriginalValueProperty, value); }
        }
        /// <summary>
        /// Stored value only. The button layout it selects is applied by what reads it.
        /// </summary>
        [Description("获取或设置增减按钮的排列方式。")]
        public IncreaseDecreaseType IncreaseDecreaseMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (IncreaseDecreaseType)this.GetValue(IncreaseDecreaseModeProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(IncreaseDecreaseModeProperty, value); }
        }
        #endregion
        #region 依赖属性回调
        /// <summary>
        /// IsLock 改变时按锁定状态刷新增减按钮的可用状态。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsLockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HsNumericUpDown)d).ClearValueEditState();
        }

        /// <summary>
        /// First raises the control's delay notification, then calls OnDelayChanged with the old
        /// and new values. Code in OnDelayChanged therefore runs after RaiseDelayChanged has
        /// notified its listeners. Both values must be boxed ints for the casts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsNumericUpDown c = (HsNumericUpDown)d;
            c.RaiseDelayChanged();
            c.OnDelayChanged((int)e.OldValue, (int)e.NewValue);
        }

        /// <summary>
        /// Delay 传给 RepeatButton.Delay，不能为负数。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsDelayValid(object value)
        {
            // A validate callback. 0 is accepted and -1 is rejected. In WPF a false result makes
            // SetValue throw an ArgumentException before any coercion runs, and the registered
            // default value must pass this check too.
            return (int)value >= 0;
        }

        /// <summary>
        /// Passes the old and new flags straight to OnSpeedupChanged. The casts require both values
        /// to be boxed bools.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleSpeedupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HsNumericUpDown)d).OnSpeedupChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// 与 SupportManualInput 一起决定输入框是否只读。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This is the counterpart of OnSupportManualInputChanged, with the same rule seen from
            // IsReadOnly's side.
            HsNumericUpDown c = (HsNumericUpDown)d;
            // Example: IsReadOnly false with SupportManualInput false still gives a read-only text
            // box. Only IsReadOnly false together with SupportManualInput true leaves the box
            // editable.
            c.SetTextBoxReadOnly((bool)e.NewValue || !c.SupportManualInput);
        }

        /// <summary>
        /// 记下格式串中数字前后的文字（解析输入时去掉），并按新格式重新显示数值。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The order matters. The format is split first, so the redisplay on the next line uses
            // the new format's surrounding text.
            HsNumericUpDown c = (HsNumericUpDown)d;
            // If CoerceEmptyString is this property's coerce callback, e.NewValue is already the
            // coerced string and is never null here.
            c.SplitValueText((string)e.NewValue);
            // Passes the same value as both old and new. The text is re-rendered in the new format
            // even though the number did not change.
            c.OnValueChanged(c.Value, c.Value);
        }

        /// <summary>
        /// StringFormat 为 null 时取空字符串。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CoerceEmptyString(DependencyObject d, object baseValue)
        {
            // Only null is replaced, with an empty string. Any other value, including a
            // non-string, is returned unchanged.
            return baseValue ?? string.Empty;
        }

        /// <summary>
        /// The casts to decimal? keep a null old or new value as null and unbox numbers normally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HsNumericUpDown)d).OnValueChanged((decimal?)e.OldValue, (decimal?)e.NewValue);
        }

        /// <summary>
        /// 把数值限制在 Minimum 与 Maximum 之间；空值不变。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CoerceValueToRange(DependencyObject d, object baseValue)
        {
            // A null value means no number, so it skips range checking and is returned unchanged.
            if (baseValue == null)
                return baseValue;
            HsNumericUpDown c = (HsNumericUpDown)d;
            decimal value = (decimal)baseValue;
            // Example with Minimum 0 and Maximum 100: -5 becomes 0, 150 becomes 100 and 42 stays
            // 42. Minimum is tested first, so with Minimum 10 and Maximum 5 a value of 7 comes
            // back as 10.
            if (value < c.Minimum)
                return c.Minimum;
            if (value > c.Maximum)
                return c.Maximum;
            return value;
        }

        /// <summary>
        /// Minimum 改变后重新限制 Maximum 和 Value。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Example: Minimum goes from 0 to 50 while Maximum is 20 and Value is 10. Maximum is
            // re-coerced first, then Value, so Value is clamped against the updated Maximum rather
            // than the old one. Re-coercing Maximum can itself raise Maximum's change callback,
            // which re-coerces Value once more.
            HsNumericUpDown c = (HsNumericUpDown)d;
            // CoerceValue re-runs the coerce callback in Maximum's metadata against the current
            // base value, without changing what was set.
            c.CoerceValue(MaximumProperty);
            c.CoerceValue(ValueProperty);
            // The hook runs after both dependents have settled. It sees the final Maximum and
            // Value.
            c.OnMinimumChanged((decimal)e.OldValue, (decimal)e.NewValue);
        }

        /// <summary>
        /// Maximum 改变后重新限制 Value。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsNumericUpDown c = (HsNumericUpDown)d;
            // Value is re-coerced against the new Maximum before OnMaximumChanged runs, so the
            // hook sees the clamped Value.
            c.CoerceValue(ValueProperty);
            c.OnMaximumChanged((decimal)e.OldValue, (decimal)e.NewValue);
        }
        #endregion
        #region 事件
        /// <summary>
        /// 数值改变时发生。
        /// </summary>
        public event RoutedPropertyChangedEventHandler<decimal?> ValueChanged
        {
            // ValueChanged is a routed event. Handlers are stored through AddHandler on
            // ValueChangedEvent and receive both the old and the new decimal? value.
            add { AddHandler(ValueChangedEvent, value); }
            // Removal takes the same delegate instance that was added. Removing one that was never
            // added does nothing.
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        #endregion
    }
}
