/*
 * A WPF pagination control that turns a record count and page size into a page count, keeps a
 * current page index within range, and shows a sliding window of page-number items in the
 * templated ItemsControl. Dependency property callbacks are the central flow: PropertyChanged
 * recomputes PageCount, resets or clamps CurrentPageIndex, and raises PageIndexChanged, while the
 * coerce callbacks keep sizes, counts and the index inside their ranges. OnApplyTemplate must run
 * before the template parts exist; until then, changes only update properties and the page item
 * list. The first, previous, next, last and go buttons, the page index box and the page size combo
 * box all end up setting PageSize or CurrentPageIndex, so navigation always passes through the
 * same property callbacks.
 */
#region 命名空间及类引用

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Shapes;
using System.Linq;

#endregion

namespace TORREBEX.WPF.Controls {
    /// <summary>
    /// 表示分页控件
    /// </summary>
    [TemplatePart(Name = "PART_BtnBorder", Type = typeof (Rectangle))]
    [TemplatePart(Name = "PART_Toolbar", Type = typeof (StackPanel))]
    [TemplatePart(Name = "PART_PageIndex", Type = typeof (TextBox))]
    [TemplatePart(Name = "PART_FirstPage", Type = typeof (Button))]
    [TemplatePart(Name = "PART_Go", Type = typeof (Button))]
    [TemplatePart(Name = "PART_LastPage", Type = typeof (Button))]
    [TemplatePart(Name = "PART_PrevPage", Type = typeof (Button))]
    [TemplatePart(Name = "PART_PageLableItems", Type = typeof (ItemsControl))]
    [TemplatePart(Name = "PART_PageSize", Type = typeof (HsComboBox))]
    [TemplatePart(Name = "PART_NextPage", Type = typeof (Button))]
    public class HsPagination : Control {

        #region 构造方法

        static HsPagination() {
            // Overriding the default style key makes WPF look up the theme style registered for
            // HsPagination instead of the Control style, which is where the PART_ elements come
            // from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsPagination), new FrameworkPropertyMetadata(typeof(HsPagination)));
        }

        /// <summary>
        /// 初始化HsPagination的新实例
        /// </summary>
        public HsPagination() {
            // The page item list exists before any template is applied, so UpdateVisiblePageRange
            // can fill it even while _itemsControl is still null.
            _pageItemsWarp = new ObservableCollection<PageItem>();
            // Both rendered bounds start at the same -999 value that the MaxPageCount branch of
            // PropertyChanged writes back before it rebuilds the range.
            RenderedFirstPage = -999;
            RenderedLastPage = -999;
            _suppressPageSizeSelectionChanged = false;
            _syncRoot = new object();
        }

        #endregion

        #region 字段

        /// <summary>
        /// 页码框
        /// </summary>
        private TextBox _pageIndexBox;

        /// <summary>
        /// 页码集合
        /// </summary>
        private ItemsControl _itemsControl;

        /// <summary>
        /// 每页条数框
        /// </summary>
        private ComboBox _pageSizeBox;

        /// <summary>
        /// 首页按钮
        /// </summary>
        private Button _btnFirstPage;

        /// <summary>
        /// 跳转按钮
        /// </summary>
        private Button _btnGo;

        /// <summary>
        /// 尾页按钮
        /// </summary>
        private Button _btnLastPage;
        /// <summary>
        /// 上一页按钮
        /// </summary>
        private Button _btnPrevPage;          //上一页按钮

        /// <summary>
        /// 下一页按钮
        /// </summary>
        private Button _btnNextPage;

        /// <summary>
        /// 一个Border，作为对上一页、下一页按钮的选中效果的边框
        /// </summary>
        private Border _btnPressedBorder;

        /// <summary>
        /// 工具栏面板
        /// </summary>
        private StackPanel _toolbar;


        /// <summary>
        /// 当前页面最大可能的索引值
        /// </summary>
        private int _maxPageIndex;

        /// <summary>
        /// 当前页面最小可能的索引值
        /// </summary>
        private int _minPageIndex;

        /// <summary>
        /// 初始步长与Button的水平边距的负值
        /// </summary>
        private double _stepDouble2 = 0;

        /// <summary>
        /// 结束时的步长
        /// </summary>
        private double _endStep = 0;

        private readonly ObservableCollection<PageItem> _pageItemsWarp;

        internal int RenderedFirstPage;
        internal int RenderedLastPage;


        #endregion

        #region 路由事件

        /// <summary>
        /// 表示PageIndexChanged事件的委托
        /// </summary>
        /// <param name="o">事件发起者</param>
        /// <param name="e">页面点击事件参数</param>
        public delegate void PageIndexChangedEventHandler(DependencyObject o, PageIndexChangedEventArgs e);

        /// <summary>
        /// 表示当分页控件的当前页面索引发生更改时发生的事件
        /// </summary>
        public static readonly RoutedEvent PageIndexChangedEvent = EventManager.RegisterRoutedEvent("PageIndexChanged", RoutingStrategy.Bubble, typeof(PageIndexChangedEventHandler), typeof(HsPagination));

        /// <summary>
        /// 表示当分页控件的当前页面索引发生更改时发生的事件
        /// </summary>
        [Description("选中页码改变事件")]
        public event PageIndexChangedEventHandler PageIndexChanged {
            // The event is stored through the routed-event system rather than a delegate field, so
            // it bubbles and an ancestor element can also handle it.
            add { AddHandler(PageIndexChangedEvent, value); }
            remove { RemoveHandler(PageIndexChangedEvent, value); }
        }

        #endregion

        #region 依赖属性

        /// <summary>
        /// 表示最大显示页码数的依赖属性
        /// </summary>
        public static readonly DependencyProperty MaxPageCountProperty = DependencyProperty.Register("MaxPageCount", typeof(int), typeof(HsPagination), new FrameworkPropertyMetadata(10,(PropertyChangedCallback) PropertyChanged,(CoerceValueCallback)CoerceMaxPageCount));

        /// <summary>
        /// 获取或设置最大显示页码数属性
        /// </summary>
        [DefaultValue(10)]
        [Description("获取或设置最大显示页码数属性")]
        public int MaxPageCount {
            // The value is coerced to at least 1, and each change rebuilds the visible page range
            // through the MaxPageCount branch of PropertyChanged.
            get { return (int)GetValue(MaxPageCountProperty); }
            set { SetValue(MaxPageCountProperty, value); }
        }

        /// <summary>
        /// 表示当前是否为首页的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsFirstPageProperty =
            DependencyProperty.Register("IsFirstPage", typeof (bool), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 获取当前是否为首页
        /// </summary>
        [Browsable(false)]
        public bool IsFirstPage {
            get { return (bool) GetValue(IsFirstPageProperty); }
            // Only PropertyChanged writes this flag, after CurrentPageIndex, RecordCount or
            // PageSize changes.
            private set { SetValue(IsFirstPageProperty, value); }
        }

        /// <summary>
        /// 表示是否允许直接编辑页码和满每页条数,的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof (bool), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 是否允许直接编辑页码和满每页条数
        /// </summary>
        [Browsable(false)]
        public bool IsEditable {
            // In the shown code this flag only affects the page size combo box: when it is false,
            // RebuildPageSizeItems and AddPageSizeItem pre-select an entry.
            get { return (bool) GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// 表示当前是否最后一页的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsLastPageProperty =
            DependencyProperty.Register("IsLastPage", typeof (bool), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 获取当前是否最后一页
        /// </summary>
        [Browsable(false)]
        public bool IsLastPage {
            get { return (bool) GetValue(IsLastPageProperty); }
            private set { SetValue(IsLastPageProperty, value); }
        }

        /// <summary>
        /// 表示页数的依赖属性
        /// </summary>
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.Register("PageCount", typeof (int), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(1, new PropertyChangedCallback(PropertyChanged)));

        /// <summary>
        /// 获取总页数
        /// </summary>
        [Browsable(false)]
        public int PageCount {
            get { return (int) GetValue(PageCountProperty); }
            // Derived in PropertyChanged from RecordCount and PageSize and never below 1; each
            // change rebuilds the visible page range.
            private set { SetValue(PageCountProperty, value); }
        }


        /// <summary>
        /// 表示每页条数的依赖属性
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof (uint), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(10u, new PropertyChangedCallback(PropertyChanged),
                                                   new CoerceValueCallback(CoercePageSize)));

        /// <summary>
        /// 获取或设置每页条数属性
        /// </summary>
        [DefaultValue(10L)]
        [Description("获取或设置每页条数属性")]
        public uint PageSize {
            // Values below 1 are rejected by CoercePageSize, which keeps the old size. A change
            // updates the combo box text, recomputes PageCount and resets or clamps the current
            // page.
            get { return (uint) GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }


        /// <summary>
        /// 表示当前页索引的依赖属性
        /// </summary>
        public static readonly DependencyProperty CurrentPageIndexProperty =
            DependencyProperty.Register("CurrentPageIndex", typeof (int), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(1,
                                                                      new PropertyChangedCallback(PropertyChanged), new CoerceValueCallback(CoerceCurrentPageIndex)));

        /// <summary>
        /// 获取或设置当前页码
        /// </summary>
        [Browsable(false)]
        public int CurrentPageIndex {
            // Coerced into the range 1 to PageCount. Each effective change updates IsFirstPage and
            // IsLastPage, rebuilds the page items and raises PageIndexChanged.
            get { return (int) GetValue(CurrentPageIndexProperty); }
            set { SetValue(CurrentPageIndexProperty, value); }
        }

        /// <summary>
        /// 表示选中页码时是否异步显示换页内容
        /// </summary>
        public static readonly DependencyProperty IsSelectionChangeAsyncRenderProperty = DependencyProperty.Register("IsSelectionChangeAsyncRender", typeof(bool), typeof(HsPagination), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// 获取或设置选中页码时是否异步显示换页内容
        /// </summary>
        [Browsable(true)]
        public bool IsSelectionChangeAsyncRender {
            // Chooses between Dispatcher.BeginInvoke and Dispatcher.Invoke when
            // OnPageItemPropertyChanged moves the pressed-border highlight under the newly
            // selected page button.
            get { return (bool)GetValue(IsSelectionChangeAsyncRenderProperty); }
            set { SetValue(IsSelectionChangeAsyncRenderProperty, value); }
        }

        /// <summary>
        /// 表示取消数据重置后自动回到首页的依赖属性
        /// </summary>
        public static readonly DependencyProperty CancelAutoGoFirstProperty = DependencyProperty.Register("CancelAutoGoFirst", typeof(bool), typeof(HsPagination), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// 获取或设置取消数据重置后自动回到首页
        /// </summary>
        [Browsable(false)]
        public bool CancelAutoGoFirst {
            // When true, a change of RecordCount or PageSize keeps the current page, pulled back
            // to the last page only if it now lies past the data. When false, the index is sent
            // back to 1.
            get { return (bool)GetValue(CancelAutoGoFirstProperty); }
            set { SetValue(CancelAutoGoFirstProperty, value); }
        }

        /// <summary>
        /// 表示页面总记录数的依赖属性
        /// </summary>
        public static readonly DependencyProperty RecordCountProperty =
            DependencyProperty.Register("RecordCount", typeof (int), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(0, new PropertyChangedCallback(PropertyChanged), new CoerceValueCallback(CoerceRecordCount)));

        /// <summary>
        /// 获取或设置总记录数
        /// </summary>
        [Browsable(false)]
        public int RecordCount {
            // Negative values are rejected by CoerceRecordCount, so the previous count stays in
            // effect.
            get { return (int) GetValue(RecordCountProperty); }
            set { SetValue(RecordCountProperty, value); }
        }


        /// <summary>
        /// 表示PageSizeWarp的依赖属性
        /// </summary>
        public static readonly DependencyProperty PageSizeCollectionProperty =
            DependencyProperty.Register("PageSizeCollection", typeof (uint[]), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(new[] {10, 20, 30, 50, 80, 100, 200, 500, 1000},
                                                                      new PropertyChangedCallback(PropertyChanged), new CoerceValueCallback(CoercePageSizeCollection)));

        /// <summary>
        /// 获取或设置PageSize集合
        /// </summary>
        [DefaultValue(new[] {10, 20, 30, 50, 80, 100, 200, 500, 1000})]
        [Description("获取或设置PageSize集合")]
        public uint[] PageSizeCollection {
            // CoercePageSizeCollection keeps the old array when the new one is null, empty or
            // contains a 0. An accepted array refills the combo box items through
            // RebuildPageSizeItems.
            get { return (uint[]) GetValue(PageSizeCollectionProperty); }
            set { SetValue(PageSizeCollectionProperty, value); }
        }

        /// <summary>
        /// 表示是否可见"每页条数下拉框"的依赖属性
        /// </summary>
        public static readonly DependencyProperty PageSizeVisibilityProperty =
            DependencyProperty.Register("PageSizeVisibility", typeof (bool), typeof (HsPagination),
                                        new FrameworkPropertyMetadata(true,
                                                                      (PropertyChangedCallback) null,
                                                                      (CoerceValueCallback) null));

        /// <summary>
        /// 获取或设置是否出现"每页条数下拉框"
        /// </summary>
        [Description("是否显示每页条数")]
        [Browsable(true)]
        public bool PageSizeVisibility {
            get { return (bool) GetValue(PageSizeVisibilityProperty); }
            set { SetValue(PageSizeVisibilityProperty, value); }
        }

        /// <summary>
        /// 表示当前页面输入框最大宽度的依赖属性
        /// </summary>
        public static readonly DependencyProperty PageIndexBoxMaxWidthProperty =
            DependencyProperty.Register("PageIndexBoxMaxWidth",
                                        typeof (int),
                                        typeof (HsPagination),
                                        new FrameworkPropertyMetadata(54, new PropertyChangedCallback(PropertyChanged), new CoerceValueCallback(CoercePageIndexBoxMaxWidth)));

        /// <summary>
        /// 获取或设置当前页面输入框最大宽度
        /// </summary>
        [DefaultValue(54)]
        [Description("获取或设置当前页面输入框最大宽度")]
        [Browsable(true)]
        public int PageIndexBoxMaxWidth {
            get { return (int) GetValue(PageIndexBoxMaxWidthProperty); }
            set { SetValue(PageIndexBoxMaxWidthProperty, value); }
        }

        /// <summary>
        /// 表示当前每页条数输入框最大宽度的依赖属性
        /// </summary>
        public static readonly DependencyProperty PageSizeBoxMaxWidthProperty =
            DependencyProperty.Register("PageSizeBoxMaxWidth",
                                        typeof (int),
                                        typeof (HsPagination),
                                        new FrameworkPropertyMetadata(82, new PropertyChangedCallback(PropertyChanged), new CoerceValueCallback(CoercePageSizeBoxMaxWidth)));

        /// <summary>
        /// 获取或设置每页条数输入框最大宽度
        /// </summary>
        [DefaultValue(82)]
        [Description("获取或设置每页条数输入框最大宽度")]
        [Browsable(true)]
        public int PageSizeBoxMaxWidth {
            get { return (int) GetValue(PageSizeBoxMaxWidthProperty); }
            set { SetValue(PageSizeBoxMaxWidthProperty, value); }
        }

        /// <summary>
        /// 表示分页控件显示模式的依赖属性
        /// </summary>
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
            "DisplayMode", typeof (PaginationDiaplayMode), typeof (HsPagination),
            new FrameworkPropertyMetadata(PaginationDiaplayMode.Full, PropertyChanged));
        /// <summary>
        /// 获取或设置分页控件显示模式
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置分页控件显示模式")]
        public PaginationDiaplayMode DisplayMode {
            get { return (PaginationDiaplayMode) GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        /// <summary>
        /// 页码按钮样式
        /// </summary>
        public static readonly DependencyProperty PageBtnStyleProperty = DependencyProperty.Register(
            "PageBtnStyle", typeof (Style), typeof (HsPagination), new UIPropertyMetadata(new Style()));

        /// <summary>
        /// 获取或设置页码按钮样式
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置页码按钮样式")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style PageBtnStyle {
            get { return (Style) GetValue(PageBtnStyleProperty); }
            set { SetValue(PageBtnStyleProperty, value); }
        }

        /// <summary>
        /// 下拉框样式
        /// </summary>
        public static readonly DependencyProperty ComboboxStyleProperty = DependencyProperty.Register(
            "ComboboxStyle", typeof (Style), typeof (HsPagination), new UIPropertyMetadata(new Style()));

        /// <summary>
        /// 获取或设置下拉框样式
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置下拉框样式")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style ComboboxStyle {
            get { return (Style) GetValue(ComboboxStyleProperty); }
            set { SetValue(ComboboxStyleProperty, value); }
        }


        /// <summary>
        /// 按钮按下边框颜色依赖属性
        /// </summary>
        public static readonly DependencyProperty PgeBtnBorderPressedBrushProperty = DependencyProperty.Register(
            "PgeBtnBorderPressedBrush", typeof(Brush), typeof(HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置按钮按下边框的画刷。
        /// </summary>
        [Description("获取或设置按钮按下边框的画刷。")]
        public Brush PgeBtnBorderPressedBrush {
            get { return (Brush)GetValue(PgeBtnBorderPressedBrushProperty); }
            set { SetValue(PgeBtnBorderPressedBrushProperty, value); }
        }


        /// <summary>
        /// 按钮按下背景颜色依赖属性
        /// </summary>
        public static readonly DependencyProperty PgeBtnBackgroundPressedBrushProperty = DependencyProperty.Register(
            "PgeBtnBackgroundPressedBrush", typeof (Brush), typeof (HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置按钮按下背景的画刷。
        /// </summary>
        [Description("获取或设置按钮按下背景的画刷。")]
        public Brush PgeBtnBackgroundPressedBrush {
            get { return (Brush) GetValue(PgeBtnBackgroundPressedBrushProperty); }
            set { SetValue(PgeBtnBackgroundPressedBrushProperty, value); }
        }

        /// <summary>
        /// 按钮按下前景色依赖属性
        /// </summary>
        public static readonly DependencyProperty PgeBtnForegroundPressedBrushProperty = DependencyProperty.Register(
            "PgeBtnForegroundPressedBrush", typeof(Brush), typeof(HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置按钮按下的前景色。
        /// </summary>
        [Description("获取或设置按钮按下的前景色。")]
        public Brush PgeBtnForegroundPressedBrush {
            get { return (Brush)GetValue(PgeBtnForegroundPressedBrushProperty); }
            set { SetValue(PgeBtnForegroundPressedBrushProperty, value); }
        }

        /// <summary>
        /// 按钮鼠标移动上去边框颜色依赖属性
        /// </summary>
        public static readonly DependencyProperty PgeBtnBorderMouseOverBrushProperty = DependencyProperty.Register(
            "PgeBtnBorderMouseOverBrush", typeof(Brush), typeof(HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置按钮鼠标移动上去边框的画刷。
        /// </summary>
        [Description("获取或设置按钮鼠标移动上去边框的画刷。")]
        public Brush PgeBtnBorderMouseOverBrush {
            get { return (Brush)GetValue(PgeBtnBorderMouseOverBrushProperty); }
            set { SetValue(PgeBtnBorderMouseOverBrushProperty, value); }
        }


        /// <summary>
        /// 按钮鼠标移动上去背景颜色依赖属性
        /// </summary>
        public static readonly DependencyProperty PgeBtnBackgroundMouseOverBrushProperty = DependencyProperty.Register(
            "PgeBtnBackgroundMouseOverBrush", typeof (Brush), typeof (HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置按钮鼠标移动上去背景的画刷。
        /// </summary>
        [Description("获取或设置按钮鼠标移动上去背景的画刷。")]
        public Brush PgeBtnBackgroundMouseOverBrush {
            get { return (Brush) GetValue(PgeBtnBackgroundMouseOverBrushProperty); }
            set { SetValue(PgeBtnBackgroundMouseOverBrushProperty, value); }
        }

        /// <summary>
        /// 按钮鼠标移动上去前景色依赖属性
        /// </summary>
        public static readonly DependencyProperty PgeBtnForegroundMouseOverBrushProperty = DependencyProperty.Register(
            "PgeBtnForegroundMouseOverBrush", typeof(Brush), typeof(HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置按钮鼠标移动上去的前景色。
        /// </summary>
        [Description("获取或设置按钮鼠标移动上去的前景色。")]
        public Brush PgeBtnForegroundMouseOverBrush {
            get { return (Brush)GetValue(PgeBtnForegroundMouseOverBrushProperty); }
            set { SetValue(PgeBtnForegroundMouseOverBrushProperty, value); }
        }


        /// <summary>
        /// 失去焦点后更新保留条数
        /// </summary>
        public static readonly DependencyProperty IsLostFocusUpdateSizeProperty = DependencyProperty.Register(
            "IsLostFocusUpdateSize", typeof (bool), typeof (HsPagination), new UIPropertyMetadata(false));
        /// <summary>
        /// 是否失去焦点后更新保留条数
        /// </summary>
        [Description("是否失去焦点后更新保留条数")]
        public bool IsLostFocusUpdateSize {
            // When true, leaving the page index box or the page size box runs the same logic as
            // pressing the go button.
            get { return (bool) GetValue(IsLostFocusUpdateSizeProperty); }
            set { SetValue(IsLostFocusUpdateSizeProperty, value); }
        }

        /// <summary>
        /// 输入文本框获取焦点边框颜色
        /// </summary>
        public static readonly DependencyProperty PgeBoxBorderBrushProperty = DependencyProperty.Register(
            "PgeBoxBorderBrush", typeof(Brush), typeof(HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置输入性文本获取焦点的边框颜色。
        /// </summary>
        [Description("获取或设置输入性文本获取焦点的边框颜色。")]
        public Brush PgeBoxBorderBrush {
            get { return (Brush)GetValue(PgeBoxBorderBrushProperty); }
            set { SetValue(PgeBoxBorderBrushProperty, value); }
        }

        /// <summary>
        /// 输入文本框获取焦点边框颜色
        /// </summary>
        public static readonly DependencyProperty PgeBoxBorderFocusBrushProperty = DependencyProperty.Register(
            "PgeBoxBorderFocusBrush", typeof(Brush), typeof(HsPagination), new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置输入性文本获取焦点的边框颜色。
        /// </summary>
        [Description("获取或设置输入性文本获取焦点的边框颜色。")]
        public Brush PgeBoxBorderFocusBrush {
            get { return (Brush)GetValue(PgeBoxBorderFocusBrushProperty); }
            set { SetValue(PgeBoxBorderFocusBrushProperty, value); }
        }

        /// <summary>
        /// 前、后按钮样式
        /// </summary>
        public static readonly DependencyProperty PreAndNextBtnStyleProperty = DependencyProperty.Register(
            "PreAndNextBtnStyle", typeof (Style), typeof (HsPagination), new UIPropertyMetadata(new Style()));

        /// <summary>
        /// 获取或设置上一页、下一页按钮样式
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置上一页、下一页按钮样式")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style PreAndNextBtnStyle {
            get { return (Style) GetValue(PreAndNextBtnStyleProperty); }
            set { SetValue(PreAndNextBtnStyleProperty, value); }
        }

        /// <summary>
        /// 是否应用新样式
        /// </summary>
        public static readonly DependencyProperty IsApplyNewStyleProperty = DependencyProperty.Register(
            "IsApplyNewStyle", typeof (bool), typeof (HsPagination),
            new FrameworkPropertyMetadata(false, (PropertyChangedCallback) null, (CoerceValueCallback) null));
        /// <summary>
        /// 是否应用新样式
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置是否应用新样式")]
        public bool IsApplyNewStyle {
            // Read once in OnApplyTemplate to choose whether the page size combo box is taken from
            // PART_PageSize or PART_PageSize1.
            get { return (bool) GetValue(IsApplyNewStyleProperty); }
            set { SetValue(IsApplyNewStyleProperty, value); }
        }


        /// <summary>
        /// 左边文本边距
        /// </summary>
        public static readonly DependencyProperty LeftTextMarginProperty = DependencyProperty.Register(
            "LeftTextMargin", typeof(Thickness), typeof(HsPagination),
            new FrameworkPropertyMetadata(new Thickness(4, 0, 4, 0)));

        /// <summary>
        /// 获取或设置左边文本提示的边距
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置左边文本提示的边距")]
        public Thickness LeftTextMargin {
            get { return (Thickness)GetValue(LeftTextMarginProperty); }
            set { SetValue(LeftTextMarginProperty, value); }
        }



        #endregion

        #region 系统方法
        /// <summary>
        /// 表示属性发生更改时执行的代码。
        /// </summary>
        /// <param name="o">当前对象。</param>
        /// <param name="e">属性的相关信息。</param>
        private static void PropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            // The callback is shared by several properties, so it first narrows the sender and
            // then branches on which property changed.
            var pager = o as HsPagination;
            if (pager == null) {
                return;
            }
            // A new page size list replaces the combo box items; RebuildPageSizeItems does nothing
            // before the template is applied.
            if (e.Property.Equals(PageSizeCollectionProperty)) {
                pager.RebuildPageSizeItems((uint[]) e.NewValue);
            }
            else if (e.Property.Equals(CurrentPageIndexProperty)) {
                // The flags are recomputed from the already-coerced index, so with PageCount 1 and
                // index 1 both flags become true.
                pager.IsFirstPage = pager.CurrentPageIndex == 1;
                pager.IsLastPage = pager.CurrentPageIndex == pager.PageCount;
                pager.RefreshPageRange();
                pager.OnPageIndexChanged(new PageIndexChangedEventArgs(pager.CurrentPageIndex, pager.PageSize));
            }
            else if (e.Property.Equals(RecordCountProperty)) {
                // Ceiling division in unsigned arithmetic: RecordCount 95 with PageSize 10 gives
                // 95 % 10 = 5, so 9 + 1 = 10 pages, while 100 records give exactly 10.
                pager.PageCount = (int) ((pager.RecordCount%pager.PageSize) == 0
                                             ? pager.RecordCount/pager.PageSize
                                             : pager.RecordCount/pager.PageSize + 1);
                // Zero records would give zero pages, but an empty list is still shown as one page
                // so that index 1 stays valid.
                if (pager.PageCount == 0)
                {
                    pager.PageCount = 1;
                }
                // PageCount has already changed here, but CurrentPageIndex is only coerced when it
                // is set again, so it is checked against the new count explicitly.
                if (pager.CancelAutoGoFirst) {
                    // Example: index 8, PageSize 10, records drop to 45, so PageCount becomes 5; 8
                    // * 10 = 80 > 45 and 8 != 5, so the index moves to page 5.
                    if (pager.CurrentPageIndex*pager.PageSize > pager.RecordCount && pager.CurrentPageIndex != pager.PageCount) {
                        pager.CurrentPageIndex = pager.PageCount;
                    }
                    pager.IsFirstPage = pager.CurrentPageIndex == 1;
                    pager.IsLastPage = pager.CurrentPageIndex == pager.PageCount;
                    // The event is raised even when the index did not move, so listeners reload
                    // the current page for the new record count.
                    pager.OnPageIndexChanged(new PageIndexChangedEventArgs(pager.CurrentPageIndex, pager.PageSize));
                }
                else {
                    // Setting an index of 1 to 1 would not call PropertyChanged again, so the
                    // flags are refreshed directly. Unlike the PageSize branch, no
                    // PageIndexChanged is raised on this path.
                    if (pager.CurrentPageIndex == 1) {
                        pager.IsFirstPage = pager.CurrentPageIndex == 1;
                        pager.IsLastPage = pager.CurrentPageIndex == pager.PageCount;
                    }
                    else {
                        // This assignment re-enters PropertyChanged through the CurrentPageIndex
                        // branch, which updates the flags, rebuilds the range and raises
                        // PageIndexChanged.
                        pager.CurrentPageIndex = 1;
                    }

                }
            }
            else if (e.Property.Equals(PageCountProperty)) {
                // Any change of the page count changes how many page items fit, so the window is
                // recomputed and the items are rebuilt.
                pager.UpdateVisiblePageRange();
            }
            else if (ReferenceEquals(e.Property, PageSizeProperty)) {
                if (pager._pageSizeBox != null)
                {
                    // Keeps the editable combo box text in step when PageSize is set from code
                    // rather than typed.
                    pager._pageSizeBox.Text = pager.PageSize.ToString();
                }
                // Same ceiling division as the RecordCount branch, with zero records mapped
                // straight to one page.
                if (pager.RecordCount == 0)
                {
                    pager.PageCount = 1;
                }
                else {
                    pager.PageCount = (int) ((pager.RecordCount%pager.PageSize)==0?pager.RecordCount/pager.PageSize:pager.RecordCount/pager.PageSize+1);
                }
                    // The same keep-or-reset choice as the RecordCount branch. Here both paths
                    // raise PageIndexChanged, directly or through the CurrentPageIndex branch,
                    // because rows per page changed.
                    if (pager.CancelAutoGoFirst)
                    {
                        if (pager.CurrentPageIndex * pager.PageSize > pager.RecordCount && pager.CurrentPageIndex != pager.PageCount)
                        {
                            pager.CurrentPageIndex = pager.PageCount;
                        }
                        pager.IsFirstPage = pager.CurrentPageIndex == 1;
                        pager.IsLastPage = pager.CurrentPageIndex == pager.PageCount;
                        pager.OnPageIndexChanged(new PageIndexChangedEventArgs(pager.CurrentPageIndex, pager.PageSize));
                    }
                    else
                    {
                        // The index would not change, so the event is raised here with the new
                        // PageSize to make listeners reload page 1.
                        if (pager.CurrentPageIndex==1)
                        {
                            pager.IsFirstPage = pager.CurrentPageIndex == 1;
                            pager.IsLastPage = pager.CurrentPageIndex == pager.PageCount;
                            pager.OnPageIndexChanged(new PageIndexChangedEventArgs(pager.CurrentPageIndex, pager.PageSize));
                        }
                        else
                        {
                            // Raises PageIndexChanged through the CurrentPageIndex branch with the
                            // new PageSize.
                            pager.CurrentPageIndex = 1;
                        }
                        // Tells a running _btnGo_Click that the page size changed, so it skips the
                        // number in the page index box instead of jumping to a page counted under
                        // the old size.
                        pager._isLostPageSizeFocus = true;
                    }
            }
            else if (ReferenceEquals(e.Property, MaxPageCountProperty)) {
                // The rendered bounds are reset before the recompute because a new button count
                // changes the whole window.
                pager.RenderedFirstPage = -999;
                pager.RenderedLastPage = -999;
                pager.UpdateVisiblePageRange();
            }
        }
        #endregion 

        /// <summary>
        /// 当重写时在派生类中实现，以便在派生类中创建模板时获得通知。
        /// </summary>
        public override void OnApplyTemplate() {
            // Every part except the toolbar and pressed border is dereferenced below without a
            // null check, so the template must supply them with matching types.
            base.OnApplyTemplate();

            _itemsControl = GetTemplateObject<ItemsControl>("PART_PageLableItems");
            // Two templates can name the page size box differently; the choice follows
            // IsApplyNewStyle at the time the template is applied.
            if(!IsApplyNewStyle)
                _pageSizeBox = GetTemplateObject<ComboBox>("PART_PageSize");
            else
                _pageSizeBox = GetTemplateObject<ComboBox>("PART_PageSize1");
            _btnFirstPage = GetTemplateObject<Button>("PART_FirstPage");
            _btnPrevPage = GetTemplateObject<Button>("PART_PrevPage");
            _btnNextPage = GetTemplateObject<Button>("PART_NextPage");
            _btnLastPage = GetTemplateObject<Button>("PART_LastPage");
            _btnGo = GetTemplateObject<Button>("PART_Go");
            _pageIndexBox = GetTemplateObject<TextBox>("PART_PageIndex");
            _btnPressedBorder = GetTemplateObject<Border>("PART_BtnBorder");
            _toolbar = GetTemplateObject<StackPanel>("PART_Toolbar");

            //设置事件
            _pageIndexBox.KeyUp += OnBoxKeyUp;
            // The page index box and the page size box share the Return and lost-focus handlers,
            // so both inputs are always applied together by _btnGo_Click.
            _pageIndexBox.LostFocus += OnBoxLostFocus;

            // The ItemsControl is bound to the same collection that RebuildPageItems clears and
            // refills, so rebuilding the range updates the buttons in place.
            _itemsControl.ItemsSource = _pageItemsWarp;

            // The text is seeded before the handlers are attached, so this initial write cannot
            // trigger navigation.
            _pageSizeBox.Text = PageSize.ToString();
            // SelectionChanged is attached before RebuildPageSizeItems runs below, so a selection
            // made while filling the list goes through _btnGo_Click and applies that size.
            _pageSizeBox.SelectionChanged += _pageSizeBox_SelectionChanged;
            _pageSizeBox.KeyUp += OnBoxKeyUp;
            _pageSizeBox.LostFocus += OnBoxLostFocus;
            _pageSizeBox.KeyDown += _pageSizeBox_KeyDown;

            // Each navigation button delegates to a public Go method, so button clicks and calls
            // from code share the same bounds checks.
            _btnNextPage.Click += _btnNextPage_Click;
            _btnPrevPage.Click += _btnPrevPage_Click;
            _btnFirstPage.Click += _btnFirstPage_Click;
            _btnLastPage.Click += _btnLastPage_Click;
            _btnGo.Click += _btnGo_Click;

            // The items are rebuilt here because any PageSizeCollection change made before the
            // template existed found no combo box to fill.
            RebuildPageSizeItems(PageSizeCollection);

            // Builds the initial page buttons now that _itemsControl exists, including the margin
            // adjustment that only applies to a live control.
            UpdateVisiblePageRange();
        }

        /// <summary>
        /// Runs the go logic on focus loss only when IsLostFocusUpdateSize is set; otherwise edited
        /// text waits for Return or the go button.
        /// </summary>
        private void OnBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (IsLostFocusUpdateSize)
            {
                _btnGo_Click(null,null);
            }
        }

        /// <summary>
        /// Return in either box commits both the typed page size and the typed page index through
        /// _btnGo_Click.
        /// </summary>
        private void OnBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _btnGo_Click(null, null);
            }
        }

        /// <summary>
        /// Filters key presses that reach the page size combo box so that only digit keys on the
        /// main row or number pad, and Tab, are left unhandled.
        /// </summary>
        private void _pageSizeBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Handled is false for D0 to D9, NumPad0 to NumPad9 and Tab, and true for every other
            // key.
            e.Handled = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key>=Key.D0 && e.Key<=Key.D9) || e.Key==Key.Tab?false:true;
        }




        private void _pageSizeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is set just before PageSizeCollection is replaced after a custom size was
            // typed, and cleared after it. If an item was selected, rebuilding the items fires one
            // SelectionChanged, which is ignored here. The combo is then pointed back at the
            // current PageSize instead of navigating.
            if (_suppressPageSizeSelectionChanged)
            {
                _suppressPageSizeSelectionChanged = false;
                _pageSizeBox.SelectedItem = PageSize;
                return;
            }
            // Deselection alone leaves no new item and changes nothing.
            if (e.AddedItems.Count <= 0) return;
            // The chosen item is copied into the text first because _btnGo_Click parses the page
            // size from Text, not from SelectedItem.
            _pageSizeBox.Text = e.AddedItems[0].ToString();
            _btnGo_Click(null, null);
        }

        private void _btnLastPage_Click(object sender, RoutedEventArgs e)
        {
            GoLast();
        }

        private void _btnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            GoFirst();
        }

        private void _btnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            GoPrev();
        }

        private void _btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            GoNext();
        }

        /// <summary>
        /// Commits both input boxes in a fixed order: page size first, because a size change can
        /// reset the page and must then override the typed page number.
        /// </summary>
        private void _btnGo_Click(object sender, RoutedEventArgs e)
        {
            uint parsedPageSize;
            var parsedFlag = false;
            // Cleared first so that only a PageSize change made during this call can block the
            // page jump below.
            _isLostPageSizeFocus = false;
            // Text that does not parse as an unsigned number, such as letters or an empty box, is
            // replaced by the current PageSize in the else branch. A parsed 0 is rejected by
            // CoercePageSize and leaves PageSize unchanged.
            if (uint.TryParse(_pageSizeBox.Text, out parsedPageSize))
            {
                PageSize = parsedPageSize;

                // The handler is detached while the selection is synced, so this programmatic
                // change does not call _btnGo_Click again.
                _pageSizeBox.SelectionChanged -= _pageSizeBox_SelectionChanged;
                _pageSizeBox.SelectedItem = PageSize;
                _pageSizeBox.SelectionChanged += _pageSizeBox_SelectionChanged;

            }
            else
            {
                // Restores the box to the value actually in effect after unparsable input.
                _pageSizeBox.Text = this.PageSize.ToString();
            }
            int parsePageIndex;
            // The typed page must lie in 1 to PageCount. Example: PageCount 5 and text 7 fail the
            // check and the box is reset to the current index.
            if (int.TryParse(_pageIndexBox.Text, out parsePageIndex) && parsePageIndex<=PageCount && parsePageIndex>0 && !_isLostPageSizeFocus) 
            {
                // Setting the same index raises no property change and therefore no
                // PageIndexChanged, so this flag records that case to raise a refresh instead.
                parsedFlag = parsePageIndex == CurrentPageIndex;
                CurrentPageIndex = parsePageIndex;
            }
            else
            {
                _pageIndexBox.Text = CurrentPageIndex.ToString();
            }
            // Confirming the page already shown raises RefreshButtonClick, so listeners can reload
            // the same page.
            if (parsedFlag)
            {
                var args = new RoutedEventArgs(RefreshButtonClickEvent, sender);
                RaiseEvent(args);
            }
            // parsedPageSize is still 0 when parsing failed, so this also ends the method for
            // unparsable text, as well as for sizes already listed.
            if (parsedPageSize == 0 || PageSizeCollection.Contains(parsedPageSize)) return;
            // Looks for a listed size larger than the typed one; finding one is the only way the
            // typed size is added.
            foreach (var value0 in PageSizeCollection) {
                // Example with the default list: typing 25 skips 10 and 20, reaches 30 and the
                // size is inserted. Typing 2000 finds no larger entry, so the list stays as it is.
                if (parsedPageSize >= value0) continue;
                // A new sorted array is built and assigned because the property only sees a change
                // when a different array instance is set.
                var list0 = PageSizeCollection.Concat(new[] {parsedPageSize}).ToArray();
                Array.Sort(list0);
                _suppressPageSizeSelectionChanged = true;
                PageSizeCollection = list0;
                _suppressPageSizeSelectionChanged = false;
                break;
            }
            // Rebuilding the items can change the combo box text, so the typed size is written
            // back afterwards.
            _pageSizeBox.Text = parsedPageSize.ToString();
        }

        /// <summary>
        /// 表示从模板中获取元素的方法。
        /// </summary>
        /// <typeparam name="T">元素。</typeparam>
        /// <param name="partName">元素名称。</param>
        /// <returns>从模板中获取的元素。</returns>
        private T GetTemplateObject<T>(string partName) 
            where T : FrameworkElement, new() {
            // A missing part or a part of another type gives null rather than an exception.
            var target = GetTemplateChild(partName) as T;
            return target;
        }

        #region 分页逻辑
        /// <summary>
        /// 表示将页索引设置为第一页的方法。
        /// </summary>
        public void GoFirst() {
            CurrentPageIndex = 1;
        }
        /// <summary>
        /// 表示将页索引设置为最后一页的方法。
        /// </summary>
        public void GoLast() {
            // Coercion and the CurrentPageIndex callback handle the rest; when already on the last
            // page the value does not change and no event is raised.
            CurrentPageIndex = PageCount;
        }
        /// <summary>
        /// 表示将页索引设置为当前页索引减1，并重新加载数据的方法。
        /// </summary>
        public void GoPrev() {
            // The guard keeps the decrement from reaching 0, although coercion would also clamp it
            // to 1.
            if (CurrentPageIndex > 1) {
                CurrentPageIndex--;
            }
        }           
        /// <summary>
        /// 表示将页索引设置为当前页索引加1，并重新加载数据的方法。
        /// </summary>
        public void GoNext() {
            if (CurrentPageIndex < PageCount) {
                CurrentPageIndex++;
            }
        }
        /// <summary>
        /// 表示将页索引设置为指定值，并重新加载数据的方法。
        /// </summary>
        /// <param name="pageIndex">当前页面索引。</param>
        public void GoPage(int pageIndex) {
            // Out-of-range and unchanged indexes return silently, so GoPage raises
            // PageIndexChanged only for a real move.
            if (pageIndex < 1 || pageIndex > PageCount || pageIndex == CurrentPageIndex) {
                return;
            }
            CurrentPageIndex = pageIndex;
        }

        /// <summary>
        /// Coercion for PageSize: any value that cannot be read as an unsigned number of at least 1
        /// is replaced by the current PageSize, so setting 0 leaves a size of 10 at 10.
        /// </summary>
        private static object CoercePageSize(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return PageSizeProperty.DefaultMetadata.DefaultValue;
            }
            uint parsedValue;
            // The value is round-tripped through ToString, so only its text form is checked; an
            // accepted value is returned unchanged.
            if (!uint.TryParse(baseValue.ToString(), out parsedValue) || parsedValue < 1)
            {
                return pagination.PageSize;
            }
            return baseValue;
        }

        private static object CoerceMaxPageCount(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return MaxPageCountProperty.DefaultMetadata.DefaultValue;
            }
            int parsedValue;
            if (!int.TryParse(baseValue.ToString(), out parsedValue) || parsedValue < 1)
            {
                return pagination.MaxPageCount;
            }
            return baseValue;
        }

        private static object CoerceRecordCount(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return RecordCountProperty.DefaultMetadata.DefaultValue;
            }
            int parsedValue;
            if (!int.TryParse(baseValue.ToString(), out parsedValue) || parsedValue < 0)
            {
                return pagination.RecordCount;
            }
            return baseValue;
        }

        private static object CoercePageSizeCollection(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return PageSizeCollectionProperty.DefaultMetadata.DefaultValue;
            }
            var pageSizes = baseValue as uint[];
            if (pageSizes == null || pageSizes.Length == 0 || pageSizes.Any(c => c < 1))
            {
                return pagination.PageSizeCollection;
            }
            return baseValue;
        }

        /// <summary>
        /// Coercion for CurrentPageIndex: values are clamped to 1..PageCount rather than rejected,
        /// so 0 becomes 1 and 25 with PageCount 20 becomes 20.
        /// </summary>
        private static object CoerceCurrentPageIndex(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return baseValue;
            }
            int parsedValue;
            if (!int.TryParse(baseValue.ToString(), out parsedValue))
            {
                return baseValue;
            }
            // Also catches the index 0 that the leftmost page item carries when the window starts
            // at page 1.
            if (parsedValue < 1)
            {
                return 1;
            }
            // Uses the PageCount in effect when the value is set; a later PageCount change does
            // not re-run this clamp on its own.
            if (parsedValue > pagination.PageCount)
            {
                return pagination.PageCount;
            }
            return baseValue;
        }

        /// <summary>
        /// Width coercion for the page index box: unparsable or non-positive widths fall back to
        /// the registered default of 54 instead of the current value, unlike the PageSize and count
        /// coercions. CoercePageSizeBoxMaxWidth applies the same rule with 82.
        /// </summary>
        private static object CoercePageIndexBoxMaxWidth(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return PageIndexBoxMaxWidthProperty.DefaultMetadata.DefaultValue;
            }
            int parsedValue;
            if (!int.TryParse(baseValue.ToString(), out parsedValue))
            {
                return PageIndexBoxMaxWidthProperty.DefaultMetadata.DefaultValue;
            }
            if (parsedValue < 1)
            {
                return PageIndexBoxMaxWidthProperty.DefaultMetadata.DefaultValue;
            }
            return baseValue;
        }

        private static object CoercePageSizeBoxMaxWidth(DependencyObject d, object baseValue)
        {
            var pagination = d as HsPagination;
            if (pagination == null) {
                return PageSizeBoxMaxWidthProperty.DefaultMetadata.DefaultValue;
            }
            int parsedValue;
            if (!int.TryParse(baseValue.ToString(), out parsedValue))
            {
                return PageSizeBoxMaxWidthProperty.DefaultMetadata.DefaultValue;
            }
            if (parsedValue < 1)
            {
                return PageSizeBoxMaxWidthProperty.DefaultMetadata.DefaultValue;
            }
            return baseValue;
        }


        /// <summary>
        /// Computes a window of at most MaxPageCount page numbers around CurrentPageIndex, shifted
        /// so that it stays within 1..PageCount, then rebuilds the items and records the bounds.
        /// </summary>
        internal void UpdateVisiblePageRange()
        {
            // The window cannot be wider than the number of pages: PageCount 3 with MaxPageCount
            // 10 shows three pages.
            var maxPageCount = Math.Min(PageCount, MaxPageCount);
            // Centres the current page, with the extra slot after it for even widths. Example:
            // PageCount 20, MaxPageCount 10, current 15 gives 15 - 9 / 2 = 11.
            _minPageIndex = CurrentPageIndex - (maxPageCount - 1)/2;
            if (_minPageIndex < 1)
            {
                _minPageIndex = 1;
            }
            // Continuing the example: 11 + 10 - 1 = 20, which fits. With current 2 the start 2 - 4
            // = -2 was raised to 1, giving pages 1 to 10.
            _maxPageIndex = _minPageIndex + maxPageCount - 1;
            // Shifts the window left when it runs past the end: current 18 gives 14 to 23, so both
            // bounds move back by 3 to 11 to 20. This cannot go below 1 because the width is at
            // most PageCount.
            if (_maxPageIndex > PageCount)
            {
                _minPageIndex -= _maxPageIndex - PageCount;
                _maxPageIndex = PageCount;
            }
            // The bounds fields must be set before this call because RebuildPageItems reads
            // _minPageIndex and _maxPageIndex.
            RebuildPageItems();
            RenderedFirstPage = _minPageIndex;
            RenderedLastPage = _maxPageIndex;
        }


        /// <summary>
        /// Replaces every page item with a fresh set and marks the one matching CurrentPageIndex as
        /// selected.
        /// </summary>
        private void RebuildPageItems()
        {
            _pageItemsWarp.Clear();
            // The range adds one extra item on each side, so a window of 10 pages yields 12 items;
            // with the window at 11 to 20 the edge items carry 10 and 21.
            for (var i = _minPageIndex - 1; i <= _maxPageIndex + 1; i++)
            {
                var item = new PageItem(i, GridPosition.Middle);
                if (i == _minPageIndex - 1)
                {
                    // The Left and Right edge items are hidden later by OnPageItemPropertyChanged,
                    // and their widths are used to pull the ItemsControl over them.
                    item.Position = GridPosition.Left;
                }
                if (i == _maxPageIndex + 1)
                {
                    item.Position = GridPosition.Right;
                }
                item.PropertyChanged += OnPageItemPropertyChanged;
                item.AddSelectIndexChanged(new EventHandler<SelectIndexChangedEventArgs>(OnPageItemSelectIndexChanged));
                _pageItemsWarp.Add(item);
                // The handlers are attached before IsSelected is set, so selecting the current
                // item raises the PropertyChanged that positions the pressed border.
                if (i != CurrentPageIndex) continue;
                item.IsSelected = true;
            }

            if (_itemsControl != null)
            {
                // The negative margin from the previous set of items is cleared, and
                // OnPageItemPropertyChanged sets it again from the new edge items.
                _itemsControl.Margin = new Thickness(0);
            }


        }


        /// <summary>
        /// 选中索引发生修改时的后台处理事件
        /// </summary>
        /// <param name="sender">事件触发源</param>
        /// <param name="e">事件数据</param>
        void OnPageItemSelectIndexChanged(object sender, SelectIndexChangedEventArgs e) {
            // Edge items carry page numbers just outside the window, and coercion clamps them, so
            // the item before page 1 leads to 1.
            CurrentPageIndex = e.SelectIndex;
        }


        /// <summary>
        /// Reacts to property changes of each page item: moves the pressed-border highlight to a
        /// newly selected button, hides the two edge items, and pulls the ItemsControl over them
        /// with negative margins.
        /// </summary>
        private void OnPageItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            var item = sender as PageItem;
            
            // Runs only once the item's Button exists, because the border is sized and placed from
            // that button.
            if (e.PropertyName == "IsSelected" || e.PropertyName == "IsSelectedChanged") {
                if (item != null && item.IsSelected && item.Button != null) {
                    var action = new Action(() => {
                        // This gives the control's origin in button coordinates, which is the
                        // negative of the button's offset within the control.
                        var point = TranslatePoint(new Point(0, 0), item.Button);
                        point.X -= _stepDouble2;
                        var point2 = TranslatePoint(new Point(0, 0), _itemsControl);
                        // Working back through the signs, num equals the button's offset from the
                        // ItemsControl plus _stepDouble2, which is already negative, so the
                        // border's left margin measures from after the hidden Left item.
                        var num = -(point.X - point2.X);
                        if (_btnPressedBorder != null) {
                            _btnPressedBorder.Width = item.Button.ActualWidth;
                            _btnPressedBorder.Height = item.Button.ActualHeight;
                            _btnPressedBorder.Margin = new Thickness(num, 0, 0, 0);
                        }
                    });
                    // BeginInvoke queues the placement to run later on the dispatcher, while
                    // Invoke runs it before this handler returns.
                    if (IsSelectionChangeAsyncRender)
                    {
                        // The queued action reads the button sizes when it runs, not when it was
                        // queued.
                        Dispatcher.BeginInvoke(action);
                    }
                    else
                    {
                        Dispatcher.Invoke(action);
                    }
                }
            }

            // This block runs for any property change, not only selection, so visibility and
            // margins are reapplied whenever an item reports a change.
            if (item != null && item.Button != null) {
                if (item.Position == GridPosition.Left) {
                    // Stores the Left item's full width, margins included, as a negative number;
                    // the pressed-border placement and the Right item's margin update both use it.
                    _stepDouble2 = -(item.Width + item.Button.Margin.Left + item.Button.Margin.Right);
                    if (item.Button != null) {
                        item.Button.Visibility = Visibility.Hidden;
                    }
                }
                else if (item.Position == GridPosition.Right) {
                    // The Right item's width becomes the negative right margin; the left margin
                    // reuses whatever _stepDouble2 the Left item last stored.
                    _endStep = -(item.Width + item.Button.Margin.Left + item.Button.Margin.Right);
                    // Negative left and right margins let the ItemsControl extend past its slot by
                    // one item on each side, so the hidden edge items sit outside the visible
                    // area.
                    _itemsControl.Margin = new Thickness(_stepDouble2, _itemsControl.Margin.Top, _endStep,
                                                         _itemsControl.Margin.Bottom);
                    if (item.Button != null) {
                        item.Button.Visibility = Visibility.Hidden;
                    }
                }
                else {
                    if (item.Button != null) {
                        item.Button.Visibility = Visibility.Visible;
                    }
                }
            }
            
            // Reapplies the visibility rule for this notification: only Middle items are shown,
            // edge items stay hidden.
            if(e.PropertyName=="IsVisibleHasChanged")
            {
                if(item!=null && item.Button!=null)
                {
                    item.Button.Visibility = item.Position == GridPosition.Middle
                                             ? Visibility.Visible
                                             : Visibility.Hidden;
                }
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// Called from the CurrentPageIndex branch of PropertyChanged, so each page change
        /// recentres the window.
        /// </summary>
        internal void RefreshPageRange() {
            UpdateVisiblePageRange();
        }

        #endregion

        #region pageSizeBox方法

        /// <summary>
        /// Refills the combo box from the given sizes; before the template is applied there is no
        /// box and the call does nothing.
        /// </summary>
        internal void RebuildPageSizeItems(uint[] newValue) {
            if (_pageSizeBox != null) {
                _pageSizeBox.Items.Clear();
                Array.ForEach(newValue, AddPageSizeItem);
                // When the current PageSize is not in the list, the non-editable box falls back to
                // its first entry. Example: PageSize 25 with the default list selects 10.
                if (!IsEditable && _pageSizeBox.SelectedItem == null) _pageSizeBox.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Adds one size and, for a non-editable box with nothing selected yet, selects it when it
        /// equals PageSize; an editable box is left without a selection.
        /// </summary>
        private void AddPageSizeItem(uint c) {
            _pageSizeBox.Items.Add(c);
            if (_pageSizeBox.SelectedItem != null) return;
            if (IsEditable) return;
            // Only the first match is selected because the earlier check returns once anything is
            // selected.
            if (c == PageSize) _pageSizeBox.SelectedItem = c;
        }

        #endregion

        #region 触发路由事件


        /// <summary>
        /// 触发PageIndexChanged
        /// </summary>
        /// <param name="e">PageIndexChanged参数</param>
        protected virtual void OnPageIndexChanged(PageIndexChangedEventArgs e) {
            // The routed event is assigned before raising, so callers only need to supply the
            // index and page size.
            e.RoutedEvent = PageIndexChangedEvent;
            this.RaiseEvent(e);
        }

        #endregion



        private readonly object _syncRoot;


        /// <summary>
        /// Set by _btnGo_Click around the PageSizeCollection assignment and read by
        /// _pageSizeBox_SelectionChanged.
        /// </summary>
        private bool _suppressPageSizeSelectionChanged;

        /// <summary>
        /// 表示每页条数已更改，本次不再按页码框跳转
        /// </summary>
        private bool _isLostPageSizeFocus;



        /// <summary>
        /// 路由事件——点击刷新按钮
        /// </summary>
        public static readonly RoutedEvent RefreshButtonClickEvent = EventManager.RegisterRoutedEvent("RefreshButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HsPagination));
        public const Double Tolerance=1e-6;


        /// <summary>
        /// 刷新按钮点击
        /// </summary>
        public event RoutedEventHandler RefreshButtonClick {
            // A bubbling routed event, raised by _btnGo_Click when the typed page equals the
            // current page.
            add { AddHandler(RefreshButtonClickEvent,value);}
            remove { RemoveHandler(RefreshButtonClickEvent, value); }
        }



    }
}
