/*
 * Extends the WPF DataGrid with many styling, filtering, tool-icon, loading-mask, row-replacement
 * and watermark settings, each declared as a dependency property whose CLR wrapper reads and
 * writes through GetValue and SetValue. The constructor sets the private working fields to their
 * starting values and points the default style key at this type. It shares one filter-condition
 * dictionary with FilterConditions and attaches handlers for grid load, row loading and unloading,
 * and mouse move and release. Most wrappers touch the property store directly, so they must run on
 * the grid's dispatcher thread. The loading-mask visibility and value wrappers instead pass each
 * read and write through Dispatcher.Invoke.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Markup;
using System.Windows.Media;
using System.Threading;
using System.Runtime.CompilerServices;
using ColumnHeaders;
using ColumnFilters;
using RowDragging;
using MouseHooking;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 列表控件
    /// </summary>
    public partial class HsDataGrid : System.Windows.Controls.DataGrid
    {
        /// <summary>
        /// filterDelayTimer and refreshDelayTimer each get their own DelayTimerControl in the
        /// constructor, so the two never share one timer instance.
        /// </summary>
        private DelayTimerControl filterDelayTimer;
        private DelayTimerControl refreshDelayTimer;
        /// <summary>
        /// Both notifiers are typed only as INotifyPropertyChanged, so whatever is stored here can
        /// be observed only through its PropertyChanged event; the constructor leaves both null.
        /// </summary>
        private INotifyPropertyChanged  sourceNotifier;
        private INotifyPropertyChanged  viewNotifier;
        private Boolean isRefreshing;
        /// <summary>
        /// Keyed by column instance. DataGridColumn is a DependencyObject, whose sealed Equals
        /// compares references, so two columns with identical headers are still separate keys. The
        /// constructor creates it empty.
        /// </summary>
        private Dictionary<DataGridColumn, DataGridColumnHeader> columnHeaders;
        /// <summary>
        /// An ObservableCollection raises CollectionChanged on every add, remove or reset, so a
        /// control bound to it updates without a manual refresh; this field starts null.
        /// </summary>
        private ObservableCollection<ColumnHeaderItem> gridItems;
        /// <summary>
        /// An ICollectionView applies its own filter, sort and grouping over a source collection,
        /// so filtering through it changes what is shown, not the underlying items.
        /// </summary>
        private ICollectionView itemsView;
        /// <summary>
        /// The string keys use the default ordinal, case-sensitive comparer, so keys that differ
        /// only in letter case are separate entries; each key maps to a list, so one key can hold
        /// several FilterCondition entries.
        /// </summary>
        private Dictionary<string, List<FilterCondition>> filterConditionsByColumn;
        private ColumnFilterPanel itemsAdapter;
        /// <summary>
        /// Starts null, unlike filterKeyword, which the constructor sets to string.Empty; code
        /// reading the two must treat them differently before either is assigned.
        /// </summary>
        private string filterText;
        private bool isFilterPending;
        /// <summary>
        /// The element references from here to the button fields are not set in the constructor and
        /// start null, so any code using them has to cope with null until they are assigned.
        /// </summary>
        private Canvas toolIconCanvas;
        private HsIconButton toolIconButton;
        private Popup filterPopup;
        private Popup columnToolPopup;
        private ScrollViewer headerScrollViewer;
        private ScrollViewer contentScrollViewer;
        private Grid loadingMaskGrid;
        private ScrollBar horizontalScrollBar;
        private Border headerBorder;
        private HsListBox filterListBox;
        private HsCheckBox selectAllCheckBox;
        private HsButton confirmButton;
        private HsButton cancelButton;
        private HsButton upButton;
        private HsButton downButton;
        private bool isColumnDragging;
        /// <summary>
        /// Point is a struct, so both points start at (0,0) and are copied on every assignment
        /// rather than shared.
        /// </summary>
        private Point mouseDownPoint;
        private Point lastMousePoint;
        private RowDragPopup cellEditSession;
        private MouseHook currentCellInfo;
        private DataGridRow hoveredRow;
        private Brush rowHoverBrush;
        private Thickness cellPadding;
        private object pendingItem;
        /// <summary>
        /// List&lt;object&gt; accepts null entries and duplicates, so the same item can appear
        /// twice in one list.
        /// </summary>
        private List<object> addedItems;
        private List<object> removedItems;
        private List<object> selectedCellItems;
        /// <summary>
        /// Elements of this control belong to the dispatcher thread that created it; code running
        /// on another Thread can reach them only through Dispatcher calls, such as those in the
        /// loading-mask wrappers below.
        /// </summary>
        private Thread refreshThread;
        private bool isReplacingRow;
        private bool isRendering;
        private bool isColumnsChanging;
        private string filterKeyword;
        /// <summary>
        /// Created empty by the constructor; the string keys are compared ordinally and
        /// case-sensitively.
        /// </summary>
        private Dictionary<string, string> displayNames;
        private ColumnFilterModel columnFilterState;
        private bool isAutoFiltering;
        //筛选的开始时间
        private DateTime? filterStartTime;
        //筛选的截好时间
        private DateTime? filterEndTime;
        private ScrollBar verticalScrollBar;
        private ScrollBar headerScrollBar;
        private bool isMaskShown;
        private Image loadingImage;
        private string loadingMaskText;
        private ObservableCollection<ColumnIndexInfo> columnIndexes;
        private ObservableCollection<object> groupItems;
        private ObservableCollection<int> selectedIndexes;
        /// <summary>
        /// The constructor sets this to 0.0, the value a double field already has by default.
        /// </summary>
        private double autoRefreshInterval;
        /// <summary>
        /// Each DependencyProperty identifier is the key its CLR wrapper passes to GetValue and
        /// SetValue. XAML, styles and bindings call SetValue with these keys directly and skip the
        /// wrapper, so logic added to a setter would not run for those callers.
        /// </summary>
        public static readonly DependencyProperty HeaderBorderThicknessProperty;
        public static readonly DependencyProperty DataGridHeaderBackgroundMouseOverBrushProperty;
        public static readonly DependencyProperty DataGridRowBackgroundMouseOverBrushProperty;
        public static readonly DependencyProperty DataGridRowBorderMouseOverBrushProperty;
        public static readonly DependencyProperty DataGridRowBorderBrushProperty;
        public static readonly DependencyProperty DataGridRowBackgroundSelectedBrushProperty;
        public static readonly DependencyProperty RowMouseOverForegroundProperty;
        public static readonly DependencyProperty RowSelectedForegroundProperty;
        public static readonly DependencyProperty DataGridRowBorderSelectedBrushProperty;
        public static readonly DependencyProperty CellMarginProperty;
        public static readonly DependencyProperty ColumnFilterSortMarginProperty;
        public static readonly DependencyProperty ColumnFilterModelProperty;
        public static readonly DependencyProperty EnableToolIconProperty;
        public static readonly DependencyProperty ToolIconResourceKeyProperty;
        public static readonly DependencyProperty ToolIconSizeProperty;
        public static readonly DependencyProperty ToolIconLocationProperty;
        public static readonly DependencyProperty LoadingMaskTemplateProperty;
        public static readonly DependencyProperty LoadingMaskVisibilityProperty;
        public static readonly DependencyProperty LoadingMaskValueProperty;
        public static readonly DependencyProperty DetailDisplayModelProperty;
        public static readonly DependencyProperty ExpanderArrowResourceKeyProperty;
        public static readonly DependencyProperty SelectAllButtonStyleActivatedProperty;
        public static readonly DependencyProperty IsScrollBarStretchProperty;
        public static readonly DependencyProperty ScrollViewBackgroundProperty;
        /// <summary>
        /// A DependencyPropertyKey grants write access to a read-only dependency property. Keeping
        /// the key private means only this class can call SetValue with it, while other code can
        /// read the value through the key's DependencyProperty.
        /// </summary>
        private static readonly DependencyPropertyKey ReadOnlyStatePropertyKey;
        private static readonly DependencyPropertyKey ReadOnlyRowsPropertyKey;
        public static readonly DependencyProperty CanReplaceRowProperty;
        public static readonly DependencyProperty RowBorderBrushWhenReplaceRowProperty;
        public static readonly DependencyProperty CanHeaderScrollProperty;
        public static readonly DependencyProperty CanCreateAutoColumnProperty;
        public static readonly DependencyProperty ExpandModeProperty;
        public static readonly DependencyProperty FilterCheckBoxStyleProperty;
        public static readonly DependencyProperty IsCfpCloseWhenBtnCommitProperty;
        public static readonly DependencyProperty IsPreviewFilterProperty;
        public static readonly DependencyProperty UpButtonVisibilityProperty;
        public static readonly DependencyProperty DownButtonVisibilityProperty;
        public static readonly DependencyProperty IsConfirmButtonVisibleProperty;
        public static readonly DependencyProperty DataGridGroupListProperty;
        public static readonly DependencyProperty ToolManagerModeProperty;
        public static readonly DependencyProperty FilterToSortDistanceProperty;
        public static readonly DependencyProperty ToolIconToolTipProperty;
        public static readonly DependencyProperty ExpanderIconButtonForegroundProperty;
        public static readonly DependencyProperty IsExpandRowDetailsProperty;
        public static readonly DependencyProperty RefreshWaitingTimeProperty;
        public static readonly DependencyProperty IsScrollBarContextMenuProperty;
        public static readonly DependencyProperty WaterMarkProperty;
        public static readonly DependencyProperty WaterMarkBrushProperty;
        public static readonly DependencyProperty DataGridOpacityProperty;
        public static readonly DependencyProperty WaterMarkOpacityProperty;
        public static readonly DependencyProperty WaterMarkSizeProperty;
        public static readonly DependencyProperty WaterMarkRotateTransformProperty;
        public static readonly DependencyProperty IsShieldCopyProperty;
        public static readonly DependencyProperty ReplaceRowArgsDistanceProperty;
        public static readonly DependencyProperty ColumnHeaderMinHeightProperty;
        public static readonly DependencyProperty VerticalScrollBarProperty;
        public static readonly DependencyProperty DataGridScrollViewerProperty;
        public static readonly DependencyProperty ExpandedRowProperty;
        public static readonly DependencyProperty ExpandBtnVisibilityProperty;
        public static readonly DependencyProperty IsUseDataRefreshProperty;
        /// <summary>
        /// EditorBrowsable(Advanced) hides the member from IntelliSense unless the editor is set to
        /// show advanced members, while Browsable(true) and Description control how a designer
        /// property grid lists it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置是否自适应宽度")]
        [Browsable(true)]
        public static readonly DependencyProperty IsAdaptiveWidthProperty;
        [Description("获取或设置是否自适应高度")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(true)]
        public static readonly DependencyProperty IsAdaptiveHeightProperty;
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(true)]
        [Description("是否需要记住上一次的过滤条件，重新绑定数据源时，自动过滤")]
        public static readonly DependencyProperty AutoFilterItemSourceChangedProperty;
        /// <summary>
        /// RoutedEvent identifiers are what RaiseEvent and AddHandler take; each one tunnels,
        /// bubbles or goes direct through the element tree according to the strategy it was
        /// registered with.
        /// </summary>
        public static readonly RoutedEvent FilterToolDiscerningEvent;
        public static readonly RoutedEvent FilterCommittingEvent;
        public static readonly RoutedEvent CustomHeaderFilterEvent;
        public static readonly RoutedEvent ColumnsDisplayChangedEvent;
        public static readonly RoutedEvent ColumnsConfirmChangedEvent;
        public static readonly RoutedEvent GroupConfirmChangedEvent;
        public static readonly RoutedEvent ToolIconClickEvent;
        public static readonly RoutedEvent RowReplacingEvent;
        public static readonly RoutedEvent RowReplacedEvent;
        public static readonly RoutedEvent FilterPopupClosedEvent;
        public static readonly RoutedEvent ColumnToolPopupClosedEvent;
        public static readonly RoutedEvent FilterStartingEvent;
        public static readonly RoutedEvent FilterEndingEvent;
        public static readonly RoutedEvent HsDataGridScrollChangedEvent;
        public static readonly RoutedEvent RowDetailsExpandedEvent;
        private bool isLoaded;
        private Point dragStartPoint;
        private DataGridRow dragRow;
        private bool isSorting;
        /// <summary>
        /// DebuggerBrowsable(Never) only hides internalKey from debugger variable windows; it has
        /// no effect on access at run time.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.String internalKey;

        /// <summary>
        /// NoInlining stops the JIT from inlining the constructor and each accessor below, so every
        /// one stays a separate call frame; it changes nothing in what the code computes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsDataGrid()
        {
            // All fields are set before any handler is attached, so the lists, dictionaries and
            // timers already exist when the first Loaded, LoadingRow or mouse event arrives.
            filterDelayTimer = new DelayTimerControl();
            refreshDelayTimer = new DelayTimerControl();
            // The null, false and zero assignments in this block restate the values C# already
            // gives fields, so they record the starting state rather than change it.
            cellEditSession = null;
            currentCellInfo = null;
            hoveredRow = null;
            rowHoverBrush = null;
            pendingItem = null;
            addedItems = new List<object>();
            removedItems = new List<object>();
            selectedCellItems = new List<object>();
            // string.Empty here lets filterKeyword be compared or concatenated without a null
            // check from the start.
            filterKeyword = string.Empty;
            displayNames = new Dictionary<string, string>();
            isAutoFiltering = false;
            filterStartTime = null;
            filterEndTime = null;
            isMaskShown = false;
            loadingImage = null;
            loadingMaskText = null;
            autoRefreshInterval = 0.0;
            isLoaded = false;
            isSorting = false;
            // Setting DefaultStyleKey to this type makes WPF look up the implicit style keyed by
            // HsDataGrid in the theme resources instead of the base DataGrid style; without it the
            // grid would render with the plain DataGrid look.
            base.DefaultStyleKey= typeof(HsDataGrid);
            columnHeaders = new Dictionary<DataGridColumn, DataGridColumnHeader>();
            filterConditionsByColumn = new Dictionary<string, List<FilterCondition>>();
            // FilterConditions receives the dictionary built on the line above; this line has to
            // follow that one, because before it the field is still null.
            FilterConditions = filterConditionsByColumn;
            // Loaded can fire more than once, each time the grid is removed from and re-added to a
            // loaded visual tree, so OnGridLoaded may run repeatedly for one instance.
            this.Loaded += new RoutedEventHandler(OnGridLoaded);
            // With row virtualization, which DataGrid enables by default, row containers are
            // reused while scrolling, so DataGridOnLoadingRow and DataGridOnUnloadingRow run many
            // times, often for the same DataGridRow objects with different items.
            LoadingRow += new EventHandler<DataGridRowEventArgs>(DataGridOnLoadingRow);
            // PreviewMouseMove tunnels from the root down, so OnMouseMove sees each move before
            // the cells under the pointer do, even when a cell later handles the bubbling
            // MouseMove.
            this.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(OnMouseMove);
            // This fires only for the left button, during the tunneling phase, before children get
            // the matching bubbling event.
            this.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(OnMouseUp);
            UnloadingRow += new EventHandler<DataGridRowEventArgs>(DataGridOnUnloadingRow);
            // MouseUp bubbles and fires for any mouse button; because the handler is added with
            // +=, it does not run when a child element has already marked the event handled.
            this.MouseUp += new MouseButtonEventHandler(ReSetColumns_PreviewMouseLeftButtonUp);
        }

        /// <summary>
        /// 获取或设置列表头部边框的宽度。
        /// </summary>
        [Browsable(true), Description("获取或设置列表头部边框的宽度。")]
        public Thickness HeaderBorderThickness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // GetValue returns the effective value after local values, styles, bindings and
                // defaults are resolved, boxed as object; the wrapper only unboxes it.
                return (Thickness)base.GetValue(HsDataGrid.HeaderBorderThicknessProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // SetValue stores a local value, which outranks style and template setters, so
                // once this is set from code a styled HeaderBorderThickness no longer applies
                // until ClearValue removes the local value.
                base.SetValue(HsDataGrid.HeaderBorderThicknessProperty, value);
            }
        }
        /// <summary>
        /// 头部背景鼠标移动色
        /// </summary>
        [Browsable(true)]
        [Description("头部背景鼠标移动色")]
        public SolidColorBrush DataGridHeaderBackgroundMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The cast is to SolidColorBrush, so any other Brush kind in the property store
                // would make this getter throw InvalidCastException.
                return (SolidColorBrush)base.GetValue(HsDataGrid.DataGridHeaderBackgroundMouseOverBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DataGridHeaderBackgroundMouseOverBrushProperty, value);
            }
        }
        /// <summary>
        /// 行背景鼠标移动色
        /// </summary>
        [Browsable(true)]
        [Description("行背景鼠标移动色")]
        public SolidColorBrush DataGridRowBackgroundMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The same SolidColorBrush cast applies here: only a solid brush value can be read
                // back through this wrapper.
                return (SolidColorBrush)base.GetValue(HsDataGrid.DataGridRowBackgroundMouseOverBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DataGridRowBackgroundMouseOverBrushProperty, value);
            }
        }
        /// <summary>
        /// 行边框鼠标移动色
        /// </summary>
        [Browsable(true)]
        [Description("行边框鼠标移动色")]
        public SolidColorBrush DataGridRowBorderMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)base.GetValue(HsDataGrid.DataGridRowBorderMouseOverBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DataGridRowBorderMouseOverBrushProperty, value);
            }
        }
        /// <summary>
        /// 行边框色
        /// </summary>
        [Browsable(true)]
        [Description("行边框鼠标移动色")]
        public SolidColorBrush DataGridRowBorderBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Like the other brush wrappers, this reads the effective value, so a brush set by
                // a style is returned when no local value exists.
                return (SolidColorBrush)base.GetValue(HsDataGrid.DataGridRowBorderBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DataGridRowBorderBrushProperty, value);
            }
        }
        /// <summary>
        /// 行背景鼠标选中色
        /// </summary>
        [Browsable(true)]
        [Description("行背景鼠标选中色")]
        public SolidColorBrush DataGridRowBackgroundSelectedBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)base.GetValue(HsDataGrid.DataGridRowBackgroundSelectedBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DataGridRowBackgroundSelectedBrushProperty, value);
            }
        }
        /// <summary>
        /// 鼠标覆盖时行前景色
        /// </summary>
        [Browsable(true)]
       [Description("鼠标覆盖时行前景色")]
        public SolidColorBrush RowMouseOverForeground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)base.GetValue(HsDataGrid.RowMouseOverForegroundProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.RowMouseOverForegroundProperty, value);
            }
        }
        /// <summary>
        /// 行选中时前景色
        /// </summary>
        [Browsable(true)]
       [Description("行选中时前景色")]
        public SolidColorBrush RowSelectedForeground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null stored value passes through the reference cast as null, so callers may
                // receive null when no brush has been set or defaulted.
                return (SolidColorBrush)base.GetValue(HsDataGrid.RowSelectedForegroundProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.RowSelectedForegroundProperty, value);
            }
        }
        /// <summary>
        /// 行边框鼠标选中色
        /// </summary>
        [Browsable(true)]
        [Description("行边框鼠标选中色")]
        public SolidColorBrush DataGridRowBorderSelectedBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (SolidColorBrush)base.GetValue(HsDataGrid.DataGridRowBorderSelectedBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DataGridRowBorderSelectedBrushProperty, value);
            }
        }
        /// <summary>
        /// 单元格的边距
        /// </summary>
        [Browsable(true)]
        [Description("单元格的边距")]
        public Thickness CellMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Thickness is a struct, so the getter returns a copy; changing Left or Top on the
                // result leaves the stored margin unchanged until a whole new Thickness is
                // assigned.
                return (Thickness)base.GetValue(HsDataGrid.CellMarginProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.CellMarginProperty, value);
            }
        }
        /// <summary>
        /// 筛选排序的边距
        /// </summary>
        [Browsable(true)]
        [Description("筛选排序的边距")]
        public Thickness ColumnFilterSortMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Thickness)base.GetValue(HsDataGrid.ColumnFilterSortMarginProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.ColumnFilterSortMarginProperty, value);
            }
        }
        /// <summary>
        /// 列筛选模式，默认为And
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("列筛选模式，默认为And")]
        public ColumnFilterModel ColumnFilterModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The stored value is unboxed to ColumnFilterModel; the wrapper does no conversion
                // of its own.
                return (ColumnFilterModel)base.GetValue(HsDataGrid.ColumnFilterModelProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.ColumnFilterModelProperty, value);
            }
        }
        /// <summary>
        /// 是否显示工具悬浮图标，当鼠标进入控件时
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("是否显示工具悬浮图标，当鼠标进入控件时")]
        public bool EnableToolIcon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unboxing to bool requires a boxed bool in the property store; a null value would
                // make this cast throw.
                return (bool)base.GetValue(HsDataGrid.EnableToolIconProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.EnableToolIconProperty, value);
            }
        }
        /// <summary>
        /// 工具悬浮图标的资源键
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
       [Description("是否显示工具悬浮图标，当鼠标进入控件时")]
        public string ToolIconResourceKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null stored value passes through the string cast without an exception, so
                // callers must allow a null resource key.
                return (string)base.GetValue(HsDataGrid.ToolIconResourceKeyProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.ToolIconResourceKeyProperty, value);
            }
        }
        /// <summary>
        /// 工具悬浮图标大小
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("工具悬浮图标大小")]
        public Size ToolIconSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Size is a struct copied on return; its Width and Height setters throw
                // ArgumentException for negative values, so no negative size can be built to
                // assign here.
                return (Size)base.GetValue(HsDataGrid.ToolIconSizeProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.ToolIconSizeProperty, value);
            }
        }
        /// <summary>
        /// 工具悬浮图标的当前左上角坐标
        /// </summary>
        [Browsable(true)]
        [Description("工具悬浮图标的当前左上角坐标"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Point ToolIconLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Point is returned by value, so moving the icon requires assigning a new Point;
                // editing X or Y on the returned copy changes nothing stored.
                return (Point)base.GetValue(HsDataGrid.ToolIconLocationProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.ToolIconLocationProperty, value);
            }
        }
        /// <summary>
        /// 加载过程中的遮罩模版
        /// </summary>
        [Description("加载过程中的遮罩模版"), Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public DataTemplate LoadingMaskTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // DataTemplate is a reference type, so the getter returns the same template
                // instance held in the property store.
                return (DataTemplate)base.GetValue(HsDataGrid.LoadingMaskTemplateProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.LoadingMaskTemplateProperty, value);
            }
        }
        /// <summary>
        /// 是否显示加载遮罩
        /// </summary>
        [Browsable(true), Description("是否显示加载遮罩"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Visibility LoadingMaskVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Dispatcher.Invoke runs GetLoadingMaskVisibility on the grid's dispatcher thread
                // and blocks the calling thread until it returns, so this getter works from any
                // thread; on the dispatcher thread itself the delegate runs directly. The empty
                // array matches a delegate with no parameters.
                object obj = this.Dispatcher.Invoke(new Func<object>(GetLoadingMaskVisibility), new object[] { });
                // Unboxing to Visibility requires a boxed Visibility; a null result would throw
                // NullReferenceException here.
                return (Visibility)obj;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The anonymous delegate captures value, which carries the setter's argument to
                // the dispatcher thread. Invoke waits until SetValue has run, so the new
                // visibility is stored when the setter returns. It must not be called from a
                // thread the dispatcher thread is itself waiting on, or both wait indefinitely.
                this.Dispatcher.Invoke(new Action(delegate { base.SetValue(HsDataGrid.LoadingMaskVisibilityProperty, value); }), new object[] { });
            }
        }
        /// <summary>
        /// 加载遮罩中显示的进度值
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("加载遮罩中显示的进度值")]
        public Double? LoadingMaskValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Same marshalling as LoadingMaskVisibility: the read runs on the dispatcher
                // thread while the caller waits.
                object obj = this.Dispatcher.Invoke(new Func<object>(GetLoadingMaskValue), new object[] { });
                // Unboxing a null object to Double? yields null instead of throwing, so an unset
                // progress value comes back as null rather than as an exception.
                return (Double?)obj;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Because the type is Double?, null may be assigned here, unlike the Visibility
                // wrapper above; the call blocks until the value is stored.
                this.Dispatcher.Invoke(new Action(delegate { base.SetValue(HsDataGrid.LoadingMaskValueProperty, value); }), new object[] { });
            }
        }
        /// <summary>
        /// Detail模版内容显示的模式
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("Detail模版内容显示的模式")]
        public DetailDisplayModel DetailDisplayModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The value is unboxed straight to DetailDisplayModel, with no fallback if the
                // stored value is of another type.
                return (DetailDisplayModel)base.GetValue(HsDataGrid.DetailDisplayModelProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.DetailDisplayModelProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置带二级内容的展开图标
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置带二级内容的展开图标")]
        public string ExpanderArrowResourceKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Like ToolIconResourceKey, this holds a key string rather than the resource
                // itself; a null stored value comes back as null.
                return (string)base.GetValue(HsDataGrid.ExpanderArrowResourceKeyProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.ExpanderArrowResourceKeyProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置是否启用全选按钮样式
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置是否启用全选按钮样式")]
        public bool SelectAllButtonStyleActivated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unboxed to bool like EnableToolIcon, so the property store must hold a boxed
                // bool for this getter to succeed.
                return (bool)base.GetValue(HsDataGrid.SelectAllButtonStyleActivatedProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.SelectAllButtonStyleActivatedProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置是否将滚动条撑满
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置是否将滚动条撑满")]
        public Boolean IsScrollBarStretch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Boolean and bool are the same type, so this cast matches the declared return
                // type exactly.
                return (bool)base.GetValue(HsDataGrid.IsScrollBarStretchProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.SetValue(HsDataGrid.IsScrollBarStretchProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置滚动容器背景
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置滚动容器背景")]
        public Brush ScrollViewBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The cast is to Brush, so any brush kind is accepted here, unlike the
                // SolidColorBrush wrappers above.
                return (Brush)base.GetValue(HsDataGrid.ScrollViewBackgroundProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting a local value here overrides any ScrollViewBackground coming from a
                // style until ClearValue is called.
                base.SetValue(HsDataGrid.ScrollViewBackgroundProperty, value);
            }
        }
    }
}
