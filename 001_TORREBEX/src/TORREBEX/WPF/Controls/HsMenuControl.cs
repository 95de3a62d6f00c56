/*
 * A WPF menu host that keeps a vertical strip of header buttons, one per HsMenuItem, and stacks
 * the pages those items open in a Grid ordered by ZIndex. Opening an item loads an HsMenuBase
 * subclass from an assembly file. The page is either placed on top and activated, or, for
 * DefaultOpen items, parked hidden at the bottom of the stack. When the strip runs out of height,
 * items move from headerSource into hideSource, and a fold entry opens them in a popup. Dragging a
 * header reorders the strip through MenuSlot placeholders, while dragging it out of the strip
 * floats its page in an HsMenuFloatWnd; ReturnDocByWnd docks it again. The template parts must be
 * found in OnApplyTemplate before LoadMenuItems can open pages into the Grid.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using DragPreview;
using MouseHooking;
using MouseInputModel;
using Notifications;
using VisualTreeUtil;
using Control = System.Windows.Controls.Control;
using FrameworkElement = System.Windows.FrameworkElement;
using ItemsControl = System.Windows.Controls.ItemsControl;

#endregion

namespace TORREBEX.WPF.Controls {
    /// <summary>
    /// 菜单界面
    /// </summary>
    [TemplatePart(Name = "showFoldContet", Type = typeof(ItemsControl))]
    [TemplatePart(Name = "popupTool", Type = typeof(Popup))]
    [TemplatePart(Name = "menuContainer", Type = typeof(Grid))]
    [TemplatePart(Name = "headerItemsControl", Type = typeof(ItemsControl))]
    public class HsMenuControl : Control {
        #region fields

        //记录菜单移动距离
        private Nullable<Point> movePoint;
        /// <summary>
        /// Template part that shows headerSource; the first PART_Btn inside it gives the row height
        /// used for the overflow split and drag positions.
        /// </summary>
        private ItemsControl headerItemsControl = null;
        /// <summary>
        /// Looked up by the name "foldContetItemsControl"; it receives hideSource as its
        /// ItemsSource each time the fold popup is opened.
        /// </summary>
        private ItemsControl foldContetItemsControl = null;
        /// <summary>
        /// Popup that lists the overflowing items; HeaderClickedCallback opens it headerHeight
        /// below its normal position.
        /// </summary>
        private Popup popupTool = null;

        /// <summary>
        /// Holds every docked page; floated pages are removed from it, so MenuCount counts docked
        /// pages only.
        /// </summary>
        private Grid menuContainer = null;
        /// <summary>
        /// Non-null only while a header drag preview is open, so the mouse handlers treat it as the
        /// "drag in progress" flag; ProxyWnd_Closed sets it back to null.
        /// </summary>
        private DragPreviewPopup proxyWnd = null;
        /// <summary>
        /// Mouse hook installed once per drag so that a button release anywhere closes the preview;
        /// it is uninstalled in ProxyWnd_Closed.
        /// </summary>
        private MouseHook mouseDrog = null;

        //表头源
        private ObservableCollection<HsMenuItem> headerSource = new ObservableCollection<HsMenuItem>();

        //隐藏的菜单源
        private ObservableCollection<HsMenuItem> hideSource = new ObservableCollection<HsMenuItem>();

        //隐藏的菜单ui
        private List<MenuSlot> foldedHeader = null;

        /// <summary>
        /// Overflow entry appended to headerSource while some items sit in hideSource; clicking it
        /// toggles the popup instead of opening a page, and an explicitly set FoldMenuItem replaces
        /// it.
        /// </summary>
        private HsMenuItem foldMenuItem = new HsMenuItem() { MenuName = "收缩菜单" };

        //表头高度
        private double headerHeight = 0;
        /// <summary>
        /// Flipped on every click of the fold entry and decides whether that click opens or closes
        /// the popup.
        /// </summary>
        private bool showFold = false;

        #endregion

        #region Propertys

        /// <summary>
        /// Also serves as the top ZIndex: ActiveMenu and OpenMenu give the front page ZIndex equal
        /// to this count. It is 0 before the template is applied.
        /// </summary>
        private int MenuCount {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return menuContainer == null ? 0 : menuContainer.Children.Count;
            }
        }

        /// <summary>
        /// 获取或设置 插件所在相对路径
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 插件所在相对路径")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string MenuDir {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (string)GetValue(MenuDirProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(MenuDirProperty, value);
            }
        }

        /// <summary>
        /// When non-empty, CreateMenu places this directory in front of the assembly file name it
        /// builds.
        /// </summary>
        public static readonly DependencyProperty MenuDirProperty = DependencyProperty.Register("MenuDir", typeof(string),
            typeof(HsMenuControl), new PropertyMetadata(null));

        /// <summary>
        /// 在主界面的菜单项集合
        /// </summary>
        [Browsable(true)]
        [Description("在主界面的菜单项集合")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ObservableCollection<HsMenuItem> InMainMenuItemsSource {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (ObservableCollection<HsMenuItem>)GetValue(InMainMenuItemsSourceProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(InMainMenuItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// OnApplyTemplate points this at headerSource itself, so it follows every later change to
        /// the visible header list.
        /// </summary>
        public static readonly DependencyProperty InMainMenuItemsSourceProperty = DependencyProperty.Register("InMainMenuItemsSource", typeof(ObservableCollection<HsMenuItem>),
            typeof(HsMenuControl), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置 菜单项集合
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 菜单项集合")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public MenuItemsCollection MenuItemsSource {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (MenuItemsCollection)GetValue(MenuItemsSourceProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(MenuItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// A new value is loaded through PropertyChangedCallback only after the control is
        /// initialized; OnApplyTemplate loads the value that is present at template time.
        /// </summary>
        public static readonly DependencyProperty MenuItemsSourceProperty = DependencyProperty.Register("MenuItemsSource", typeof(MenuItemsCollection),
            typeof(HsMenuControl), new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// 获取或设置 头部项内容模板
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 头部项内容模板")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ControlTemplate HeaderItemTemplate {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (ControlTemplate)GetValue(HeaderItemTemplateProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(HeaderItemTemplateProperty, value);
            }
        }

        public static readonly DependencyProperty HeaderItemTemplateProperty = DependencyProperty.Register("HeaderItemTemplate", typeof(ControlTemplate),
            typeof(HsMenuControl), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置 头部选中背景色
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 头部选中背景色")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush HeaderSelectedBrush {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (Brush)GetValue(HeaderSelectedBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(HeaderSelectedBrushProperty, value);
            }
        }

        public static readonly DependencyProperty HeaderSelectedBrushProperty = DependencyProperty.Register("HeaderSelectedBrush", typeof(Brush),
            typeof(HsMenuControl), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置 内容区域圆角
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 内容区域圆角")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public CornerRadius ContentCornerRadius {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (CornerRadius)GetValue(ContentCornerRadiusProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(ContentCornerRadiusProperty, value);
            }
        }

        public static readonly DependencyProperty ContentCornerRadiusProperty = DependencyProperty.Register("ContentCornerRadius", typeof(CornerRadius),
            typeof(HsMenuControl), new PropertyMetadata(new CornerRadius()));

        /// <summary>
        /// 获取或设置 头部鼠标覆盖时背景色
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 头部鼠标覆盖时背景色")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush HeaderMouseOverBrush {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (Brush)GetValue(HeaderMouseOverBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(HeaderMouseOverBrushProperty, value);
            }
        }

        public static readonly DependencyProperty HeaderMouseOverBrushProperty = DependencyProperty.Register("HeaderMouseOverBrush", typeof(Brush),
            typeof(HsMenuControl), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置 是否支持拖拽
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置 是否支持拖拽")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EnableMenuDrag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (bool)GetValue(EnableMenuDragProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(EnableMenuDragProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true; when false, the mouse-down, header-move and preview-move handlers
        /// return at once and no drag can start.
        /// </summary>
        public static readonly DependencyProperty EnableMenuDragProperty = DependencyProperty.Register("EnableMenuDrag", typeof(bool),
            typeof(HsMenuControl), new PropertyMetadata(true));

        /// <summary>
        /// Read-only key, so ActivedMenu can only be written by this class, through SetActived.
        /// </summary>
        public static readonly DependencyPropertyKey ActivedMenuProperty = DependencyProperty.RegisterReadOnly("ActivedMenu", typeof(HsMenuBase),
            typeof(HsMenuControl), new PropertyMetadata(null));

        public HsMenuBase ActivedMenu {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (HsMenuBase)GetValue(ActivedMenuProperty.DependencyProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                SetValue(ActivedMenuProperty, value);
            }
        }

        /// <summary>
        /// SetActived writes this together with ActivedMenu; assigning it from outside does not
        /// activate a page here.
        /// </summary>
        public static readonly DependencyProperty SelectedMenuProperty = DependencyProperty.Register("SelectedMenu", typeof(HsMenuBase),
            typeof(HsMenuControl), new PropertyMetadata(null));

        public HsMenuBase SelectedMenu {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (HsMenuBase)GetValue(SelectedMenuProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(SelectedMenuProperty, value);
            }
        }

        /// <summary>
        /// The default instance is ignored by OnApplyTemplate, which only applies a locally or
        /// otherwise explicitly set value, so the built-in fold entry stays in use until this
        /// property is actually set.
        /// </summary>
        public static readonly DependencyProperty FoldMenuItemProperty = DependencyProperty.Register("FoldMenuItem", typeof(HsMenuItem),
            typeof(HsMenuControl), new PropertyMetadata(new HsMenuItem(), FoldMenuItemChangedCallback));

        public HsMenuItem FoldMenuItem {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (HsMenuItem)GetValue(FoldMenuItemProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                SetValue(FoldMenuItemProperty, value);
            }
        }
        #endregion
        #region Methods
        #region define
        /// <summary>
        /// Changes made before IsInitialized are dropped, because OnApplyTemplate later loads
        /// whatever MenuItemsSource holds at that time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            HsMenuControl tag = d as HsMenuControl;

            if (tag == null) return;
            if (!tag.IsInitialized) return;

            if (e.Property.Equals(MenuItemsSourceProperty)) {
                tag.LoadMenuItems(e.NewValue as MenuItemsCollection);
            }
        }

        /// <summary>
        /// A null new value is skipped, so foldMenuItem never becomes null through this property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FoldMenuItemChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            HsMenuControl tag = d as HsMenuControl;

            if (tag == null) return;
            if (!tag.IsInitialized) return;

            if (e.NewValue != null) tag.SetFoldMenuItem(e.NewValue as HsMenuItem);
        }
        #endregion

        #region event
        /// <summary>
        /// 菜单激活事件
        /// </summary>
        [Description("菜单激活事件")]
        public event RoutedEventHandler MenuActived {
            add => AddHandler(MenuActivedEvent, value);
            remove => RemoveHandler(MenuActivedEvent, value);
        }

        /// <summary>
        /// Shares the routed event identity of HsMenuBase.MenuActivedEvent through AddOwner, so
        /// handlers attached here use the same event that pages declare.
        /// </summary>
        public static readonly RoutedEvent MenuActivedEvent = HsMenuBase.MenuActivedEvent.AddOwner(typeof(HsMenuControl));

        /// <summary>
        /// 当初始菜单加载完成时触发
        /// </summary>
        [Description("当初始菜单加载完成时触发")]
        public event RoutedEventHandler MenusOpened {
            add => AddHandler(MenusOpenedEvent, value);
            remove => RemoveHandler(MenusOpenedEvent, value);
        }

        /// <summary>
        /// Direct routing: only handlers on this control see it. LoadMenuItems raises it after the
        /// first item and all DefaultOpen items have been opened.
        /// </summary>
        public static readonly RoutedEvent MenusOpenedEvent = EventManager.RegisterRoutedEvent("MenusOpened", RoutingStrategy.Direct,
            typeof(RoutedEventHandler), typeof(HsMenuControl));

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnMenusOpened(RoutedEventArgs args) {
            RaiseEvent(args);
        }

        #endregion

        #region commands

        /// <summary>
        /// Each get returns a new RelayCommand. The template is expected to pass ItemMouseEventArgs
        /// whose Tag is the header element and whose EventArgs is the mouse event.
        /// </summary>
        public ICommand HeaderMouseMoveCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new RelayCommand<ItemMouseEventArgs>(HeaderMouseMoveCallback);
            }
        }

        public ICommand HeaderMouseDownCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new RelayCommand<ItemMouseEventArgs>(HeaderMouseDownCallback);
            }
        }

        public ICommand HeaderClickedCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new RelayCommand<ItemMouseEventArgs>(HeaderClickedCallback);
            }
        }

        #endregion
        #region staticFunc

        /// <summary>
        /// Points the default style key at this type, so the theme style supplies the template with
        /// the named parts looked up in OnApplyTemplate.
        /// </summary>
        static HsMenuControl() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsMenuControl), new FrameworkPropertyMetadata(typeof(HsMenuControl)));
        }

        #endregion

        #region ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMenuControl() {
            // These handlers drive an active drag. The same two methods are also attached to the
            // drag popup, so movement and release over either element are handled.
            this.PreviewMouseMove += HsMenuControl_PreviewMouseMove;
            this.PreviewMouseLeftButtonUp += HsMenuControl_PreviewMouseLeftButtonUp;
        }

        #endregion

        #region overrideFunc

        /// <summary>
        /// The order matters: parts are found first, then the fold entry is settled, because
        /// LoadMenuItems needs menuContainer and headerItemsControl, and the split in
        /// HeaderItemsControlSizeChanged needs the right foldMenuItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            menuContainer = Template.FindName("menuContainer", this) as Grid;
            headerItemsControl = Template.FindName("headerItemsControl", this) as ItemsControl;
            foldContetItemsControl = Template.FindName("foldContetItemsControl", this) as ItemsControl;
            popupTool = Template.FindName("popupTool", this) as Popup;

            // Only a FoldMenuItem value that did not come from the default metadata replaces the
            // built-in fold entry.
            if (DependencyPropertyHelper.GetValueSource(this, FoldMenuItemProperty).BaseValueSource != BaseValueSource.Default)
                SetFoldMenuItem(FoldMenuItem);

            //绑定初始菜单
            if (MenuItemsSource != null)
                LoadMenuItems(MenuItemsSource);
            // Assigned after loading; LoadMenuItems clears and refills the same collection
            // instance, so the published reference stays valid.
            InMainMenuItemsSource = headerSource;
        }

        #endregion
        #region pubFunc

        /// <summary>
        /// Resolves the item by MenuID, adding it to MenuItemsSource when unknown. If a page for it
        /// already exists, that page is brought forward through ActiveMenu. Otherwise a new page is
        /// created from the assembly, added to the grid and attached to the item. MenuItemsSource
        /// must be non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMenuBase OpenMenu(HsMenuItem param) {
            HsMenuItem existing = MenuItemsSource.FirstOrDefault(item => item.MenuID == param.MenuID);
            if (existing == null) MenuItemsSource.Add(param);
            else param = existing;

            // True when any item already holds a page with this item's assembly, class and ID, so
            // a second page is never created for it.
            if (MenuItemsSource.Any(item => item.Content != null
                                            && item.Content.DllName == param.DllName
                                            && item.Content.ClassFullName == param.ClassFullName
                                            && item.Content.MenuID == param.MenuID))
                return ActiveMenu(param.MenuID);

            // CreateMenu throws for a blank MenuID or a missing assembly or type, and the page is
            // not added in that case.
            HsMenuBase menu = CreateMenu(param.DllName, param.ClassFullName, param.MenuID);
            menu.MenuControl = this;
            menu.HeaderDataContext = param.HeaderDataContext;
            menuContainer.Children.Add(menu);

            // A DefaultOpen page goes to the bottom of the stack hidden and is not activated:
            // every docked page above 0 moves up one, and the new page takes 1. Example: an
            // existing page at 1 becomes 2 and the new page is 1, so the front page stays in
            // front.
            if (param.DefaultOpen) {
                IEnumerable<HsMenuItem> opened = MenuItemsSource.Where(item => item.Content != null && item.Content.ZIndex > 0 && !item.Content.IsFloated);
                foreach (HsMenuItem item in opened) item.Content.ZIndex += 1;
                menu.ZIndex = 1;
                menu.Visibility = Visibility.Hidden;
            }
            else {
                // Read after the Add, so the count includes the new page. Example: with two docked
                // pages at 1 and 2, a third page gets 3 and lands on top.
                menu.ZIndex = MenuCount;
            }

            param.Content = menu;
            if (!param.DefaultOpen) SetActived(menu);
            return menu;
        }

        /// <summary>
        /// Brings an item's page to the front and returns it, or returns null for an unknown ID. An
        /// item without a page is opened first through OpenMenu. A floated page only gets its
        /// window activated. A docked page is made visible and raised above the others.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMenuBase ActiveMenu(string menuID) {
            HsMenuItem item = FindMenuItem(menuID);
            if (item == null) return null;

            HsMenuBase menu = item.Content;
            if (menu == null) menu = OpenMenu(item);

            if (menu.IsFloated) {
                SetActived(menu);
                return menu;
            }

            menu.Visibility = Visibility.Visible;
            HsMenuBase actived = GetDocActivedView();
            // The page is already the front docked view, so only the active flags are updated.
            if (actived.Equals(menu)) {
                SetActived(menu);
                return menu;
            }

            // Every other grid child moves down one, so relative order is kept even when values
            // reach 0 or below. Example: pages at 1, 2 and 3; activating the one at 2 gives it 3
            // and turns the others into 0 and 2.
            menu.ZIndex = MenuCount;
            // Every grid child is treated as an HsMenuBase here.
            foreach (object child in menuContainer.Children) {
                HsMenuBase other = child as HsMenuBase;
                if (other.Equals(menu)) continue;
                other.ZIndex--;
            }
            SetActived(menu);
            return menu;
        }

        /// <summary>
        /// Returns the docked page with the highest ZIndex. It returns null when the grid is empty
        /// or no item owns a docked page; among equal values, the first item in MenuItemsSource
        /// wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMenuBase GetDocActivedView() {
            if (MenuCount == 0) return null;

            IEnumerable<HsMenuItem> docs = MenuItemsSource.Where(item => item.Content != null && !item.Content.IsFloated);
            if (docs == null || docs.Count() == 0) return null;

            HsMenuBase top = null;
            foreach (HsMenuItem item in docs) {
                if (top == null) top = item.Content;
                else if (item.Content.ZIndex > top.ZIndex) top = item.Content;
            }

            // When the highest ZIndex is 0, the first child of the grid is returned instead of the
            // item-order winner.
            if (top.ZIndex == 0) return menuContainer.Children[0] as HsMenuBase;
            return docs.OrderByDescending(item => item.Content.ZIndex).FirstOrDefault().Content;
        }

        /// <summary>
        /// Moves an item's page from the grid into a new HsMenuFloatWnd and returns it; unknown IDs
        /// give null. An item that is already floated only has its window location refreshed and
        /// returns null, which callers can use to tell the two cases apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMenuBase FloatMenu(string menuID, Window owner = null) {
            HsMenuItem item = FindMenuItem(menuID);
            if (item == null) return null;

            HsMenuBase menu = item.Content;
            if (menu == null) menu = OpenMenu(item);

            if (menu.IsFloated) {
                menu.FloatedWnd.RefreshLocation();
                return null;
            }

            menu.isFloated = true;
            menuContainer.Children.Remove(menu);

            // Closes the gap left in the stack. Example: with docked pages at 1, 2 and 3, floating
            // the one at 2 leaves the others at 1 and 2.
            IEnumerable<HsMenuItem> above = MenuItemsSource.Where(other => other.Content != null && other.Content.ZIndex >= menu.ZIndex && !other.Content.IsFloated);
            if (above != null) {
                foreach (HsMenuItem other in above) {
                    other.Content.ZIndex--;
                }
            }

            HsMenuBase actived = GetDocActivedView();
            // Only the flag is set here; ActivedMenu and SelectedMenu keep their previous values.
            if (actived != null) actived.IsActived = true;

            HsMenuFloatWnd floatWnd = new HsMenuFloatWnd(item, this);
            // owner may be null, in which case the window is shown without an owner.
            floatWnd.Owner = owner;
            floatWnd.Show();

            // Remembers whether the item sat in the header or in the overflow list, so
            // ReturnDocByWnd can put it back in the same list.
            if (headerSource.Contains(item)) {
                item.IsBelongNormal = true;
                headerSource.Remove(item);
            }
            if (hideSource.Contains(item)) {
                item.IsBelongFold = true;
                hideSource.Remove(item);
            }
            // The remaining headers are renumbered 1..n so that drag positions computed from Index
            // stay contiguous.
            CalculateElementthreshold();

            return menu;
        }

        /// <summary>
        /// Reverses FloatMenu. It returns null for an unknown item, an item without a page, or a
        /// page that is not floated. The page is added back to the grid at the bottom of the stack
        /// (ZIndex 1, every other docked page raised by one) and is left inactive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsMenuBase ReturnDocByWnd(string menuID) {
            HsMenuItem item = FindMenuItem(menuID);
            if (item == null) return null;

            HsMenuBase menu = item.Content;
            if (menu == null) return null;
            if (!menu.IsFloated) return null;

            menu.isFloated = false;
            menu.FloatedWnd = null;
            menu.IsActived = false;
            menuContainer.Children.Add(menu);
            item.IsFloated = false;

            foreach (HsMenuItem other in MenuItemsSource) {
                if (other.Content == null) continue;
                if (other.Content.IsFloated) continue;
                if (other.Content.Equals(menu)) continue;
                other.Content.ZIndex++;
            }
            menu.ZIndex = 1;

            // AddHeaderItem inserts before the fold entry, so the returned header appears after
            // the other visible headers. Only this branch renumbers; an item returned to the
            // overflow list keeps its Index.
            if (item.IsBelongNormal) {
                AddHeaderItem(item);
                item.IsBelongNormal = false;
                CalculateElementthreshold();
            }
            if (item.IsBelongFold) {
                hideSource.Add(item);
                item.IsBelongFold = false;
            }
            return menu;
        }

        #endregion
        #region priFunc

        /// <summary>
        /// Rebuilds all state from a collection: both header lists are cleared, and grid pages that
        /// no item of the new collection owns are removed. Each item gets this control and a
        /// 1-based Index and starts in the header; HeaderItemsControlSizeChanged later moves
        /// whatever does not fit into the overflow list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void LoadMenuItems(MenuItemsCollection items) {
            headerSource.Clear();
            hideSource.Clear();
            if (menuContainer != null) {
                foreach (HsMenuBase page in menuContainer.Children.OfType<HsMenuBase>().ToList()) {
                    // A page whose item is still present stays in the grid, and OpenMenu later
                    // reactivates it instead of creating it again.
                    if (items == null || !items.Any(item => item.Content == page)) menuContainer.Children.Remove(page);
                }
            }
            // A null collection only clears, so no pages are opened and MenusOpened is not raised.
            if (items == null) return;

            for (int index = 0; index < items.Count; index++) {
                items[index].MenuControl = this;
                items[index].Index = index + 1;
                headerSource.Add(items[index]);
            }

            if (headerItemsControl != null) {
                // Removing before adding keeps exactly one subscription across repeated loads.
                headerItemsControl.SizeChanged -= HeaderItemsControlSizeChanged;
                headerItemsControl.SizeChanged += HeaderItemsControlSizeChanged;
                headerItemsControl.ItemsSource = headerSource;
            }

            // The first item is opened (and activated unless it is DefaultOpen) before the later
            // DefaultOpen items. Example: the first item opens at ZIndex 1; a DefaultOpen item
            // then raises it to 2 and takes 1 hidden, so the first item stays in front.
            if (MenuItemsSource.Count > 0)
                OpenMenu(MenuItemsSource[0]);
            for (int index = 1; index < MenuItemsSource.Count; index++) {
                if (MenuItemsSource[index].DefaultOpen) {
                    OpenMenu(MenuItemsSource[index]);
                }
            }

            OnMenusOpened(new RoutedEventArgs(MenusOpenedEvent, this));
        }

        /// <summary>
        /// Splits MenuItemsSource between the header strip and the overflow list by height, using
        /// the first PART_Btn's height for every row. An item stays in the header only while the
        /// accumulated height plus one more row is below the strip height, which always leaves room
        /// for the fold entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeaderItemsControlSizeChanged(object sender, SizeChangedEventArgs e) {
            ItemsControl t = sender as ItemsControl;
            if (!(t != null && MenuItemsSource != null && MenuItemsSource.Count > 0)) return;

            Button header = VisualTreeFinder.FindChild<Button>(headerItemsControl, "PART_Btn");
            if (header == null) return;

            //设置item最大数量

            double itemHeight = 0;
            for (int index = 0; index < MenuItemsSource.Count; index++) {
                HsMenuItem item = MenuItemsSource[index];
                // Example: with rows of 30 and a strip of 200, items 1–5 reach 150 and 150+30 <
                // 200, so they stay; item 6 reaches 180 and 210 is not below 200, so it overflows.
                itemHeight += header.ActualHeight;

                //显示在表头
                if ((itemHeight < t.ActualHeight && itemHeight + header.ActualHeight < t.ActualHeight)) {
                    // A floated item is not put back into the header here, since its page lives in
                    // its own window.
                    if (!headerSource.Contains(item) && !item.IsFloated) {
                        AddHeaderItem(item);
                    }
                    if (hideSource.Contains(item))
                        hideSource.Remove(item);
                }
                else
                //显示在展开菜单
                {
                    if (!hideSource.Contains(item))
                        hideSource.Add(item);
                    if (headerSource.Contains(item))
                        headerSource.Remove(item);
                }
            }

            if (headerItemsControl == null) return;

            // The fold entry is appended, and headerHeight is set to the visible rows excluding
            // the fold entry; it is the popup's vertical offset.
            if (headerSource.Count < MenuItemsSource.Count) {
                if (!headerSource.Contains(foldMenuItem)) {
                    headerSource.Add(foldMenuItem);
                }
                headerHeight = header.ActualHeight * (headerSource.Count() - 1);
            }

            // Removed again whenever nothing overflows, so the fold entry only shows up beside
            // hidden items.
            if (hideSource.Count() == 0)
            {
                if (headerSource.Contains(foldMenuItem))
                    headerSource.Remove(foldMenuItem);
            }

            // Detached while ItemsSource is reassigned and attached once afterwards, leaving a
            // single subscription.
            headerItemsControl.SizeChanged -= HeaderItemsControlSizeChanged;
            headerItemsControl.ItemsSource = headerSource;
            headerItemsControl.SizeChanged += HeaderItemsControlSizeChanged;
        }

        /// <summary>
        /// 头部鼠标移动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeaderMouseMoveCallback(ItemMouseEventArgs param) {
            if (!EnableMenuDrag) return;
            if (proxyWnd != null) return;
            MouseEventArgs args = param.EventArgs as MouseEventArgs;
            if (args.LeftButton != MouseButtonState.Pressed) return;

            FrameworkElement row = param.Tag as FrameworkElement;

            Point point = args.GetPosition(this);
            Point loc = args.GetPosition(row);

            if (loc.Equals(movePoint)) return;

            // Cleared so that later moves are not compared with the old press position.
            movePoint = null;

            ImageSource shot = GetArea(row, new Rect(0, 0, row.ActualWidth, row.ActualHeight));

            proxyWnd = new DragPreviewPopup(this, row, loc, shot);
            proxyWnd.IsOpen = true;
            // The popup is placed at the cursor position in this control minus the popup's start
            // point, so the image keeps the spot where it was grabbed.
            proxyWnd.HorizontalOffset = point.X - proxyWnd.GetStartPoint().X;
            proxyWnd.VerticalOffset = point.Y - proxyWnd.GetStartPoint().Y;

            proxyWnd.Closed += ProxyWnd_Closed;
            proxyWnd.PreviewMouseMove += HsMenuControl_PreviewMouseMove;
            proxyWnd.PreviewMouseUp += HsMenuControl_PreviewMouseLeftButtonUp;

            row.Visibility = Visibility.Hidden;

            //load visual source
            if (foldedHeader == null) foldedHeader = LoadFoldedHeader();

            //隐藏原始元素
            MenuSlot dragee = foldedHeader.FirstOrDefault(slot => slot.GetElement().Equals(row));

            // When the dragged button has no captured slot, the drag continues without a gap or a
            // hook.
            if (dragee == null) return;  //存在拖拽原件为空的情况
            // The fold entry cannot be reordered: its button is shown again and no gap or hook is
            // set up.
            if (dragee.MenuItem.Equals(foldMenuItem)) {
                row.Visibility = Visibility.Visible;
                return;
            }

            // A null placeholder marks this slot as the gap. Placeholders record which element
            // currently occupies each position and are what ProxyWnd_Closed turns into the new
            // order.
            dragee.SetPlaceholder(null);

            if (mouseDrog != null) return;
            mouseDrog = new MouseHook();
            mouseDrog.MouseInput += MouseHook_MouseInput;
            mouseDrog.Install();
        }

        /// <summary>
        /// 头部鼠标按下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeaderMouseDownCallback(ItemMouseEventArgs param) {
            if (!EnableMenuDrag) return;
            MouseEventArgs args = param.EventArgs as MouseEventArgs;
            movePoint = args.GetPosition(param.Tag as IInputElement);
        }

        /// <summary>
        /// 头部鼠标单击
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeaderClickedCallback(ItemMouseEventArgs param) {
            HsMenuItem selectItem = GetMenuData(param.Tag as FrameworkElement);
            if (selectItem == null) return;
            if (!selectItem.Equals(foldMenuItem))
                OpenMenu(selectItem);
            else {
                showFold = !showFold;
                if (showFold) {
                    popupTool.IsOpen = true;
                    popupTool.VerticalOffset = headerHeight;
                    foldContetItemsControl.ItemsSource = hideSource;
                }
                else {
                    popupTool.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Ends a drag whenever the preview popup closes, whether from a button release on this
        /// control, on the popup, or through the hook. Afterwards proxyWnd and foldedHeader are
        /// null, so the next move can start a new drag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProxyWnd_Closed(object sender, EventArgs e) {
            if (mouseDrog != null) {
                mouseDrog.Uninstall();
                mouseDrog = null;
            }

            if (foldedHeader == null) foldedHeader = LoadFoldedHeader();

            // The pointer was last outside the header strip, so the dragged item's page is floated
            // and all header offsets and Tags are reset.
            if (proxyWnd.GetIsDragging()) {
                HsMenuItem item = GetMenuData(proxyWnd.Row);
                if (item != null) {
                    // FloatMenu returns null for an already floated page, in which case the
                    // visibility check is skipped.
                    HsMenuBase menu = FloatMenu(item.MenuID);
                    if (menu != null && (menu.Visibility == Visibility.Collapsed ||
                        menu.Visibility == Visibility.Hidden)) {
                        menu.Visibility = Visibility.Visible;
                    }
                }

                //界面其余元素恢复
                foreach (MenuSlot slot in foldedHeader) {
                    slot.GetElement().RenderTransform = null;
                    slot.GetElement().Tag = null;
                }
            }
            else {
                // Rebuilds the order from the slots: each slot contributes the item of the element
                // it now holds, and the gap contributes the dragged item. Example: slots A, B, C
                // with A dragged past B leave placeholders B, gap, C, giving the order B, A, C.
                List<HsMenuItem> setData = new List<HsMenuItem>();
                for (int i = 0; i < foldedHeader.Count; i++) {
                    MenuSlot item = foldedHeader[i];
                    if (item.GetPlaceholder() != null)
                        setData.Add(GetMenuData(item.GetPlaceholder()));
                    else
                        setData.Add(GetMenuData(proxyWnd.Row));
                }

                headerSource.Clear();

                // Distinct drops an item that ends up listed twice through overlapping
                // placeholders.
                foreach (HsMenuItem item in setData.Distinct()) {
                    headerSource.Add(item);
                }

                CalculateElementthreshold();
            }

            foldedHeader = null;
            proxyWnd = null;
            // Releases the capture taken in HsMenuControl_PreviewMouseMove.
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// A button-up reported by the hook closes the preview, which runs ProxyWnd_Closed; this
        /// also covers a release outside the application.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MouseHook_MouseInput(MouseInputArgs args) {
            if (args.State == ButtonAction.Up) {
                if (proxyWnd == null) return;
                proxyWnd.IsOpen = false;
            }
        }

        /// <summary>
        /// Moves the drag image and shifts the other headers during a drag. location is the dragged
        /// row's Index. tmpLocation is the 1-based row under the pointer, for example Y 75 with
        /// rows of 30 gives 75/30 + 1 = 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HsMenuControl_PreviewMouseMove(object sender, MouseEventArgs e) {
            if (!EnableMenuDrag) return;
            if (proxyWnd == null) return;

            if (e.LeftButton != MouseButtonState.Pressed) return;

            // Capturing keeps move events coming after the pointer leaves the control.
            this.CaptureMouse();

            e.Handled = true;

            Point loc = e.GetPosition(this);
            proxyWnd.HorizontalOffset = loc.X - proxyWnd.GetStartPoint().X;
            proxyWnd.VerticalOffset = loc.Y - proxyWnd.GetStartPoint().Y;
            Point mousePoint = e.GetPosition(headerItemsControl);

            int location = GetMenuLocus(proxyWnd.Row);
            int tmpLocation = (int)(mousePoint.Y / proxyWnd.Row.ActualHeight) + 1;

            List<FrameworkElement> upperEls = new List<FrameworkElement>();

            if (foldedHeader == null)
                return;

            // Pointer outside the strip: on the first such move, rows from tmpLocation to the end
            // that are at rest slide up one row and rows already shifted down slide back to 0,
            // closing the gap. Then dragging is set, which ProxyWnd_Closed reads as "float the
            // page".
            if (mousePoint.Y > headerItemsControl.ActualHeight
                || mousePoint.Y < 0
                || mousePoint.X < 0
                || mousePoint.X > headerItemsControl.ActualWidth) {
                if (!proxyWnd.GetIsDragging()) {
                    upperEls = WM_FindItems(tmpLocation, headerSource.Count());
                    if (upperEls == null || upperEls.Count == 0) {
                        return;
                    }
                    //更新其他元素位置

                    foreach (FrameworkElement item in upperEls) {
                        if (item.Visibility != Visibility.Visible) continue;
                        if (item.Tag == null || (double)item.Tag == 0) SetForWardTranslateYAnimation(item, -1 * proxyWnd.Row.ActualHeight);
                        else if ((double)item.Tag > 0) SetForWardTranslateYAnimation(item, 0);
                    }
                }
                proxyWnd.SetIsDragging(true);
            }
            else {
                // Back inside the strip, the drag counts as a reorder again.
                proxyWnd.SetIsDragging(false);

                FrameworkElement hitTested = MenuHitTest(loc);
                if (hitTested == null) {
                    return;
                }

                // The dragged button itself is hidden; if it is hit anyway, the element that now
                // holds its slot is used.
                if (hitTested.Equals(proxyWnd.Row)) {
                    MenuSlot hiScreenMenuWM = foldedHeader.FirstOrDefault(slot => slot.GetElement().Equals(hitTested));
                    if (hiScreenMenuWM.GetPlaceholder() != null) {
                        hitTested = hiScreenMenuWM.GetPlaceholder();
                    }
                }
                int currLocus_source = GetMenuLocus(hitTested);
                FrameworkElement tmpHitTest = WM_FindItem(tmpLocation);

                if (tmpHitTest == null) {
                    return;
                }

                MenuSlot tmpHiSource = foldedHeader.FirstOrDefault(slot => slot.GetElement().Equals(tmpHitTest));

                // The pointer is over the gap, so nothing moves.
                if (tmpHiSource.GetPlaceholder() == null) {
                    return;
                }

                // ProxyWndIsEnd is true when the only gap sits at the last Index. Rows from the
                // hovered index on that are at rest then slide down one row, and rows shifted up
                // slide back to 0.
                bool toBack = ProxyWndIsEnd();

                if (toBack) {
                    List<FrameworkElement> uels = WM_FindItems(currLocus_source, headerSource.Count());
                    foreach (FrameworkElement item in uels) {
                        if (item.Visibility != Visibility.Visible) continue;
                        if (item.Tag == null || (double)item.Tag == 0) SetForWardTranslateYAnimation(item, proxyWnd.Row.ActualHeight);
                        if (item.Tag != null && (double)item.Tag < 0) SetForWardTranslateYAnimation(item, 0);
                    }
                    return;
                }

                // When the hit element is also the row at tmpLocation, it slides toward the
                // dragged row's origin. Example: dragging item 1 over row 2 gives location 1 < 2,
                // so row 2 moves up one row. Otherwise the hit element returns to its resting
                // place.
                if (hitTested.Equals(tmpHitTest)) {
                    //处理当量指定范围重叠的问题
                    if (location > tmpLocation || location > currLocus_source) {
                        SetForWardTranslateYAnimation(tmpHitTest, proxyWnd.Row.ActualHeight);
                    }
                    else if (location < tmpLocation || location < currLocus_source) {
                        SetForWardTranslateYAnimation(tmpHitTest, proxyWnd.Row.ActualHeight * -1);
                    }
                }
                else {
                    SetForWardTranslateYAnimation(hitTested, 0);
                }
            }
        }

        /// <summary>
        /// Marking the release handled keeps it from the elements under the pointer; closing the
        /// popup runs ProxyWnd_Closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HsMenuControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (proxyWnd == null) return;
            e.Handled = true;
            proxyWnd.IsOpen = false;
        }

        /// <summary>
        /// Takes one slot per PART_Btn in the header, each holding its own button as both element
        /// and placeholder, which is the state at rest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<MenuSlot> LoadFoldedHeader() {
            List<MenuSlot> slots = new List<MenuSlot>();
            List<FrameworkElement> elements = VisualTreeFinder.FindChildren<FrameworkElement>(headerItemsControl, "PART_Btn");
            foreach (FrameworkElement element in elements) {
                MenuSlot slot = new MenuSlot();
                slot.MenuItem = element.DataContext as HsMenuItem;
                slot.SetElement(element);
                slot.SetPlaceholder(element);
                slots.Add(slot);
            }
            return slots;
        }

        /// <summary>
        /// False as soon as a gap is found whose item Index is not the slot count; with no gap at
        /// all it returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ProxyWndIsEnd() {
            foreach (MenuSlot slot in foldedHeader) {
                if (slot.GetPlaceholder() == null && slot.MenuItem.Index != foldedHeader.Count) return false;
            }
            return true;
        }

        /// <summary>
        /// Orders the slots by item Index and returns the slot showing element, with its neighbours
        /// by Index. The neighbours are null at either end, and the result is null when element is
        /// not in the snapshot or no snapshot exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MenuSlot FindSlot(FrameworkElement element, out MenuSlot previous, out MenuSlot next) {
            previous = null;
            next = null;
            if (foldedHeader == null) return null;

            List<MenuSlot> ordered = foldedHeader.OrderBy(slot => slot.MenuItem.Index).ToList();
            int count = ordered.Count();
            for (int index = 0; index < count; index++) {
                FrameworkElement current = ordered[index].GetElement();
                if (element.Equals(current)) {
                    if (index > 0) {
                        previous = ordered[index - 1];
                    }
                    if (index < count - 1) {
                        next = ordered[index + 1];
                    }
                    return ordered[index];
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HsMenuItem GetMenuData(FrameworkElement element) {
            if (element == null) return null;
            return element.DataContext as HsMenuItem;
        }

        /// <summary>
        /// Returns the first item with the ID, or null; MenuItemsSource must be set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private HsMenuItem FindMenuItem(string menuID) {
            return MenuItemsSource.FirstOrDefault(item => item.MenuID == menuID);
        }

        /// <summary>
        /// Includes floated pages; SetActived skips those itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<HsMenuBase> GetMenuContents() {
            List<HsMenuBase> contents = new List<HsMenuBase>();
            foreach (HsMenuItem item in MenuItemsSource) {
                if (item.Content != null) contents.Add(item.Content);
            }
            return contents;
        }

        /// <summary>
        /// Returns -1 for a null element or one without an HsMenuItem DataContext.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetMenuLocus(FrameworkElement element) {
            if (element == null) return -1;
            HsMenuItem item = GetMenuData(element);
            if (item != null) return item.Index;
            return -1;
        }

        /// <summary>
        /// Finds the captured slot whose item has this Index; it returns null outside a drag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrameworkElement WM_FindItem(int index) {
            if (foldedHeader == null) return null;
            MenuSlot slot = foldedHeader.FirstOrDefault(s => s.MenuItem.Index == index);
            if (slot == null) return null;
            return slot.GetElement();
        }

        /// <summary>
        /// Bounds are inclusive. It returns null outside a drag or when from is past the header
        /// count, and may return an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FrameworkElement> WM_FindItems(int from, int to) {
            if (foldedHeader == null) return null;
            if (from > headerSource.Count) return null;

            List<FrameworkElement> elements = new List<FrameworkElement>();
            foreach (MenuSlot slot in foldedHeader) {
                if (slot.MenuItem.Index >= from && slot.MenuItem.Index <= to) elements.Add(slot.GetElement());
            }
            return elements;
        }

        /// <summary>
        /// point is relative to this control. The result is the PART_Btn-named element found from
        /// the hit visual upward, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrameworkElement MenuHitTest(Point point) {
            HitTestResult result = VisualTreeHelper.HitTest(this, point);
            if (result == null) return null;
            return VisualTreeFinder.FindParent<FrameworkElement>(result.VisualHit, "PART_Btn");
        }

        /// <summary>
        /// Animates an element's Y translation to offset over 150 ms and records the target in Tag,
        /// where null counts as 0. Nothing happens for an element that is not visible or is already
        /// at that target. It also moves placeholders so the slot order matches what is on screen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetForWardTranslateYAnimation(FrameworkElement element, double offset) {
            if (element.Visibility != Visibility.Visible) return;

            TranslateTransform transform = element.RenderTransform as TranslateTransform;
            if (transform == null) {
                transform = new TranslateTransform(0, 0);
                element.RenderTransform = transform;
            }

            double current = element.Tag == null ? 0 : (double)element.Tag;
            if (current == offset) return;

            DoubleAnimation animation = new DoubleAnimation(offset, new Duration(new TimeSpan(0, 0, 0, 0, 150)));
            // The animation holds its end value, so the offset stays until ProxyWnd_Closed
            // replaces the RenderTransform.
            transform.BeginAnimation(TranslateTransform.YProperty, animation);

            MenuSlot previous = null;
            MenuSlot next = null;
            MenuSlot slot = FindSlot(element, out previous, out next);
            // Moving down by a row means the element now occupies the next slot; its own slot
            // becomes empty if it still held itself.
            if (offset > 0 && next != null) {
                next.SetPlaceholder(element);
                if (slot.GetPlaceholder() == slot.GetElement()) {
                    slot.SetPlaceholder(null);
                }
            }
            else if (offset < 0 && previous != null) {
                previous.SetPlaceholder(element);
                if (slot.GetPlaceholder() == slot.GetElement()) {
                    slot.SetPlaceholder(null);
                }
            }
            else if (offset == 0) {
                if (current < 0 && previous != null && previous.GetPlaceholder() == slot.GetElement()) {
                    previous.SetPlaceholder(null);
                }
                else if (current > 0 && next != null && next.GetPlaceholder() == slot.GetElement()) {
                    next.SetPlaceholder(null);
                }
                slot.SetPlaceholder(element);
            }
            element.Tag = offset;
        }

        /// <summary>
        /// Renumbers headerSource 1..n in list order, fold entry included; drag positions depend on
        /// these indexes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateElementthreshold() {
            for (int index = 0; index < headerSource.Count; index++) {
                headerSource[index].Index = index + 1;
            }
        }

        /// <summary>
        /// Renders element through a VisualBrush into a 96-dpi Pbgra32 bitmap of its rounded actual
        /// size, then crops it to area when given. Here area always covers the whole element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ImageSource GetArea(FrameworkElement element, Nullable<Rect> area = null) {
            if (element == null) return null;

            int width = (int)Math.Round(element.ActualWidth);
            int height = (int)Math.Round(element.ActualHeight);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen()) {
                Rect bounds = new Rect(new Size(element.ActualWidth, element.ActualHeight));
                VisualBrush brush = new VisualBrush(element) { Stretch = Stretch.None };
                context.DrawRectangle(brush, null, bounds);
            }

            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            if (area.HasValue) {
                int cropWidth = (int)Math.Round(area.Value.Width);
                int cropHeight = (int)Math.Round(area.Value.Height);
                int cropX = (int)Math.Round(area.Value.X);
                int cropY = (int)Math.Round(area.Value.Y);
                return new CroppedBitmap(bitmap, new Int32Rect(cropX, cropY, cropWidth, cropHeight));
            }
            return bitmap;
        }

        /// <summary>
        /// Records the page as selected and active. A floated page only gets its window activated;
        /// for a docked page, every other docked page loses its active flag while floated pages
        /// keep theirs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetActived(HsMenuBase menu) {
            SelectedMenu = menu;
            menu.IsActived = true;
            ActivedMenu = menu;

            if (menu.IsFloated) {
                menu.FloatedWnd.Activate();
                return;
            }

            foreach (HsMenuBase other in GetMenuContents()) {
                if (menu.Equals(other)) continue;
                if (other.IsFloated) continue;
                other.IsActived = false;
            }
        }

        /// <summary>
        /// Builds a page by loading an assembly file and creating the class given by full name. It
        /// throws when menuID is blank, when the item already has a page, when the file does not
        /// exist, or when no matching type is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private HsMenuBase CreateMenu(string dllName, string classFullName, string menuID) {
            if (string.IsNullOrWhiteSpace(menuID))
                throw new Exception(string.Format(Resources2.StringLookup.Nk3zfvvhnc(21698), dllName, classFullName));

            HsMenuItem existing = FindMenuItem(menuID);
            if (existing != null && existing.Content != null)
                throw new Exception(string.Format(Resources2.StringLookup.Nk3zfvvhnc(21784), dllName, classFullName));

            try {
                string path = dllName;
                string extension = System.IO.Path.GetExtension(dllName);
                // A looked-up extension is appended when the name has none or none of the two
                // accepted ones.
                if (string.IsNullOrWhiteSpace(extension)
                    || !extension.Contains(Resources2.StringLookup.Nk3zfvvhnc(21894)) && !extension.Contains(Resources2.StringLookup.Nk3zfvvhnc(21904)))
                    path = dllName + Resources2.StringLookup.Nk3zfvvhnc(21914);
                if (!string.IsNullOrWhiteSpace(MenuDir))
                    path = MenuDir + Resources2.StringLookup.Nk3zfvvhnc(2548) + path;

                if (!System.IO.File.Exists(path))
                    throw new Exception(string.Format(Resources2.StringLookup.Nk3zfvvhnc(21926), dllName, classFullName, menuID));

                Assembly assembly = Assembly.LoadFrom(path);
                Type[] types = assembly.GetTypes();
                // Only a type whose direct base is HsMenuBase matches; deeper subclasses are not
                // found.
                Type menuType = types.FirstOrDefault(type => type.BaseType == typeof(HsMenuBase) && type.FullName == classFullName);
                if (menuType == null)
                    throw new Exception(string.Format(Resources2.StringLookup.Nk3zfvvhnc(22034), dllName, classFullName, menuID));

                // Activator.CreateInstance needs a public parameterless constructor on the page
                // type.
                HsMenuBase menu = Activator.CreateInstance(menuType) as HsMenuBase;
                menu.MenuID = menuID;
                menu.DllName = dllName;
                menu.ClassFullName = classFullName;
                return menu;
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Ignores duplicates and keeps the fold entry last by inserting in front of it when
        /// present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddHeaderItem(HsMenuItem item) {
            if (headerSource == null || foldMenuItem == null || item == null) return;
            if (headerSource.Contains(item)) return;

            if (headerSource.Contains(foldMenuItem)) {
                int index = headerSource.IndexOf(foldMenuItem);
                headerSource.Insert(index, item);
            }
            else {
                headerSource.Add(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFoldMenuItem(HsMenuItem item) {
            if (item != null) foldMenuItem = item;
        }
        #endregion
        #endregion

        #region class

        /// <summary>
        /// One slot per header button during a drag. The element is the button that belongs to the
        /// slot; the placeholder is the element currently shown in that position, and null marks
        /// the gap the dragged row will drop into.
        /// </summary>
        private class MenuSlot {
            private FrameworkElement element;
            private FrameworkElement placeholder;

            /// <summary>
            /// The item bound to the button; its Index gives the slot's position in FindSlot,
            /// WM_FindItem and ProxyWndIsEnd.
            /// </summary>
            public HsMenuItem MenuItem { get; set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FrameworkElement GetElement() {
                return element;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetElement(FrameworkElement value) {
                element = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FrameworkElement GetPlaceholder() {
                return placeholder;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetPlaceholder(FrameworkElement value) {
                placeholder = value;
            }
        }
        #endregion
    }
}
