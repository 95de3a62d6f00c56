/*
 * Exposes the HsComboBox settings as ordinary .NET properties, each of which only forwards to
 * GetValue or SetValue on the matching ...Property dependency-property field of the class. Reads
 * unbox or cast the stored object to the declared type, and writes pass the value straight to the
 * dependency-property system. Change callbacks, coercion, defaults and inheritance therefore come
 * from how those fields are registered, not from these accessors. XAML bindings, styles and
 * animations set the fields directly without calling these setters, so any logic added to a setter
 * here would be skipped in those cases. Three values (IsSelectAllFliter, HasValueChanged,
 * IsHasFocuse) can only be assigned through their wrappers from inside the class.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        #region Props
        /// <summary>
        /// These attributes only shape tooling. Browsable(true) keeps the property in designer
        /// property grids, and EditorBrowsableState.Advanced hides it from IntelliSense unless
        /// advanced members are shown. The same pair recurs on most properties below.
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置筛选结果全选状态")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool? IsSelectAllFliter
        {
            // The cast is to bool?, so a null stored value reads back as null, a third state
            // beside true and false. The plain bool wrappers below would throw on a stored null,
            // because unboxing null to a non-nullable value type fails.
            get { return (bool?)GetValue(IsSelectAllFliterProperty); }
            // Private, so outside code can read or bind to this state, but only the control itself
            // can assign it through this wrapper.
            private set
            {
                SetValue(IsSelectAllFliterProperty, value);
            }
        }

        [Browsable(true)]
        [Description("下拉列表删除按钮图标资源Key值")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string DeleteIconResourceKey
        {
            // Holds a resource key string, not the icon itself. A null or unmatched key passes
            // through unchanged here, and any resource lookup happens wherever the key is
            // consumed.
            get { return (string)GetValue(DeleteIconResourceKeyProperty); }
            set { SetValue(DeleteIconResourceKeyProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标记元素的标记。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string LabelRemark
        {
            get { return (string)GetValue(LabelRemarkProperty); }
            set { SetValue(LabelRemarkProperty, value); }
        }

        [Browsable(true)]
        [Description("弹出框位置")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public PlacementMode PopupPlacement
        {
            // PlacementMode is the System.Windows.Controls.Primitives enum, the same type that
            // Popup.Placement uses.
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }

        [Browsable(true)]
        [Description("弹出框是否置顶")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool PopupIsTopMost
        {
            get { return (bool)GetValue(PopupIsTopMostProperty); }
            set { SetValue(PopupIsTopMostProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标记的字体颜色画刷。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush LabelRemarkBrush
        {
            // Brush is a reference type, so a null stored value casts without error and reads back
            // as null instead of throwing.
            get { return (Brush)GetValue(LabelRemarkBrushProperty); }
            set { SetValue(LabelRemarkBrushProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标记横向的对齐方式。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public HorizontalAlignment LabelRemarkHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(LabelRemarkHorizontalAlignmentProperty); }
            set { SetValue(LabelRemarkHorizontalAlignmentProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标记纵向的对齐方式。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public VerticalAlignment LabelRemarkVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(LabelRemarkVerticalAlignmentProperty); }
            set { SetValue(LabelRemarkVerticalAlignmentProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签元标记素的外边距。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness LabelRemarkContentMargin
        {
            // Thickness is a struct, so the getter returns a copy. Changing Left on a local copy
            // does not affect the control; a whole new Thickness must be assigned.
            get { return (Thickness)GetValue(LabelRemarkContentMarginProperty); }
            set { SetValue(LabelRemarkContentMarginProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标签标记元素的字号。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelRemarkFontSize
        {
            // The wrapper does no range check, so whether zero, negative or NaN sizes are rejected
            // depends entirely on the field's registration.
            get { return (double)GetValue(LabelRemarkFontSizeProperty); }
            set { SetValue(LabelRemarkFontSizeProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标签标签标记元素的字体。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public FontFamily LabelRemarkFontFamily
        {
            get { return (FontFamily)GetValue(LabelRemarkFontFamilyProperty); }
            set { SetValue(LabelRemarkFontFamilyProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置用省略号代替左侧多余标记文本")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TextTrimming LabelRemarkTextTrimming
        {
            // TextTrimming is the WPF enum with None, CharacterEllipsis and WordEllipsis.
            get { return (TextTrimming)GetValue(LabelRemarkTextTrimmingProperty); }
            set { SetValue(LabelRemarkTextTrimmingProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置标签标记元素的宽度。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelRemarkContainerWidth
        {
            // A plain double passed through unchanged; NaN, zero or negative widths are not
            // filtered by this wrapper.
            get { return (double)GetValue(LabelRemarkContainerWidthProperty); }
            set { SetValue(LabelRemarkContainerWidthProperty, value); }
        }

        [Browsable(true)]
        [Description("HsComboBox控件设置SelectionModel为Single的时候，支持禁用ctrl+a快捷键操作")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EnableDropDownWhenCtrlA
        {
            // Only stores the flag; the wrapper itself handles no key input and does not check the
            // selection mode.
            get { return (bool)GetValue(EnableDropDownWhenCtrlAProperty); }
            set { SetValue(EnableDropDownWhenCtrlAProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置下拉框选项下划线的颜色。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush UnderLineBrush
        {
            get { return (Brush)GetValue(UnderLineBrushProperty); }
            set { SetValue(UnderLineBrushProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置在输入过程中匹配时是否全选")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CheckAllWhenInputtingMacthed
        {
            // A stored flag only; reading or writing it selects nothing by itself.
            get { return (bool)GetValue(CheckAllWhenInputtingMacthedProperty); }
            set { SetValue(CheckAllWhenInputtingMacthedProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置是否显示下划线效果。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool UnderLineVisibility
        {
            // Stores a bool, unlike DropDownPopupSearchVisibility, which stores a Visibility
            // value. The two are not interchangeable in bindings without a conversion.
            get { return (bool)GetValue(UnderLineVisibilityProperty); }
            set { SetValue(UnderLineVisibilityProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置 下拉框项内容是否统一对齐")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsItemContentUnifiedAlign
        {
            get { return (bool)GetValue(IsItemContentUnifiedAlignProperty); }
            set { SetValue(IsItemContentUnifiedAlignProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置 下拉框项多列时，是否统一列宽")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsSameWidth
        {
            // Only stores the flag; no column widths are computed in this accessor.
            get { return (bool)GetValue(IsSameWidthProperty); }
            set { SetValue(IsSameWidthProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置下拉框中是否开启搜索模式")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool DropDownPopupSearchMode
        {
            get
            {
                // Reads DropDownPopupSearchModeProperty, a different field from
                // DropDownPopupSearchVisibilityProperty. Setting this flag through its wrapper
                // does not by itself change the stored visibility value.
                return (bool)GetValue(DropDownPopupSearchModeProperty);
            }
            set
            {
                SetValue(DropDownPopupSearchModeProperty, value);
            }
        }

        [Browsable(true)]
        [Description("获取或设置下拉框中搜索框是否显示")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Visibility DropDownPopupSearchVisibility
        {
            get
            {
                // Visibility has three values: Hidden keeps the element's layout space, while
                // Collapsed releases it.
                return (Visibility)GetValue(DropDownPopupSearchVisibilityProperty);
            }
            set
            {
                SetValue(DropDownPopupSearchVisibilityProperty, value);
            }
        }

        [Browsable(true)]
        [Description("获取或设置是否允许点击文本框下拉列表")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsEnableClickDown
        {
            get
            {
                // Unboxed as bool, so the field must never hold null for reads to succeed.
                return (bool)GetValue(IsEnableClickDownProperty);
            }
            set
            {
                SetValue(IsEnableClickDownProperty, value);
            }
        }

        #region 水印相关

        [Browsable(true)]
        [Description("获取或设置文本框的水印边距。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness WatermarkMargin
        {
            get { return (Thickness)GetValue(WatermarkMarginProperty); }
            set { SetValue(WatermarkMarginProperty, value); }
        }

        #endregion

        #region IInputControl

        /// <summary>
        /// 指示 Value 是否已经改变过
        /// </summary>
        public bool HasValueChanged
        {
            get
            {
                // Private setter, so callers can only read this flag; the wrapper never compares
                // values itself.
                return (bool)GetValue(HasValueChangedProperty);
            }
            private set
            {
                SetValue(HasValueChangedProperty, value);
            }
        }

        [Browsable(true)]
        [Description("获取或设置控件原始值。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string OriginalValue
        {
            // Held as a string independently of the current selection. This wrapper does no
            // comparison with the current value.
            get { return (string)GetValue(OriginalValueProperty); }
            set { SetValue(OriginalValueProperty, value); }
        }

        #endregion

        #region ILabelControl

        /// <summary>
        /// 获取或设置一个值，指示是否支持文本框获取焦点时全选文本
        /// </summary>
        [Description("获取或设置一个值，指示是否支持文本框获取焦点时全选文本。")]
        [Category("Behavior")]
        [Bindable(true)]
        [DefaultValue(false)]
        public bool SelectAllOnlyFocus
        {
            get { return (bool)GetValue(SelectAllOnlyFocusProperty); }
            set { SetValue(SelectAllOnlyFocusProperty, value); }
        }

        /// <summary>
        /// 获取或设置一个值，指示是否支持文本框获取焦点时全选文本
        /// </summary>
        [Description("获取或设置一个值，指示是否支持文本框获取焦点时全选文本。")]
        [Category("Behavior")]
        [Bindable(true)]
        [DefaultValue(false)]
        public bool SelectAllOnFocus
        {
            // Reads and writes SelectAllOnFocusProperty, not SelectAllOnlyFocusProperty. The two
            // wrappers share a description but are distinct members.
            get { return (bool)GetValue(SelectAllOnFocusProperty); }
            set { SetValue(SelectAllOnFocusProperty, value); }
        }

        #endregion

        #region 下拉选项用于搜索的列，以", "隔开
        /// <summary>
        /// 以", "隔开搜索的列
        /// </summary>
        [Browsable(true)]
        [Description("需要用于搜索的列，以\", \"隔开，为空时默认DisplayColumnNames")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public String SearchColumnNames
        {
            // A null or empty string is stored as is. The getter does no splitting, so parsing the
            // ", " separator and the fallback happen wherever the value is read.
            get { return (string)GetValue(SearchColumnNamesProperty); }
            set { SetValue(SearchColumnNamesProperty, value); }
        }
        #endregion

        [Browsable(true)]
        [Description("获取或设置 右侧清除图标资源Key值")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string ClearIconResourceKey
        {
            // Like DeleteIconResourceKey, this holds only the key string, so the icon is resolved
            // wherever the key is used.
            get { return (string)GetValue(ClearIconResourceKeyProperty); }
            set { SetValue(ClearIconResourceKeyProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置是否在下拉框中应用清除按钮")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsApplyClearIconButton
        {
            // A stored flag; setting it creates or removes no button in this accessor.
            get { return (bool)GetValue(IsApplyClearIconButtonProperty); }
            set { SetValue(IsApplyClearIconButtonProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置下拉框中文本默认色")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush DefaultItemForeground
        {
            get { return (Brush)GetValue(DefaultItemForegroundProperty); }
            set { SetValue(DefaultItemForegroundProperty, value); }
        }

        [Browsable(true)]
        [Description("是否修复输入法被Popup遮挡")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsRepairInputMethodUnderPopup
        {
            get { return (bool)GetValue(IsRepairInputMethodUnderPopupProperty); }
            set { SetValue(IsRepairInputMethodUnderPopupProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置删除下拉项时是否清空文本")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsClearText
        {
            // Only records the choice; no text is cleared here.
            get { return (bool)GetValue(IsClearTextProperty); }
            set { SetValue(IsClearTextProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置下拉项打开时否旋转下拉图标按钮")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsRotateDropDownIcon
        {
            get { return (bool)GetValue(IsRotateDropDownIconProperty); }
            set { SetValue(IsRotateDropDownIconProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置下拉按钮选中的前景色")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public SolidColorBrush ToggleBtnCheckedForeground
        {
            // The getter casts to SolidColorBrush, so the stored value must be a SolidColorBrush
            // or null. A gradient or other Brush stored through SetValue would throw
            // InvalidCastException on read.
            get { return (SolidColorBrush)GetValue(ToggleBtnCheckedForegroundProperty); }
            set { SetValue(ToggleBtnCheckedForegroundProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置下拉按钮选中的背景色")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public SolidColorBrush ToggleBtnCheckedBackground
        {
            // The same SolidColorBrush cast rule applies to the checked background.
            get { return (SolidColorBrush)GetValue(ToggleBtnCheckedBackgroundProperty); }
            set { SetValue(ToggleBtnCheckedBackgroundProperty, value); }
        }

        [Browsable(true)]
        [Description("获取或设置校验错误Popup是否显示")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool ShowValidationPopup
        {
            // Unboxed as bool, like the other flags; showing or hiding any popup is not done in
            // this accessor.
            get{ return (bool)GetValue(ShowValidationPopupProperty);  }
            set { SetValue(ShowValidationPopupProperty, value); }
        }

        [Browsable(true)]
        [Description("获取控件是否获取焦点")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsHasFocuse
        {
            get { return (bool)GetValue(IsHasFocuseProperty); }
            // Only code in the class can assign this focus flag through the wrapper; callers can
            // read it or bind to it one way.
            private set { SetValue(IsHasFocuseProperty, value); }
        }

        /// <summary>
        /// 标签容器的最大宽度，默认为Double.MaxValue，有最大宽度时由HsWrapPanel或其它控件执行测量。
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置标签容器的最大宽度。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelContainerMaxWidth
        {
            // The wrapper passes the value through without clamping, so any measuring against this
            // limit happens in the consuming layout code.
            get { return (double)GetValue(LabelContainerMaxWidthProperty); }
            set { SetValue(LabelContainerMaxWidthProperty, value); }
        }
        #endregion

        #region IItemsControl

        /// <summary>
        /// 获取或设置一个值，指示是否可以选择 Item
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置是否可以选中下拉项")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CanSelectItem
        {
            // Stored flag only; the wrapper does not cancel or change any existing selection when
            // this is set to false.
            get { return (bool)GetValue(CanSelectItemProperty); }
            set { SetValue(CanSelectItemProperty, value); }
        }

        /// <summary>
        /// 获取或设置弹出框位置的偏移量。
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置下拉窗口的弹出位置水平偏移量。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double PopupHorizontalOffset
        {
            // A plain double with no clamping, so negative offsets are passed through as given.
            get { return (double)GetValue(PopupHorizontalOffsetProperty); }
            set { SetValue(PopupHorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// 获取或设置弹出窗口的最小宽度。
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置下拉窗口的最小宽度。")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double PopupMinWidth
        {
            // The wrapper does not check for negative or NaN input; any such check depends on the
            // field's registration.
            get { return (double)GetValue(PopupMinWidthProperty); }
            set { SetValue(PopupMinWidthProperty, value); }
        }
        #endregion
    }
}
