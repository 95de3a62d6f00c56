/*
 * Each public property reads or writes a dependency property whose name adds the suffix Property,
 * through GetValue and SetValue, so values set here, in XAML, by styles or by bindings all land in
 * one store. The properties cover the watermark and lock button, validation settings and state,
 * border and item brushes, label layout, and the multi-column selection options (ItemsSource,
 * SelectionModel, DisplayColumnNames, Key, SplitMark). No accessor adds logic of its own. The one
 * static callback at the end reacts to a language change by rebuilding the displayed text.
 */
namespace TORREBEX.WPF.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;
    using EditorBrowsableAttribute = System.ComponentModel.EditorBrowsableAttribute;
    using EditorBrowsableState = System.ComponentModel.EditorBrowsableState;
    using MethodImpl = System.Runtime.CompilerServices.MethodImplAttribute;
    using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;
    using Description = System.ComponentModel.DescriptionAttribute;
    using Browsable = System.ComponentModel.BrowsableAttribute;

    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        /// <summary>
        /// Browsable(true) keeps the property in the designer's property grid.
        /// EditorBrowsable(Advanced) hides it from code completion unless advanced members are
        /// shown. The Description text is what the grid displays. The same attributes recur on most
        /// properties below with the same meaning.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced), Description("获取或设置文本框的水印。"), Browsable(true)]
        public string Watermark
        {
            // NoInlining makes the JIT keep each accessor as a real call rather than folding it
            // into the caller; results do not change. XAML loading and bindings write
            // WatermarkProperty through SetValue directly, not through this setter, so a check
            // added to any setter in this class would be skipped for those writes.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A reference-type cast passes null through, so a watermark that was never set
                // reads as whatever default the property was registered with, possibly null.
                return (string)GetValue(WatermarkProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(WatermarkProperty, value);
            }
        }
        /// <summary>
        /// The same wrapper pattern in compact form, without attributes or NoInlining. The unboxing
        /// cast needs the stored value to be a boxed double; WPF's type check on SetValue keeps it
        /// so, provided WatermarkSizeProperty is registered with type double.
        /// </summary>
        public double WatermarkSize{get{ return (double)GetValue(WatermarkSizeProperty); } set{ SetValue(WatermarkSizeProperty, value); }}
        /// <summary>
        /// Typed as SolidColorBrush rather than Brush, so a gradient or image brush cannot be
        /// assigned through this wrapper.
        /// </summary>
        [Browsable(true), Description("获取或设置文本框水印的字体颜色的画刷。")]
        public SolidColorBrush WatermarkBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)GetValue(WatermarkBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(WatermarkBrushProperty, value);
            }
        }
        /// <summary>
        /// Only stores the flag; what locking does to the text input is decided by whatever reads
        /// IsLockProperty.
        /// </summary>
        [Browsable(true), Description("获取或设置是否锁定文本的输入框。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsLock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsLockProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsLockProperty, value);
            }
        }
        /// <summary>
        /// A stored flag only; the accessors neither detect nor check whether the control is really
        /// hosted in a data grid.
        /// </summary>
        [Description("下拉框控件是否在数据列表里 ")]
        public bool IsOnDatagrid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsOnDatagridProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsOnDatagridProperty, value);
            }
        }
        /// <summary>
        /// The property has the same name as its enum type. In the getter's cast, C# resolves
        /// ButtonsAlignment to the type, so both names must be kept in step if either is renamed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(true), Description("获取或设置锁按钮的水平对齐方式。")]
        public ButtonsAlignment ButtonsAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (ButtonsAlignment)GetValue(ButtonsAlignmentProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ButtonsAlignmentProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, asks for the first item to be selected by default. The flag is only
        /// stored here.
        /// </summary>
        [Description("默认选中第一条")]
        public bool DefaultSelectedFirst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(DefaultSelectedFirstProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(DefaultSelectedFirstProperty, value);
            }
        }
        /// <summary>
        /// Its Description calls this the switch for matching while typing. The wrapper itself only
        /// stores the bool.
        /// </summary>
        [Description("是否启用输入自动匹配")]
        public bool IsCheckedWhenInput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsCheckedWhenInputProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsCheckedWhenInputProperty, value);
            }
        }
        /// <summary>
        /// Visibility has three values. Hidden keeps the button's layout space, while Collapsed
        /// removes it, so the choice can shift the neighbouring elements.
        /// </summary>
        [Description("获取或设置是否显示锁按钮。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Visibility LockButtonVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Visibility)GetValue(LockButtonVisibilityProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LockButtonVisibilityProperty, value);
            }
        }
        /// <summary>
        /// The setter replaces the whole collection object. Code that kept a reference to the
        /// previous collection goes on editing a collection that is no longer stored in the
        /// property.
        /// </summary>
        [Description("获取或设置验证规则的集合。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public ValidationRuleCollection ValidationRules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (ValidationRuleCollection)GetValue(ValidationRulesProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ValidationRulesProperty, value);
            }
        }
        /// <summary>
        /// UpdateSourceTrigger is the binding enum with values Default, PropertyChanged, LostFocus
        /// and Explicit. When validation actually runs for each value is decided by the code that
        /// reads ValidationTriggerProperty.
        /// </summary>
        [Browsable(true), Description("获取或设置验证触发的方式。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public UpdateSourceTrigger ValidationTrigger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (UpdateSourceTrigger)GetValue(ValidationTriggerProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ValidationTriggerProperty, value);
            }
        }


        /// <summary>
        /// Chooses one of the built-in rules listed in EnumValidationRegular. It sits alongside
        /// ValidationRules rather than replacing it.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("获取或设置内置的验证规则。")]
        public EnumValidationRegular ValidationRegular
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (EnumValidationRegular)GetValue(ValidationRegularProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ValidationRegularProperty, value);
            }
        }
        /// <summary>
        /// Read-only outside the class: HasValidationErrorProperty is used as a key object whose
        /// DependencyProperty member is the property that GetValue reads.
        /// </summary>
        [Description("获取一个值指示是否验证失败。")]
        public bool HasValidationError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // GetValue cannot take the key itself, so the getter reads through the key's
                // DependencyProperty.
                return (bool)GetValue(HasValidationErrorProperty.DependencyProperty);
            }
            // Private, so only code inside HsComboBox can change the error state; callers and
            // bindings can observe it but not set it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // SetValue with the key is the form that writes a read-only dependency property;
                // passing the plain DependencyProperty here would be rejected by WPF.
                SetValue(HasValidationErrorProperty, value);
            }
        }
        /// <summary>
        /// Controls only whether a validation border is shown; HasValidationError still carries the
        /// result when this is false.
        /// </summary>
        [Description("是否显示验证边框")]
        public bool ShowValidationBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(ShowValidationBorderProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ShowValidationBorderProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, asks for validation to run at once instead of waiting for the
        /// trigger.
        /// </summary>
        [Description("设置是否立即触发验证。")]
        public bool IsStartValidation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsStartValidationProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsStartValidationProperty, value);
            }
        }
        /// <summary>
        /// PlacementMode is the popup placement enum, so values such as Bottom, Top, Left or Right
        /// choose which side the validation box opens on.
        /// </summary>
        [Description("获取或设置验证框展开方向")]
        public PlacementMode ValidationPlacementMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (PlacementMode)GetValue(ValidationPlacementModeProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ValidationPlacementModeProperty, value);
            }
        }
        /// <summary>
        /// Typed as Brush, unlike the border brushes, so any kind of brush can colour the caret.
        /// </summary>
        [Description("获取或设置用于绘制文本框的插入符号的画笔。")]
        public Brush CaretBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush)GetValue(CaretBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(CaretBrushProperty, value);
            }
        }
        /// <summary>
        /// Applied while the control has keyboard focus, per its Description; SolidColorBrush
        /// narrows the allowed brushes.
        /// </summary>
        [Browsable(true), Description("获取或设置获得焦点时控件的边框背景的画刷。")]
        public SolidColorBrush BorderFocusBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)GetValue(BorderFocusBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(BorderFocusBrushProperty, value);
            }
        }
        /// <summary>
        /// The mouse-over counterpart of BorderFocusBrush, with the same SolidColorBrush
        /// restriction.
        /// </summary>
        [Browsable(true), Description("获取或设置鼠标悬停时控件的边框背景的画刷。")]
        public SolidColorBrush BorderMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)GetValue(BorderMouseOverBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(BorderMouseOverBrushProperty, value);
            }
        }
        /// <summary>
        /// Despite its name this is a bool, not a Visibility value; anything binding it to a
        /// Visibility property needs a converter.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("获取或设置是否启用获取焦点时的光晕效果。")]
        public bool BorderShadowVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(BorderShadowVisibilityProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(BorderShadowVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Holds a Color struct rather than a brush, so a glow effect can read the colour directly.
        /// </summary>
        [Browsable(true), Description("获取或设置边框光晕的画刷。")]
        public Color BorderDropShadowColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Color)GetValue(BorderDropShadowColorProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(BorderDropShadowColorProperty, value);
            }
        }
        /// <summary>
        /// Despite the Color suffix it holds a SolidColorBrush, not a Color.
        /// </summary>
        [Browsable(true), Description("获取或设置边框光晕的画刷。")]
        public SolidColorBrush CheckAllBackgroundColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)GetValue(CheckAllBackgroundColorProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(CheckAllBackgroundColorProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, this sizes the input part to the right of the label and leaves the
        /// label's width to LabelContainerWidth.
        /// </summary>
        [Description("获取或设置输入框（即除标签外，右侧控件）高度。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double HostHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)GetValue(HostHeightProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(HostHeightProperty, value);
            }
        }
        /// <summary>
        /// The width counterpart of HostHeight. The total width is left to layout and is not
        /// computed here.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("获取或设置输入框（即除标签外，右侧控件）宽度。")]
        public double HostWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)GetValue(HostWidthProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(HostWidthProperty, value);
            }
        }
        /// <summary>
        /// A plain string, so formatted content cannot be put in the label through this property.
        /// </summary>
        [Description("获取或设置标签元素的文本内容。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public string LabelContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(LabelContentProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelContentProperty, value);
            }
        }
        /// <summary>
        /// Sets the width of the label area that sits beside the input part sized by HostWidth.
        /// </summary>
        [Description("获取或设置标签元素的宽度。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelContainerWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)GetValue(LabelContainerWidthProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelContainerWidthProperty, value);
            }
        }
        /// <summary>
        /// Typed as Brush, so any brush can colour the label text.
        /// </summary>
        [Description("获取或设置标签字体颜色的画刷。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush LabelFontBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush)GetValue(LabelFontBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelFontBrushProperty, value);
            }
        }
        /// <summary>
        /// Horizontal placement of the label inside its container, whose width comes from
        /// LabelContainerWidth.
        /// </summary>
        [Browsable(true), Description("获取或设置标签横向的对齐方式。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public HorizontalAlignment LabelHorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (HorizontalAlignment)GetValue(LabelHorizontalAlignmentProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelHorizontalAlignmentProperty, value);
            }
        }
        /// <summary>
        /// Vertical placement of the label; it matters when HostHeight makes the row taller than
        /// the label text.
        /// </summary>
        [Description("获取或设置标签纵向的对齐方式。"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public VerticalAlignment LabelVerticalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (VerticalAlignment)GetValue(LabelVerticalAlignmentProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelVerticalAlignmentProperty, value);
            }
        }
        /// <summary>
        /// Font size for the label only; the control's own FontSize is separate.
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的字号。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)GetValue(LabelFontSizeProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelFontSizeProperty, value);
            }
        }
        /// <summary>
        /// Thickness is a struct with four sides, so a value such as 0,0,5,0 adds space only to the
        /// right of the label.
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的外边距。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness LabelContentMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Thickness)GetValue(LabelContentMarginProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(LabelContentMarginProperty, value);
            }
        }
        /// <summary>
        /// Background for the selected item in the drop-down list; SolidColorBrush narrows the
        /// allowed brushes.
        /// </summary>
        [Browsable(true), Description("获取或设置选中项背景的画刷。")]
        public SolidColorBrush ItemSelectedBackgroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)GetValue(ItemSelectedBackgroundBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ItemSelectedBackgroundBrushProperty, value);
            }
        }
        /// <summary>
        /// Background for the item under the mouse, kept apart from the selected-item brush.
        /// </summary>
        [Description("获取或设置鼠标悬停时项背景的画刷。"), Browsable(true)]
        public SolidColorBrush ItemMouseOverBackgroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)GetValue(ItemMouseOverBackgroundBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ItemMouseOverBackgroundBrushProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, switches on the multi-column mode used for both single and multiple
        /// selection.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("是否启动 单选/多选 多列模式")]
        public bool EnableCheckLabelModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(EnableCheckLabelModelProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(EnableCheckLabelModelProperty, value);
            }
        }
        /// <summary>
        /// This declaration hides the inherited ItemsControl.ItemsSource, so code holding the
        /// control as ComboBox or ItemsControl calls the base accessors instead of these. The two
        /// agree only if ItemsSourceProperty here resolves to the same dependency property the base
        /// uses.
        /// </summary>
        [Browsable(true), Description("获取或设置用于生成 System.Windows.Controls.ItemsControl 的内容的集合"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public System.Collections.IEnumerable ItemsSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        /// <summary>
        /// Chooses between the modes in EnumSelectionModel; its Description gives single selection
        /// as the default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(true), Description("下拉选中模式，默认单选")]
        public EnumSelectionModel SelectionModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (EnumSelectionModel)GetValue(SelectionModelProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(SelectionModelProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, lists the columns to show, separated by ", ", with an empty value
        /// meaning all columns. The string is stored unparsed here.
        /// </summary>
        [Description("需要显示的列，以\", \"隔开，为空时全部显示"), EditorBrowsable(EditorBrowsableState.Advanced), Browsable(true)]
        public string DisplayColumnNames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(DisplayColumnNamesProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(DisplayColumnNamesProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, names the column whose value goes into the text box after a
        /// selection; when empty, the first column is used, or in single mode all displayed columns
        /// are shown.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(true), Description("选中后在文本框中显示的列名，为空时为第一列字段(单选模式，若为空，文本框显示下拉框内所有显示列的信息)")]
        public string Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(KeyProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(KeyProperty, value);
            }
        }
        /// <summary>
        /// A single char, so only one character can separate the selected entries in the joined
        /// string.
        /// </summary>
        [Description("用于分隔选中项字符串集合的字符，默认是\", \""), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public char SplitMark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (char)GetValue(SplitMarkProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(SplitMarkProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, makes a selected item's sort index one more than the current
        /// highest index.
        /// </summary>
        [Description("是否启动选中项索引再原最大索引基础加1排序")]
        public bool IsMaxSortIndexAdd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsMaxSortIndexAddProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsMaxSortIndexAddProperty, value);
            }
        }
        /// <summary>
        /// A WPF Style whose TargetType, if set, must match the editable text box it is applied to,
        /// or applying it will fail.
        /// </summary>
        [Description("可编辑输入框样式"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style EditableTextBoxStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Style)GetValue(EditableTextBoxStyleProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(EditableTextBoxStyleProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, allows text that matches no entry in the data source.
        /// </summary>
        [Description("是否允许输入数据源意外的值")]
        public bool IsInputOutOfItemsSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsInputOutOfItemsSourceProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsInputOutOfItemsSourceProperty, value);
            }
        }
        /// <summary>
        /// Chooses one of the matching modes in EnumTextSearchModel for text typed into the box.
        /// </summary>
        [Browsable(true), Description("文本搜索模式"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public EnumTextSearchModel TextSearchModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (EnumTextSearchModel)GetValue(TextSearchModelProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(TextSearchModelProperty, value);
            }
        }
        /// <summary>
        /// Per its Description, holds the content of the text box and is stored apart from the base
        /// ComboBox Text.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("文本框中的内容")]
        public string InnerText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(InnerTextProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(InnerTextProperty, value);
            }
        }
        /// <summary>
        /// A plain string with no format check here; OnCurrentLanguageChanged below has the
        /// signature of the change callback that turns a new value into refreshed display text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(true), Description("当前语言")]
        public string CurrentLanguage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(CurrentLanguageProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(CurrentLanguageProperty, value);
            }
        }
        /// <summary>
        /// Static, as WPF property callbacks must be; d is the instance whose property changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnCurrentLanguageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast uses as, which gives null rather than throwing for an object of another
            // type.
            HsComboBox c = d as HsComboBox;
            // BuildDisplayText runs first and its result goes straight to SetDisplayText, so the
            // box shows text rebuilt from the control's current state as soon as the language
            // changes.
            c.SetDisplayText(c.BuildDisplayText());
        }
    }
}
