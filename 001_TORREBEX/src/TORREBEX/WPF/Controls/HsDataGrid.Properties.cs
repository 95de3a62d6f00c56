/*
 * Exposes the CLR wrapper properties and routed-event accessors of a DataGrid subclass, with each
 * wrapper delegating to its dependency property through GetValue and SetValue. FilterConditions
 * and FilteredCollection are read through DependencyPropertyKey identifiers and written only
 * through private setters, so code outside the class can read them but cannot replace them. One
 * static change callback handles several properties by checking which one changed. Changes to the
 * tool icon location and to row replacement go to instance handlers. A change of expand mode
 * updates the addedItems, removedItems and pendingItem state that records which rows have their
 * details open. The three protected virtual raise methods set the routed event and source on the
 * args before raising it, so overrides that call RaiseEvent themselves must do the same.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public partial class HsDataGrid : DataGrid
    {
        /// <summary>
        /// 获取所有列筛选条件集合
        /// </summary>
        [Description("所有列筛选条件集合")]
        public Dictionary<string, List<FilterCondition>> FilterConditions
        {
            // Reads through the key's public DependencyProperty identifier, because a read-only
            // dependency property can only be written with SetValue on the key itself. That is why
            // the setter is private and takes ReadOnlyStatePropertyKey.
            get { return (Dictionary<string, List<FilterCondition>>)GetValue(ReadOnlyStatePropertyKey.DependencyProperty); }
            private set { SetValue(ReadOnlyStatePropertyKey, value); }
        }

        /// <summary>
        /// 获取筛选后集合
        /// </summary>
        [Description("获取筛选后数据集合。")]
        public IList FilteredCollection
        {
            // Uses the same read-only pattern with ReadOnlyRowsPropertyKey, so only code inside
            // the class can replace the stored list, while consumers bind to or read it.
            get { return (IList)GetValue(ReadOnlyRowsPropertyKey.DependencyProperty); }
            private set { SetValue(ReadOnlyRowsPropertyKey, value); }
        }

        /// <summary>
        /// 获取或设置是否开启行置换
        /// </summary>
        [Description("获取或设置是否开启行置换")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CanReplaceRow
        {
            // When a change of CanReplaceRowProperty reaches OnGridPropertyChanged, the new bool
            // is passed to DataGrid_OnCanReplaceRowPropertyChanged, so toggling this value at
            // runtime is handled there and not just read later.
            get { return (bool)GetValue(CanReplaceRowProperty); }
            set { SetValue(CanReplaceRowProperty, value); }
        }

        /// <summary>
        /// 获取或设置在置换行时移到某个行时其边框色
        /// </summary>
        [Description("获取或设置在置换行时移到某个行时其边框色")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush RowBorderBrushWhenReplaceRow
        {
            get { return (Brush)GetValue(RowBorderBrushWhenReplaceRowProperty); }
            set { SetValue(RowBorderBrushWhenReplaceRowProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否开启表头滚动
        /// </summary>
        [Description("获取或设置是否开启表头滚动")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CanHeaderScroll
        {
            get { return (bool)GetValue(CanHeaderScrollProperty); }
            set { SetValue(CanHeaderScrollProperty, value); }
        }

        /// <summary>
        ///  获取或设置是否开启自动生成列填补空白区域
        /// </summary>
        [Description("获取或设置是否开启自动生成列填补空白区域")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CanCreateAutoColumn
        {
            get { return (bool)GetValue(CanCreateAutoColumnProperty); }
            set { SetValue(CanCreateAutoColumnProperty, value); }
        }

        /// <summary>
        /// 获取或设置展开模式
        /// </summary>
        [Description("获取或设置展开模式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public DataGridExpandMode ExpandMode
        {
            // Switching between ZeroOrMore and ZeroOrOne at runtime is not only a stored value:
            // OnGridPropertyChanged moves items between addedItems, removedItems and pendingItem
            // so the expanded-details state fits the new mode.
            get { return (DataGridExpandMode)GetValue(ExpandModeProperty); }
            set { SetValue(ExpandModeProperty, value); }
        }

        /// <summary>
        /// 获取或设置筛选浮出框的勾选框样式
        /// </summary>
        [Description("获取或设置筛选浮出框的勾选框样式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style FilterCheckBoxStyle
        {
            get { return (Style)GetValue(FilterCheckBoxStyleProperty); }
            set { SetValue(FilterCheckBoxStyleProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否点击确定关闭筛选条件窗口
        /// </summary>
        [Description("获取或设置是否点击确定关闭筛选条件窗口")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(true)]
        public bool IsCfpCloseWhenBtnCommit
        {
            get { return (bool)GetValue(IsCfpCloseWhenBtnCommitProperty); }
            set { SetValue(IsCfpCloseWhenBtnCommitProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否使用PreviewMouseLeftButtonDown打开筛选菜单（适用带二级HsDatagrid目录）
        /// </summary>
        [Description("获取或设置是否使用PreviewMouseLeftButtonDown打开筛选菜单（适用带二级HsDatagrid目录）")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsPreviewFilter
        {
            get { return (bool)GetValue(IsPreviewFilterProperty); }
            set { SetValue(IsPreviewFilterProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否显示列管理器向上按钮。
        /// </summary>
        [Description("获取或设置是否显示列管理器向上按钮。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Visibility UpButtonVisibility
        {
            get { return (Visibility)GetValue(UpButtonVisibilityProperty); }
            set { SetValue(UpButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否显示列管理器向下按钮。
        /// </summary>
        [Description("获取或设置是否显示列管理器向上按钮。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Visibility DownButtonVisibility
        {
            get { return (Visibility)GetValue(DownButtonVisibilityProperty); }
            set { SetValue(DownButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否显示Popup的确定按钮并不通过关闭Popup来触发确定。
        /// </summary>
        [Description("获取或设置是否显示Popup的确定按钮并不通过关闭Popup来触发确定。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsConfirmButtonVisible
        {
            get { return (bool)GetValue(IsConfirmButtonVisibleProperty); }
            set { SetValue(IsConfirmButtonVisibleProperty, value); }
        }

        /// <summary>
        /// 获取或设置可分组列表。
        /// </summary>
        [Description("获取或设置可分组列表。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ObservableCollection<DataGridGroupModel> DataGridGroupList
        {
            // The setter replaces the whole collection instance, and the getter returns whatever
            // collection was last stored, which may be null if none was assigned.
            get { return (ObservableCollection<DataGridGroupModel>)GetValue(DataGridGroupListProperty); }
            set { SetValue(DataGridGroupListProperty, value); }
        }

        /// <summary>
        /// 获取或设置工具管理模式
        /// </summary>
        [Description("获取或设置工具管理模式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public DataGridToolManagerMode ToolManagerMode
        {
            get { return (DataGridToolManagerMode)GetValue(ToolManagerModeProperty); }
            set { SetValue(ToolManagerModeProperty, value); }
        }

        /// <summary>
        /// 获取或设置头部列筛选与排序的间距
        /// </summary>
        [Description("获取或设置头部列筛选与排序的间距")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int FilterToSortDistance
        {
            // The unboxing cast requires the stored value to be a boxed int exactly; a stored
            // double or long would throw InvalidCastException on read.
            get { return (int)GetValue(FilterToSortDistanceProperty); }
            set { SetValue(FilterToSortDistanceProperty, value); }
        }

        /// <summary>
        /// 获取或设置工具管理器的提示信息
        /// </summary>
        [Description("获取或设置工具管理器的提示信息")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string ToolIconToolTip
        {
            get { return (string)GetValue(ToolIconToolTipProperty); }
            set { SetValue(ToolIconToolTipProperty, value); }
        }

        /// <summary>
        /// 获取或设置展开图标按钮的前景色
        /// </summary>
        [Description("获取或设置展开图标按钮的前景色")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public SolidColorBrush ExpanderIconButtonForeground
        {
            // Typed as SolidColorBrush rather than Brush, so gradient or image brushes cannot be
            // passed through this wrapper.
            get { return (SolidColorBrush)GetValue(ExpanderIconButtonForegroundProperty); }
            set { SetValue(ExpanderIconButtonForegroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置二级列表是否默认展开
        /// </summary>
        [Description("获取或设置二级列表是否默认展开")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsExpandRowDetails
        {
            get { return (bool)GetValue(IsExpandRowDetailsProperty); }
            set { SetValue(IsExpandRowDetailsProperty, value); }
        }

        /// <summary>
        /// 获取或设置刷新等待时间（单位是毫秒）
        /// </summary>
        [Description("获取或设置刷新等待时间（单位是毫秒）")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int RefreshWaitingTime
        {
            get { return (int)GetValue(RefreshWaitingTimeProperty); }
            set { SetValue(RefreshWaitingTimeProperty, value); }
        }

        /// <summary>
        /// 获取或设置滚动条右键菜单是否打开
        /// </summary>
        [Description("获取或设置滚动条右键菜单是否打开")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsScrollBarContextMenu
        {
            get { return (bool)GetValue(IsScrollBarContextMenuProperty); }
            set { SetValue(IsScrollBarContextMenuProperty, value); }
        }

        /// <summary>
        /// 获取或设置水印文字。
        /// </summary>
        [Description("获取或设置水印文字。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }

        /// <summary>
        /// 获取或设置水印文字颜色。
        /// </summary>
        [Description("获取或设置水印文字颜色。")]
        [Browsable(true)]
        public Brush WaterMarkBrush
        {
            get { return (Brush)GetValue(WaterMarkBrushProperty); }
            set { SetValue(WaterMarkBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置 DataGrid透明度
        /// </summary>
        [Description("获取或设置 DataGrid透明度")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double DataGridOpacity
        {
            get { return (double)GetValue(DataGridOpacityProperty); }
            set { SetValue(DataGridOpacityProperty, value); }
        }

        /// <summary>
        /// 获取或设置水印透明度
        /// </summary>
        [Description("获取或设置水印透明度")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double WaterMarkOpacity
        {
            get { return (double)GetValue(WaterMarkOpacityProperty); }
            set { SetValue(WaterMarkOpacityProperty, value); }
        }

        /// <summary>
        /// 获取或设置水印文字大小
        /// </summary>
        [Description("获取或设置水印文字大小")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double WaterMarkSize
        {
            get { return (double)GetValue(WaterMarkSizeProperty); }
            set { SetValue(WaterMarkSizeProperty, value); }
        }

        /// <summary>
        /// 获取或设置水印倾斜度
        /// </summary>
        [Description("获取或设置水印倾斜度")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Transform WaterMarkRotateTransform
        {
            // Accepts any Transform, not only a RotateTransform, so scale or translate transforms
            // can also be assigned.
            get { return (Transform)GetValue(WaterMarkRotateTransformProperty); }
            set { SetValue(WaterMarkRotateTransformProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否屏蔽复制功能
        /// </summary>
        [Description("获取或设置是否屏蔽复制功能")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsShieldCopy
        {
            get { return (bool)GetValue(IsShieldCopyProperty); }
            set { SetValue(IsShieldCopyProperty, value); }
        }

        /// <summary>
        /// 拖动效果起始触发鼠标位移
        /// </summary>
        [Description("拖动效果起始触发鼠标位移")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double ReplaceRowArgsDistance
        {
            get { return (double)GetValue(ReplaceRowArgsDistanceProperty); }
            set { SetValue(ReplaceRowArgsDistanceProperty, value); }
        }

        /// <summary>
        /// 获取或设置列头的最小高度
        /// </summary>
        [Description("获取或设置列头的最小高度")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double? ColumnHeaderMinHeight
        {
            // The cast to double? lets the property hold null as well as a boxed double; a null
            // stored value reads back as a null nullable.
            get { return (double?)GetValue(ColumnHeaderMinHeightProperty); }
            set { SetValue(ColumnHeaderMinHeightProperty, value); }
        }

        /// <summary>
        /// 获取竖直滚动条
        /// </summary>
        [Description("获取竖直滚动条")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ScrollBar VerticalScrollBar
        {
            // The setter is private, so through this wrapper only the class itself assigns the
            // scroll bar, and outside callers can only read it.
            get { return (ScrollBar)GetValue(VerticalScrollBarProperty); }
            private set { SetValue(VerticalScrollBarProperty, value); }
        }

        /// <summary>
        /// 获取 <see cref="ScrollViewer"/>
        /// </summary>
        [Description("获取ScrollViewer")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ScrollViewer DataGridScrollViewer
        {
            // Like VerticalScrollBar, this is assigned only from inside the class, so it reads
            // back null until the class has stored a ScrollViewer.
            get { return (ScrollViewer)GetValue(DataGridScrollViewerProperty); }
            private set { SetValue(DataGridScrollViewerProperty, value); }
        }

        /// <summary>
        /// 获取展开的行
        /// </summary>
        [Description("获取展开的行")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public DataGridRow ExpandedRow
        {
            // Written only inside the class. It holds a single DataGridRow, so at most one row is
            // exposed here even when several rows have details open.
            get { return (DataGridRow)GetValue(ExpandedRowProperty); }
            private set { SetValue(ExpandedRowProperty, value); }
        }
        /// <summary>
        /// 获取或设置是否显示展开按钮
        /// </summary>
        [Description("获取或设置是否显示展开按钮")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool ExpandBtnVisibility
        {
            // Holds a bool rather than a Visibility despite its name, so binding it to a
            // Visibility target needs a converter.
            get { return (bool)GetValue(ExpandBtnVisibilityProperty); }
            set { SetValue(ExpandBtnVisibilityProperty, value); }
        }

        /// <summary>
        /// Shared change callback for several dependency properties, selected by comparing
        /// e.Property. The checks are separate ifs, but each change carries one property, so at
        /// most one branch runs per call.
        /// </summary>
        private static void OnGridPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast yields null when the callback fires on some other DependencyObject, and
            // the method then does nothing.
            HsDataGrid hsDataGrid = d as HsDataGrid;
            if (hsDataGrid == null)
            {
                return;
            }

            if (e.Property.Equals(ToolIconLocationProperty))
            {
                // Unboxing requires the new value to be a Point. The handler receives the value
                // after the property has already changed.
                Point newValue = (Point)e.NewValue;

                hsDataGrid.DataGrid_OnToolIconLocationPropertyChanged(newValue);
            }

            if (e.Property.Equals(CanReplaceRowProperty))
            {
                bool newValue = (bool)e.NewValue;

                hsDataGrid.DataGrid_OnCanReplaceRowPropertyChanged(newValue);
            }

            if (e.Property.Equals(ExpandModeProperty))
            {
                // ZeroOrMore to ZeroOrOne: every item recorded in addedItems is closed. Realized
                // rows are collapsed at once, and items without a row are added to removedItems,
                // once each. Then addedItems is emptied so no item stays recorded as open under
                // the single-open mode. Any other pair of modes, including a change to the same
                // value or from null, leaves all three collections untouched.
                if (e.OldValue != null && e.NewValue != null && e.OldValue.Equals(DataGridExpandMode.ZeroOrMore) && e.NewValue.Equals(DataGridExpandMode.ZeroOrOne))
                {
                    foreach (object item in hsDataGrid.addedItems)
                    {
                        // ContainerFromItem returns null for an item whose row has not been
                        // generated, for example one scrolled out of a virtualized view, and the
                        // as-cast also gives null for a non-row container.
                        var row = hsDataGrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;//可视区域rows中
                        if (row != null)
                        {
                            row.DetailsVisibility = Visibility.Collapsed;//关闭
                        }
                        else
                        {
                            // With no row to change yet, the item is queued in removedItems, and
                            // the Contains check stops the same item being queued twice.
                            if (!hsDataGrid.removedItems.Contains(item)) hsDataGrid.removedItems.Add(item);//关闭
                        }
                    }
                    // Cleared after the loop, not inside it, because changing a collection while
                    // enumerating it with foreach throws.
                    hsDataGrid.addedItems.Clear();
                }
                // ZeroOrOne to ZeroOrMore: the single item held in pendingItem joins addedItems
                // and the slot is cleared. For example, if pendingItem holds item A, after the
                // switch addedItems contains A and pendingItem is null. The item is added even
                // when pendingItem is null.
                if (e.OldValue != null && e.NewValue != null && e.OldValue.Equals(DataGridExpandMode.ZeroOrOne) && e.NewValue.Equals(DataGridExpandMode.ZeroOrMore))
                {
                    hsDataGrid.addedItems.Add(hsDataGrid.pendingItem);
                    hsDataGrid.pendingItem = null;
                }
            }
        }

        /// <summary>
        /// 获取或设置是否启用数据刷新定时器
        /// </summary>
        [Description("是否启用数据刷新定时器")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsUseDataRefresh
        {
            get { return (bool)GetValue(IsUseDataRefreshProperty); }
            set { SetValue(IsUseDataRefreshProperty, value); }
        }

        /// <summary>
        /// 获取或设置自动调整列宽。
        /// </summary>
        public bool IsAdaptiveWidth
        {
            // IsAdaptiveWidth, IsAdaptiveHeight and AutoFilterItemSourceChanged carry no
            // Description, Browsable or EditorBrowsable attributes, so designers treat them with
            // default browsing settings.
            get { return (bool)GetValue(IsAdaptiveWidthProperty); }
            set { SetValue(IsAdaptiveWidthProperty, value); }
        }


        /// <summary>
        /// 获取或设置自动调整行高。
        /// </summary>
        public bool IsAdaptiveHeight
        {
            get { return (bool)GetValue(IsAdaptiveHeightProperty); }
            set { SetValue(IsAdaptiveHeightProperty, value); }
        }

        /// <summary>
        /// 获取或设置自动筛选当ItemSource改变时。
        /// </summary>
        public bool AutoFilterItemSourceChanged
        {
            get { return (bool)GetValue(AutoFilterItemSourceChangedProperty); }
            set { SetValue(AutoFilterItemSourceChangedProperty, value); }
        }

        #region FilterToolDiscerning

        /// <summary>
        /// 列筛选面板打开后去重开始事件
        /// </summary>
        [Description("列筛选面板打开后去重开始事件")]
        public event FilterToolDiscerningEventHandle FilterToolDiscerning
        {
            // Handlers are stored in the element's routed-event handler store, not in a delegate
            // field, so they take part in routing according to the event's registered strategy.
            add { AddHandler(FilterToolDiscerningEvent, value); }
            remove { RemoveHandler(FilterToolDiscerningEvent, value); }
        }

        /// <summary>
        /// 列筛选面板打开后去重开始事件
        /// </summary>
        /// <param name="args">事件参数</param>
        protected virtual void OnFilterToolDiscerning(FilterToolDiscerningEventArgs args)
        {
            // RaiseEvent requires args.RoutedEvent to be set, otherwise it throws, so the event
            // identifier is stamped here before raising. Source is set to this grid so handlers
            // further along the route see the grid as the origin.
            args.RoutedEvent = FilterToolDiscerningEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        #endregion

        #region FilterCommitting

        /// <summary>
        /// 列筛选提交开始事件
        /// </summary>
        [Description("列筛选提交开始事件")]
        public event FilterCommittingEventHandle FilterCommitting
        {
            add { AddHandler(FilterCommittingEvent, value); }
            remove { RemoveHandler(FilterCommittingEvent, value); }
        }

        /// <summary>
        /// 列筛选提交开始事件
        /// </summary>
        /// <param name="args">事件参数</param>
        protected virtual void OnFilterCommitting(FilterCommittingEventArgs args)
        {
            // Follows the same steps as OnFilterToolDiscerning. Because the args object is passed
            // on by reference, a handler can change it and the caller can read those changes after
            // RaiseEvent returns.
            args.RoutedEvent = FilterCommittingEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        #endregion

        #region CustonFilter

        /// <summary>
        /// 表头自定义过滤事件
        /// </summary>
        [Description("表头自定义过滤事件")]
        public event CustonFilterEventHandle CustomHeaderFilter
        {
            // Handlers attached through this event are invoked when OnCustomFilter raises
            // CustomHeaderFilterEvent.
            add { AddHandler(CustomHeaderFilterEvent, value); }
            remove { RemoveHandler(CustomHeaderFilterEvent, value); }
        }

        /// <summary>
        /// 表头自定义过滤事件
        /// </summary>
        /// <param name="args">事件参数</param>
        protected virtual void OnCustomFilter(HsDataGridCustomFilterEventArgs args)
        {
            // The args type here is HsDataGridCustomFilterEventArgs, while subscribers are
            // attached through the CustonFilterEventHandle delegate type used by the accessor
            // above.
            args.RoutedEvent = CustomHeaderFilterEvent;
            args.Source = this;
            RaiseEvent(args);
        }
        #endregion
    }
}
