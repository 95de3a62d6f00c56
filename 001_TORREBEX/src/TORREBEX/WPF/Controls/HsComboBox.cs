/*
 * A WPF ComboBox subclass with a label, validation and single or multiple selection over
 * CheckableItem entries. The constructor resets every state field and subscribes OnComboBoxLoaded
 * to Loaded. Once the template exists, the Loaded handler finds the first HsTextBox and the last
 * HsComboBoxPopup and hooks their text, focus and close events. BuildDisplayText reads
 * ItemTextCache, the items currently checked with their texts, and joins them with SplitMark. The
 * hiding IsDropDownOpen property reads and writes the template popup instead of the base ComboBox
 * state.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TORREBEX.WPF.Controls;


/// <summary> 
/// 说明：自定义下拉框，支持编辑模式和只读模式、单选 / 多选（CheckComboBox）、搜索匹配、标签显示和输入验证。
/// </summary>
[TemplatePart(Name = "PART_EditableTextBox_ct", Type = typeof(HsTextBox))]
[TemplatePart(Name = "PART_DropDownToggle",     Type = typeof(ToggleButton))]
[TemplatePart(Name = "PART_Popup", Type = typeof(HsComboBoxPopup))]
[TemplatePart(Name = "DropDownScrollViewer", Type = typeof(ScrollViewer))]
public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
{
    #region Constructure

    /// <summary>
    /// 构造方法
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HsComboBox():base()
    {
        // The label block and the template elements below all start as null and are filled in
        // later, for example by OnComboBoxLoaded. Any code that touches them has to tolerate null
        // until then, as IsDropDownOpen does for DropDownPopup.
        labelTextBlock = null;

        // Created empty rather than left null, so lookups keyed by column name work even before
        // any widths are supplied.
        columnWidths = new Dictionary<string, double>();

        itemsView = null;

        allItems = null;

        templateFactory = null;

        // While DropDownPopup is null, the IsDropDownOpen getter reports false and its setter
        // ignores every write.
        DropDownPopup = null;

        eToggleButton = null;

        editableTextBox = null;

        SearchTextBox = null;

        // OnComboBoxLoaded tests this field for null before it searches the visual tree. Once a
        // popup is stored, later Loaded events skip the search, so the placement callback is
        // attached only once.
        SecondaryPopup = null;

        // Assigned in OnComboBoxLoaded to the first HsTextBox found in the template, and only when
        // check-label mode is off.
        plainTextBox = null;

        selectAllCheckBox = null;

        DropDownScroller = null;

        // isReady starts true, while the guard flags that follow start false, so the first
        // selection or check-all pass is not treated as re-entrant.
        isReady = true;

        isSelectionSuspended = false;

        // Guard for select-all handling. It starts cleared so the first check-all is processed
        // normally.
        checkAllGuard = false;

        isClearingLabel = false;

        // Starts false, so a freshly built control does not report an empty search result.
        HasNoMatches = false;

        // Automatic checking starts enabled and must be switched off explicitly.
        isAutoCheckEnabled = true;

        // Starts at index 0, the first item, rather than -1, which ComboBox.SelectedIndex uses to
        // mean no selection.
        LastSelectedIndex = 0;

        // Holds no input language at construction. A language can be recorded later so that it can
        // be restored.
        PreviousInputLanguage = null;

        IsTextEdited = false;

        isHandlingKey = false;

        isFocusLocked = false;

        // Starts empty, and BuildDisplayText treats an empty cache as nothing checked: it returns
        // null, or InnerText when free input is allowed.
        ItemTextCache = new Dictionary<CheckableItem, string>();

        // Replaces the null assigned earlier in the constructor, so allItems is a non-null, empty
        // collection by the time the constructor returns.
        allItems = new ObservableCollection<CheckableItem>();

        // Loaded can fire more than once, for example when the control is removed from the visual
        // tree and added again. The handler therefore unsubscribes before subscribing, and it
        // guards the popup search with a null check.
        this.Loaded += this.OnComboBoxLoaded;
    }

    #endregion

    #region Variables（Private）

    /// <summary>
    /// 标签文本元素
    /// </summary>
    private TextBlock? labelTextBlock;

    /// <summary>
    /// 各列的宽度
    /// </summary>
    private Dictionary<string, double> columnWidths;

    /// <summary>
    /// 绑定选项集合视图
    /// </summary>
    private ICollectionView? itemsView;

    /// <summary>
    /// 绑定数据实体
    /// </summary>
    private ObservableCollection<CheckableItem>? allItems;

    /// <summary>
    /// 模板元素工厂
    /// </summary>
    private FrameworkElementFactory? templateFactory;

    /// <summary>
    /// 弹窗面板
    /// </summary>
    private HsComboBoxPopup? DropDownPopup;

    /// <summary>
    /// 下拉按钮
    /// </summary>
    private ToggleButton? eToggleButton;

    /// <summary>
    /// 编辑模式的文本框
    /// </summary>
    private HsTextBox? editableTextBox;

    /// <summary>
    /// 搜索模块的文本框
    /// </summary>
    private HsTextBox? SearchTextBox;

    /// <summary>
    /// 搜索模块的弹窗
    /// </summary>
    private HsComboBoxPopup? SecondaryPopup;

    /// <summary>
    /// 模板内的文本框
    /// </summary>
    private HsTextBox? plainTextBox;

    /// <summary>
    /// 全选CheckBox
    /// </summary>
    private HsCheckBox? selectAllCheckBox;

    /// <summary>
    /// 下拉滚动条
    /// </summary>
    private ScrollViewer? DropDownScroller;

    /// <summary>
    /// 默认宽度
    /// </summary>
    private static double defaultWidth;

    /// <summary>
    /// 多选模式下的值
    /// </summary>
    private Dictionary<CheckableItem, string> ItemTextCache;

    /// <summary>
    /// 是否已加载
    /// </summary>
    private bool isLoaded;

    /// <summary>
    /// 是否就绪
    /// </summary>
    private bool isReady;

    /// <summary>
    /// 是否暂停选项改变的处理
    /// </summary>
    private bool isSelectionSuspended;

    /// <summary>
    /// 全选处理中的标志
    /// </summary>
    private bool checkAllGuard;

    /// <summary>
    /// 是否正在清空标签
    /// </summary>
    private bool isClearingLabel;

    /// <summary>
    /// 保存的选中项
    /// </summary>
    private object? SavedCheckedItem;

    /// <summary>
    /// 是否没有匹配项
    /// </summary>
    private bool HasNoMatches;

    #endregion

    #region Variables（public）


    #region 依赖属性-Showkit

    /// <summary>
    /// 获取或设置 该自定义组件输入框焦点时的边框样式展示!
    /// </summary>
    public static readonly DependencyProperty BorderFocusBrushProperty;

    ///<summary>
    ///获取或设置是否属于DataGrid中的CheckColumn组件了。
    ///</summary>
    public static readonly DependencyProperty IsOnDatagridProperty;

    ///<summary>
    ///获取或设置默认选中第一项
    ///</summary>
    public static readonly DependencyProperty DefaultSelectedFirstProperty;

    /// <summary>
    /// 获取或设置当存在输入时，IsChecked的属性
    /// </summary>
    public static readonly DependencyProperty IsCheckedWhenInputProperty;

    /// <summary>
    /// 获取或设置是否展示该下拉框的验证文本框样式
    /// </summary>
    public static readonly DependencyProperty ShowValidationBorderProperty;

    /// <summary>
    /// 获取或设置是否是最大排序号添加
    /// </summary>
    public static readonly DependencyProperty IsMaxSortIndexAddProperty;

    /// <summary>
    /// 获取或设置是否允许输入超出数据源范围的文本
    /// </summary>
    public static readonly DependencyProperty IsInputOutOfItemsSourceProperty;

    /// <summary>
    /// 获取或设置该自定义组件边框阴影颜色
    /// </summary>
    public static readonly DependencyProperty BorderDropShadowColorProperty;

    /// <summary>
    /// 获取或设置全选CheckBox背景色
    /// </summary>
    public static readonly DependencyProperty CheckAllBackgroundColorProperty;

    /// <summary>
    /// 获取或设置该自定义组件鼠标悬浮时的边框样式展示!
    /// </summary>
    public static readonly DependencyProperty BorderMouseOverBrushProperty;

    /// <summary>
    /// 获取或设置该自定义组件背景阴影是否显示
    /// </summary>
    public static readonly DependencyProperty BorderShadowVisibilityProperty;


    /// <summary>
    /// 获取或设置组件是否锁定状态
    /// </summary>
    public static readonly DependencyProperty IsLockProperty;

    /// <summary>
    /// 获取或设置是否检查验证
    /// </summary>
    public static readonly DependencyProperty IsStartValidationProperty;

    /// <summary>
    /// 获取或设置锁定按钮的可见性
    /// </summary>
    public static readonly DependencyProperty LockButtonVisibilityProperty;

    /// <summary>
    /// A static readonly identifier like the others here. It can only be assigned by a static field
    /// initializer or the static constructor of this class.
    /// </summary>
    public static readonly DependencyProperty ButtonsAlignmentProperty;

    /// <summary>
    /// 获取或设置当文本框无内容时文本框的水印文字。
    /// </summary>
    public static readonly DependencyProperty WatermarkProperty;

    /// <summary>
    /// 获取或设置文本框的水印文字大小。
    /// </summary>
    [Description("获取或设置文本框的水印文字大小。")]
    [Browsable(true)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static readonly DependencyProperty WatermarkSizeProperty;

    /// <summary>
    /// 获取或设置文本框的水印文字颜色。
    /// </summary>
    public static readonly DependencyProperty WatermarkBrushProperty;

    /// <summary>
    /// 获取或设置该自定义组件输入验证的规则定义...其实单独自定义的规则也可以被统一识别的！
    /// </summary>
    public static readonly DependencyProperty ValidationRulesProperty;

    /// <summary>
    /// 获取或设置该自定义组件输入验证的触发方式
    /// </summary>
    public static readonly DependencyProperty ValidationTriggerProperty;

    /// <summary>
    /// 获得或设置自定义规则验证的正则表达式
    /// </summary>
    public static readonly DependencyProperty ValidationRegularProperty;

    ///<summary>
    ///获取自定义控件是否有验证错误
    ///</summary>
    public static readonly DependencyPropertyKey HasValidationErrorProperty;

    /// <summary>
    /// 根据方位设置该自定义组件的验证提示消息
    /// </summary>
    public static readonly DependencyProperty ValidationPlacementModeProperty;

    /// <summary>
    /// 设置输入光标的颜色
    /// </summary>
    public static readonly DependencyProperty CaretBrushProperty;

    ///<summary>
    ///获取或设置标签内容-文本
    ///</summary>
    public static readonly DependencyProperty LabelContentProperty;

    /// <summary>
    /// 设置该组件宽度
    /// </summary>
    public static readonly DependencyProperty HostWidthProperty;

    /// <summary>
    /// 设置该组件高度
    /// </summary>
    public static readonly DependencyProperty HostHeightProperty;


    /// <summary>
    /// 获取或设置标签容器的大小-因为每个标签内容长度不一致，因此，需要获取标签的容器宽度以适应调整各个组件的尺寸大小。
    /// </summary>
    public static readonly DependencyProperty LabelContainerWidthProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签文本颜色的属性
    /// </summary>
    public static readonly DependencyProperty LabelFontBrushProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签水平对齐方式的属性
    /// </summary>
    public static readonly DependencyProperty LabelHorizontalAlignmentProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签垂直对齐方式的属性
    /// </summary>
    public static readonly DependencyProperty LabelVerticalAlignmentProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签文本大小的属性
    /// </summary>
    public static readonly DependencyProperty LabelFontSizeProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签内容的边距
    /// </summary>
    public static readonly DependencyProperty LabelContentMarginProperty;

    /// <summary>
    /// 获取或设置该组件的选中的选项的背景画刷
    /// </summary>
    public static readonly DependencyProperty ItemSelectedBackgroundBrushProperty;

    /// <summary>
    /// 获取或设置该组件的鼠标悬浮的所在选项的背景画刷
    /// </summary>
    public static readonly DependencyProperty ItemMouseOverBackgroundBrushProperty;

    /// <summary>
    /// 获取启用 可检查CheckLabel的模式 者 可检查DataGrid中的CheckLabel的模式
    /// </summary>
    public static readonly DependencyProperty EnableCheckLabelModelProperty;

    /// <summary>
    /// 获取或设置组件绑定数据源
    /// </summary>
    public static readonly new DependencyProperty ItemsSourceProperty;

    /// <summary>
    /// 获取或设置选择模式
    /// </summary>
    public static readonly DependencyProperty SelectionModelProperty;

    /// <summary>
    /// 是否为多选模式
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsMultipleSelectionMode()
    {
        // Any SelectionModel value other than Single counts as multiple selection, so a value
        // added to the enum later would also land here.
        return SelectionModel != EnumSelectionModel.Single;
    }

    /// <summary>
    /// 获得在CheckLabel模式下的文本
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string? BuildDisplayText()
    {
        // With nothing checked, free text is shown only when input outside the items source is
        // allowed and InnerText is non-empty. Every other case returns null, not an empty string.
        if (this.ItemTextCache == null || this.ItemTextCache.Count == 0)
        {
            if (!string.IsNullOrEmpty(InnerText) && IsInputOutOfItemsSource)
            {
                return InnerText;
            }

            return null;
        }
        else
        {
            // Collects one segment per checked entry, with SplitMark after each one; the last mark
            // is trimmed at the end.
            StringBuilder checkedText = new StringBuilder();

            // 检查是否需要对字典进行排序
            if (IsMaxSortIndexAdd)
            {
                // 对字典进行排序，并更新 ItemTextCache
                this.ItemTextCache = this.ItemTextCache
                    .OrderBy(kvp => kvp.Key.SortIndex)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
            else
            {
                // 对字典进行排序，并更新 ItemTextCache
                this.ItemTextCache = this.ItemTextCache
                    .OrderBy(kvp => kvp.Key.Sort)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }

            // Enumerates the re-sorted dictionary just assigned to ItemTextCache, so segments come
            // out in ascending SortIndex order when IsMaxSortIndexAdd is set, and in ascending
            // Sort order otherwise.
            foreach (var item in this.ItemTextCache)
            {
                // A fresh builder per entry keeps the space-trimming below limited to this entry's
                // own text.
                StringBuilder checkedTextTemp = new StringBuilder();

                // Only the exact Single value takes this branch. Every other SelectionModel value
                // falls to the else branch, which produces text only for Multiple.
                if (SelectionModel == EnumSelectionModel.Single)
                {
                    // The space joins the sub-texts inside one entry, while SplitMark separates
                    // different entries.
                    string sperator = " ";
                    // With no Key set and check-label mode on, the entry's name parts are joined
                    // by spaces. For example, parts ["001","Alpha"] build "001 Alpha " and then
                    // trim to "001 Alpha".
                    if (string.IsNullOrEmpty(Key) && SelectionModel == EnumSelectionModel.Single && EnableCheckLabelModel)
                    {
                        // Each part is followed by the separator, which leaves exactly one
                        // trailing space for the trim below to remove.
                        foreach (string subStr in item.Key.GetEntryName())
                        {
                            checkedTextTemp.Append(subStr).Append(sperator);
                        }

                        // 去掉末尾的分隔符
                        if (checkedTextTemp.Length > 2)
                            checkedTextTemp.Replace(sperator, string.Empty, checkedTextTemp.Length - 2, 2);
                    }
                    else
                    {
                        // Otherwise the entry's property texts are preferred. Only when that list
                        // is null or empty does the cached value from the dictionary become the
                        // segment.
                        if (item.Key.GetPropertyTexts() is not null && item.Key.GetPropertyTexts().Count > 0)
                        {
                            foreach (string subStr in item.Key.GetPropertyTexts())
                            {
                                // The Replace call below removes spaces only within the last two
                                // characters. That drops the trailing separator but leaves the
                                // spaces between parts in place.
                                checkedTextTemp.Append(subStr).Append(sperator);
                            }

                            // 去掉末尾的分隔符
                            if (checkedTextTemp.Length > 2)
                                checkedTextTemp.Replace(sperator, string.Empty, checkedTextTemp.Length - 2, 2);
                        }
                        else
                            checkedTextTemp.Append(item.Value);
                    }

                }
                else
                {
                    // In multiple mode, text is produced only when EnableCheckLabelModel is on.
                    // Otherwise the entry's builder stays empty and only its SplitMark is appended
                    // below.
                    string sperator = " ";
                    // Without a Key, the cached value is used directly. For example, cache {B(Sort
                    // 2):"Beta", A(Sort 1):"Alpha"} with SplitMark "," builds "Alpha,Beta," and
                    // returns "Alpha,Beta".
                    if (string.IsNullOrEmpty(Key) && SelectionModel == EnumSelectionModel.Multiple && EnableCheckLabelModel)
                    {
                        checkedTextTemp.Append(item.Value);
                    }
                    else if (!string.IsNullOrEmpty(Key) && SelectionModel == EnumSelectionModel.Multiple && EnableCheckLabelModel)
                    {
                        // With a Key set, the entry's property texts are joined by spaces, just as
                        // in single mode. The cached value is the fallback when that list is null
                        // or empty.
                        if (item.Key.GetPropertyTexts() is not null && item.Key.GetPropertyTexts().Count > 0)
                        {
                            foreach (string subStr in item.Key.GetPropertyTexts())
                            {
                                checkedTextTemp.Append(subStr).Append(sperator);
                            }

                            // 去掉末尾的分隔符
                            if (checkedTextTemp.Length > 2)
                                checkedTextTemp.Replace(sperator, string.Empty, checkedTextTemp.Length - 2, 2);
                        }
                        else
                        {
                            // The fallback keeps the entry visible even when it exposes no
                            // property texts.
                            checkedTextTemp.Append(item.Value);
                        }
                    }
                }
                // Every segment, including the last, is followed by SplitMark. This is why the
                // result is shortened by one character afterwards.
                checkedText.Append(checkedTextTemp).Append(this.SplitMark);
            }

            // The concatenation of all segments, each one followed by SplitMark.
            string result = checkedText.ToString();
            // Only one character is cut from the end, which removes the final mark when SplitMark
            // is a single character. A result that does not contain the mark is returned
            // unchanged.
            return result.Contains(this.SplitMark) ? result.Substring(0, result.Length - 1) : result;
        }
    }

    /// <summary>
    /// Hidden from the property grid and from IntelliSense. Because it uses new rather than
    /// override, code that reaches the control through a ComboBox reference gets the base property,
    /// not this popup-backed one.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new bool IsDropDownOpen
    {
        // Reads the live IsOpen state of the template popup, and reports false until DropDownPopup
        // has been assigned.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => this.DropDownPopup is not null ? this.DropDownPopup.IsOpen : false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Before the popup has been found, writes are dropped silently. Nothing is queued to
            // open it later.
            if (this.DropDownPopup is null)
            {
                return;
            }

            // Skipping an unchanged value avoids assigning IsOpen again, so no redundant property
            // change reaches the popup.
            if (this.DropDownPopup.IsOpen == value)
            {
                return;
            }
            // Opening or closing goes straight through the popup, and any Opened or Closed
            // handlers attached to it will run.
            this.DropDownPopup.IsOpen = value;
        }
    }

    #endregion

    #region 依赖属性

    /// <summary>
    ///设置  / 获取 单选的搜索数据源的数据列名
    /// </summary>
    public static readonly DependencyProperty DisplayColumnNamesProperty;

    /// <summary>
    /// 设置  / 获取 选中项合并后主键查找对应选项的主键属性名
    /// </summary>
    public static readonly DependencyProperty KeyProperty;

    /// <summary>
    /// 设置多选的分隔符
    /// </summary>
    public static readonly DependencyProperty SplitMarkProperty;

    /// <summary>
    /// 编辑模式/只读模式之——加载下拉框搜索可编辑状态的文本框
    /// </summary>
    public static readonly DependencyProperty EditableTextBoxStyleProperty;

    /// <summary>
    /// 编辑模式/只读模式之——切换匹配搜索方式
    /// </summary>
    public static readonly DependencyProperty TextSearchModelProperty;

    /// <summary>
    /// 自定义选项模式下的文本 
    /// </summary>
    public static readonly DependencyProperty InnerTextProperty;

    /// <summary>
    /// 获取当前键盘的活动语言状态-基于IMM32输入法编辑器的方式
    /// </summary>
    public static readonly DependencyProperty CurrentLanguageProperty;

    /// <summary>
    /// 获取或设置组件的值
    /// </summary>
    public static readonly DependencyProperty CheckedItemsProperty;

    /// <summary>
    /// Key值获取选项的集合
    /// </summary>
    public static readonly DependencyProperty CheckedItemProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮背景色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnBackgroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮鼠标悬浮时的背景色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnMouseOverBackgroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮按下时的背景色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnPressedBackgroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮字体颜色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnForegroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮鼠标悬浮时的字体颜色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnMouseOverForegroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮按下时的字体颜色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnPressedForegroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮禁用时的字体颜色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnDisabledForegroundProperty;

    /// <summary>
    /// 获取或设置该组件选项选中时的字体颜色 
    /// </summary>
    public static readonly DependencyProperty ItemSelectedForegroundProperty;

    /// <summary>
    /// 获取或设置该自定义组件选项鼠标悬浮时的字体颜色
    /// </summary>
    public static readonly DependencyProperty ItemMouseOverForegroundProperty;

    /// <summary>
    /// 获取或设置该自定义组件下拉框的背景色
    /// </summary>
    public static readonly DependencyProperty DropBackgroundProperty;

    /// <summary>
    /// 获取或设置是否展示单击打开下拉框和关闭下拉框的按钮
    /// </summary>
    public static readonly DependencyProperty ToggleButtonVisibilityProperty;

    /// <summary>
    /// 获取或设置图标数据
    /// </summary>
    public static readonly DependencyProperty IconResourceKeyProperty;

    /// <summary>
    /// 获取或设置图标的边距
    /// </summary>
    public static readonly DependencyProperty IconMarginProperty;
    /// <summary>
    /// 获取或设置图标的颜色
    /// </summary>
    public static readonly DependencyProperty IconBrushProperty;

    /// <summary>
    /// 获取或设置图标的宽
    /// </summary>
    public static readonly DependencyProperty IconWidthProperty;

    /// <summary>
    /// 获取或设置图标的高
    /// </summary>
    public static readonly DependencyProperty IconHeightProperty;

    /// <summary>
    /// 获取或设置各列的宽度
    /// </summary>
    public static readonly DependencyProperty ColumnWidthsProperty;

    ///<summary>
    /// 设置下拉框边框的圆角度数
    ///</summary>
    public static readonly DependencyProperty CornerRadiusProperty;

    /// <summary>
    /// 获取或设置是否虚拟化
    /// </summary>
    public static readonly DependencyProperty IsVirtualizationedProperty;

    /// <summary>
    /// 获取或设置是否按回车打开建议框
    /// </summary>
    public static readonly DependencyProperty IsEnterDropDownOpenProperty;

    /// <summary>
    /// 获取或设置是否允许不按ESC或RETURN关闭建议框，（默认为按ESC和RETURN后关闭建议框）
    /// </summary>
    public static readonly DependencyProperty IsEnterDropDownCloseProperty;

    /// <summary>
    /// 获取或设置是否锁定鼠标滑动关闭建议框 以及聚焦关闭建议框
    /// </summary>
    public static readonly DependencyProperty IsLockDropDownOpenProperty;

    /// <summary>
    /// 设置选项项的外边距
    /// </summary>
    public static readonly DependencyProperty ItemMarginProperty;

    /// <summary>
    /// 设置该组件是否需要切换中英文输入法
    /// </summary>
    public static readonly DependencyProperty EnableInputMethodProperty;

    /// <summary>
    /// 设置单选模式下，是否可以支持模糊搜索 和 精准搜索匹配
    /// </summary>
    public static readonly DependencyProperty CanFuzzyMatchProperty;

    /// <summary>
    /// 设置搜索时是否使用多核CPU处理数据
    /// </summary>
    public static readonly DependencyProperty IsUseParallelLinqProperty;

    /// <summary>
    /// 设置是否支持全选
    /// </summary>
    public static readonly DependencyProperty CanSelectAllProperty;

    /// <summary>
    /// 设置CheckBox的样式
    /// </summary>
    public static readonly DependencyProperty CheckBoxStyleProperty;

    /// <summary>
    /// 设置是否支持自定义ToolTip
    /// </summary>
    public static readonly DependencyProperty IsShowToolTipProperty;

    /// <summary>
    /// 设置选项是否回顶部
    /// </summary>
    public static readonly DependencyProperty IsScrollerToTopProperty;

    /// <summary>
    /// 设置光标位置，true光标左侧，false是光标右侧
    /// </summary>
    public static readonly DependencyProperty IsCaretLeftProperty;

    /// <summary>
    /// 设置选项垂直滚动到顶部
    /// </summary>
    public static readonly DependencyProperty IsScrollToHomeProperty;

    /// <summary>
    /// 设置光标位置，true为自动模式（左匹配时，光标始终在左侧），false为手动模式
    /// </summary>
    public static readonly DependencyProperty IsCaretAutoChangedProperty;

    /// <summary>
    /// 设置搜索文本框的最大长度，超出则不予搜索，数据量大时性能优化用
    /// </summary>
    public static readonly DependencyProperty TextMaxLenthProperty;

    /// <summary>
    /// 设置弹框的宽度是否自适应
    /// </summary>
    public static readonly DependencyProperty IsDropDownWidthAutoProperty;

    /// <summary>
    /// 设置是否支持左右方向快捷键选择建议框的选项
    /// </summary>
    public static readonly DependencyProperty IsLeftRightCheckedProperty;

    /// <summary>
    /// 设置是否需要恢复以前选中的历史选项
    /// </summary>
    public static readonly DependencyProperty DoesRestoreCheckedItemProperty;

    /// <summary>
    /// 设置是否需要右方按钮清空搜索文本框的内容
    /// </summary>
    public static readonly DependencyProperty EnableRemoveItemProperty;

    /// <summary>
    /// 设置Label文本是否自动裁剪
    /// </summary>
    public static readonly DependencyProperty LabelTextTrimmingProperty;

    /// <summary>
    /// 设置下拉选项按钮箭头样式
    /// </summary>
    public static readonly DependencyProperty BtnArrowContentTemplateProperty;

    /// <summary>
    /// 默认全选CheckBox的属性
    /// </summary>
    public static readonly DependencyProperty IsSelectAllProperty;

    /// <summary>
    /// 筛选时全选CheckBox的属性
    /// </summary>
    public static readonly DependencyProperty IsSelectAllFliterProperty;

    /// <summary>
    /// 减号
    /// </summary>
    public static readonly DependencyProperty DeleteIconResourceKeyProperty;

    /// <summary>
    /// 设置Label的内容备注
    /// </summary>
    public static readonly DependencyProperty LabelRemarkProperty;

    /// <summary>
    /// 设置弹框方位，默认放置在底部
    /// </summary>
    public static readonly DependencyProperty PopupPlacementProperty;

    /// <summary>
    /// 设置弹框是否被置顶
    /// </summary>
    public static readonly DependencyProperty PopupIsTopMostProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容文本颜色的属性
    /// </summary>
    public static readonly DependencyProperty LabelRemarkBrushProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容水平对齐方式的属性
    /// </summary>
    public static readonly DependencyProperty LabelRemarkHorizontalAlignmentProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容垂直对齐方式的属性
    /// </summary>
    public static readonly DependencyProperty LabelRemarkVerticalAlignmentProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容的边距
    /// </summary>
    public static readonly DependencyProperty LabelRemarkContentMarginProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容文本大小的属性
    /// </summary>
    public static readonly DependencyProperty LabelRemarkFontSizeProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容文本字体样式的属性
    /// </summary>
    public static readonly DependencyProperty LabelRemarkFontFamilyProperty;

    /// <summary>
    /// 获取或设置该自定义组件标签备注内容文本裁剪的属性
    /// </summary>
    public static readonly DependencyProperty LabelRemarkTextTrimmingProperty;

    /// <summary>
    /// 获取或设置标签内容 - 备注的容器宽度
    /// </summary>
    public static readonly DependencyProperty LabelRemarkContainerWidthProperty;

    /// <summary>
    /// 设置是否支持Ctrl+A下拉选项框
    /// </summary>
    public static readonly DependencyProperty EnableDropDownWhenCtrlAProperty;

    /// <summary>
    /// 设置该自定义组件下划线颜色的属性
    /// </summary>
    public static readonly DependencyProperty UnderLineBrushProperty;

    /// <summary>
    /// 设置当输入匹配的内容时，是否自动全选
    /// </summary>
    public static readonly DependencyProperty CheckAllWhenInputtingMacthedProperty;

    /// <summary>
    /// 获取或设置该自定义组件下划线是否显示
    /// </summary>
    public static readonly DependencyProperty UnderLineVisibilityProperty;

    /// <summary>
    /// 设置每个选项的内容都是对齐的
    /// </summary>
    public static readonly DependencyProperty IsItemContentUnifiedAlignProperty;

    /// <summary>
    /// 设置每个选项的宽和建议框的宽是否对齐
    /// </summary>
    public static readonly DependencyProperty IsSameWidthProperty;

    /// <summary>
    /// 设置只读模式下的-选项搜索组件搜索框的插入位置：下拉框弹窗内，下拉框同级单独放置
    /// </summary>
    public static readonly DependencyProperty DropDownPopupSearchModeProperty;

    /// <summary>
    /// 设置只读模式下的-选项搜索组件搜索框的可见性
    /// </summary>
    public static readonly DependencyProperty DropDownPopupSearchVisibilityProperty;

    /// <summary>
    /// 是否需要开启按住箭头执行上下切换
    /// </summary>
    public static readonly DependencyProperty IsEnableClickDownProperty;

    /// <summary>
    /// 获取或设置水印文字的边距
    /// </summary>
    public static readonly DependencyProperty WatermarkMarginProperty;

    /// <summary>
    /// 获取或设置组件的值变化
    /// </summary>
    public static readonly DependencyProperty HasValueChangedProperty;

    /// <summary>
    /// 设置初始值
    /// </summary>
    public static readonly DependencyProperty OriginalValueProperty;

    /// <summary>
    /// 设置是否获取焦点后全选 和 获取焦点后不区分 全选时的 全选
    /// </summary>
    public static readonly DependencyProperty SelectAllOnlyFocusProperty;

    /// <summary>
    /// 获取或设置获取焦点时是否全选文本内容
    /// </summary>
    public static readonly DependencyProperty SelectAllOnFocusProperty;

    /// <summary>
    /// 获取或设置可支持单个搜索的搜索数据列
    /// </summary>
    public static readonly DependencyProperty SearchColumnNamesProperty;

    /// <summary>
    /// 获取或设置查询框后方的减号清空按钮资源
    /// </summary>
    public static readonly DependencyProperty ClearIconResourceKeyProperty;

    /// <summary>
    /// 是否使用清除按钮
    /// </summary>
    public static readonly DependencyProperty IsApplyClearIconButtonProperty;

    /// <summary>
    /// 获取或设置该自定义组件选项的字体颜色
    /// </summary>
    public static readonly DependencyProperty DefaultItemForegroundProperty;

    /// <summary>
    /// 是否修复ime输入法遮挡
    /// </summary>
    public static readonly DependencyProperty IsRepairInputMethodUnderPopupProperty;

    /// <summary>
    ///  设置搜索中是否需要清空文本
    /// </summary>
    public static readonly DependencyProperty IsClearTextProperty;

    /// <summary>
    ///  建议框按钮是否执行旋转
    /// </summary>
    public static readonly DependencyProperty IsRotateDropDownIconProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮Check时的字体颜色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnCheckedForegroundProperty;

    /// <summary>
    /// 获取或设置该组件下拉按钮Check时的背景色
    /// </summary>
    public static readonly DependencyProperty ToggleBtnCheckedBackgroundProperty;

    /// <summary>
    /// 获取或设置是否支持弹窗验证的提示消息
    /// </summary>
    public static readonly DependencyProperty ShowValidationPopupProperty;

    /// <summary>
    /// 获取或设置组件是否有焦点
    /// </summary>
    public static readonly DependencyProperty IsHasFocuseProperty;

    /// <summary>
    /// 获取或设置普通下拉框的label文字内容容器的最大长度
    /// </summary>
    public static readonly DependencyProperty LabelContainerMaxWidthProperty;

    /// <summary>
    /// 设置每个选项是否可选
    /// </summary>
    public static readonly DependencyProperty CanSelectItemProperty;

    /// <summary>
    /// 设置建议框的X轴的偏移量
    /// </summary>
    public static readonly DependencyProperty PopupHorizontalOffsetProperty;

    /// <summary>
    /// 设置建议框宽度
    /// </summary>
    public static readonly DependencyProperty PopupMinWidthProperty;

    /// <summary>
    /// 设置是否使用建议框的简化模式（即不区分多选和单选模式统一展现）
    /// </summary>
    public static readonly DependencyProperty IsSimplifyShowProperty;

    #endregion

    #region 路由

    /// <summary>
    /// 定义选择所有事件
    /// </summary>

    public static readonly RoutedEvent CustomCheckedAllEvent;

    /// <summary>
    /// 定义选择项改变事件
    /// </summary>
    public static readonly RoutedEvent CheckedEvent;

    /// <summary>
    /// 是否启用自动选中
    /// </summary>
    private bool isAutoCheckEnabled;

    /// <summary>
    /// 锁定状态改变事件
    /// </summary>

    public static readonly RoutedEvent LockChangedEvent;

    /// <summary>
    /// 验证事件
    /// </summary>
    public static readonly RoutedEvent ValidationResultChangedEvent;

    /// <summary>
    /// 文本改变事件
    /// </summary>

    public static readonly RoutedEvent TextChangedEvent;

    /// <summary>
    /// 减号点击删除比较事件
    /// </summary>
    public static readonly RoutedEvent DeleteItemEvent;

    /// <summary>
    /// 定义单击左上角Label选中事件的代码语句
    /// </summary>
    public static readonly RoutedEvent LabelContentMouseLeftButtonDownEvent;

    #endregion

    /// <summary>
    /// 上一次选中的索引
    /// </summary>
    private int LastSelectedIndex;

    /// <summary>
    /// 之前的输入法语言
    /// </summary>
    private System.Windows.Forms.InputLanguage? PreviousInputLanguage;

    /// <summary>
    /// 文本是否被编辑过
    /// </summary>
    private bool IsTextEdited;

    /// <summary>
    /// 是否正在处理按键
    /// </summary>
    private bool isHandlingKey;

    /// <summary>
    /// 焦点是否被锁定
    /// </summary>
    private bool isFocusLocked;

    #endregion

    #region Native

    /// <summary>
    /// Win32 activation of a top-level window by its handle. On success it returns the handle of
    /// the window that was previously active.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetActiveWindow")]
    internal static extern IntPtr SetActiveWindow(IntPtr hWnd);

    /// <summary>
    /// Win32 call that moves, resizes or re-orders a window in z-order. hWndInsertAfter and flags
    /// are passed as plain ints, and a nonzero result means success.
    /// </summary>
    [DllImport("user32", EntryPoint = "SetWindowPos")]
    internal static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int flags);

    #endregion

    #region Methods

    /// <summary>
    /// 加载完成后绑定模板内的文本框和弹窗
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnComboBoxLoaded(object sender, RoutedEventArgs e)
    {
        // In check-label mode, neither the plain text box nor the secondary popup is wired up, so
        // their events never reach this control.
        if (this.EnableCheckLabelModel)
            return;
        // Searches the whole visual tree below this control. The template must already be applied,
        // which is why this runs on Loaded rather than in the constructor.
        List<HsTextBox> children = VisualTreeUtil.VisualTreeFinder.FindChildren<HsTextBox>(this, null);
        // With no HsTextBox present, plainTextBox keeps its previous value, which is null on the
        // first load.
        if (children.Count > 0)
        {
            // The first text box found is taken as the plain editor. The order of the tree search
            // decides which one that is when several exist.
            this.plainTextBox = children[0];
            // Removing the handler before adding it leaves exactly one subscription even when
            // Loaded fires repeatedly, so each text change is handled once.
            this.plainTextBox.TextChanged -= this.OnPlainTextChanged;
            this.plainTextBox.TextChanged += this.OnPlainTextChanged;

            // Gaining focus routes to OnEditorLoaded, and the same remove-then-add pattern
            // prevents duplicate focus handlers.
            this.plainTextBox.GotFocus -= this.OnEditorLoaded;
            this.plainTextBox.GotFocus += this.OnEditorLoaded;
            // Losing focus routes to OnEditorFocusLost, again with at most one subscription.
            this.plainTextBox.LostFocus -= this.OnEditorFocusLost;
            this.plainTextBox.LostFocus += this.OnEditorFocusLost;
        }

        // The search runs only while no secondary popup has been stored. Once one is found, later
        // Loaded events leave it and its handlers untouched.
        if (this.SecondaryPopup == null)
        {
            // Collects every HsComboBoxPopup in the visual tree below this control, in the order
            // the search returns them.
            List<HsComboBoxPopup> popups = VisualTreeUtil.VisualTreeFinder.FindChildren<HsComboBoxPopup>(this, null);

            if (popups.Count > 0)
            {
                // The last popup found is taken as the secondary one. For example, with two popups
                // found, index 1 is used, not the first popup.
                this.SecondaryPopup = popups[popups.Count - 1];

                // 设置弹窗位置的回调函数
                this.SecondaryPopup.CustomPopupPlacementCallback += this.ComputeSecondaryPlacement;
                // Closing the secondary popup runs the same OnDropDownClosed handler, removed
                // first so that only one subscription exists.
                this.SecondaryPopup.Closed -= this.OnDropDownClosed;
                this.SecondaryPopup.Closed += this.OnDropDownClosed;
            }
        }
    }
    #endregion
}
