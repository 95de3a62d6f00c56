/*
 * Declares the grid's routed events and reacts to its items source, editing, keyboard, template
 * and load lifecycle. Each event has add/remove accessors over a routed event identifier and a
 * protected virtual raiser that stamps the identifier and this grid as source before calling
 * RaiseEvent. When ItemsSource changes, the grid hooks change listeners, resolves the collection
 * view it filters, clears per-column filter markers, and then either re-runs or clears the stored
 * conditions. Collection changes on that view prune the cached filtered items. OnApplyTemplate
 * stores headerScrollViewer, which OnGridLoaded later searches for scroll bars when it builds the
 * column index bookkeeping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public partial class HsDataGrid : DataGrid
    {
        /// <summary>
        /// Handlers are kept in the element's routed-event store under ColumnsDisplayChangedEvent
        /// rather than in a delegate field, so they are reached only through RaiseEvent in
        /// OnColumnsDisplayChanged.
        /// </summary>
        [Description("列选择变化事件")]
        public event RoutedEventHandler ColumnsDisplayChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(ColumnsDisplayChangedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(ColumnsDisplayChangedEvent, value); }
        }

        /// <summary>
        /// Overwrites RoutedEvent and Source on the given args, so callers can pass a bare
        /// RoutedEventArgs; an override that skips the base call stops the event from being raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnColumnsDisplayChanged(RoutedEventArgs args)
        {
            args.RoutedEvent = ColumnsDisplayChangedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        /// <summary>
        /// Same accessor pattern as ColumnsDisplayChanged, but bound to the separate identifier
        /// ColumnsConfirmChangedEvent, so handlers of one never receive the other.
        /// </summary>
        [Description("列选择变化事件")]
        public event RoutedEventHandler ColumnsConfirmChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(ColumnsConfirmChangedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(ColumnsConfirmChangedEvent, value); }
        }

        /// <summary>
        /// Same raising pattern: the identifier and Source are assigned here, whatever the caller
        /// put in the args.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnColumnsConfirmChanged(RoutedEventArgs args)
        {
            args.RoutedEvent = ColumnsConfirmChangedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("分组选择确定事件")]
        public event RoutedEventHandler GroupConfirmChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(GroupConfirmChangedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(GroupConfirmChangedEvent, value); }
        }

        /// <summary>
        /// Raises GroupConfirmChangedEvent with this grid as Source, replacing any routed event
        /// already set on the args.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnGroupConfirmChanged(RoutedEventArgs args)
        {
            args.RoutedEvent = GroupConfirmChangedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("列筛选图标点击事件")]
        public event ToolIconClickEventHandle ToolIconClick
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(ToolIconClickEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(ToolIconClickEvent, value); }
        }

        /// <summary>
        /// Takes the typed ToolIconClickEventArgs so handlers of the ToolIconClickEventHandle
        /// delegate receive its extra data; only RoutedEvent and Source are overwritten.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnToolIconClick(ToolIconClickEventArgs args)
        {
            args.RoutedEvent = ToolIconClickEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("行置换开始事件")]
        public event RowReplacingEventHandle RowReplacing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(RowReplacingEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(RowReplacingEvent, value); }
        }

        /// <summary>
        /// RowReplacing and RowReplaced use separate identifiers and argument types, so a handler
        /// for the start of a replacement is not called at its end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnRowReplacing(RowReplacingEventArgs args)
        {
            args.RoutedEvent = RowReplacingEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("行置换结束事件")]
        public event RowReplacedEventHandle RowReplaced
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(RowReplacedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(RowReplacedEvent, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnRowReplaced(RowReplacedEventArgs args)
        {
            args.RoutedEvent = RowReplacedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("筛选Popup关闭事件")]
        public event RoutedEventHandler FilterPopupClosed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(FilterPopupClosedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(FilterPopupClosedEvent, value); }
        }

        /// <summary>
        /// Raised by ResetFilterPopup after it has cleared the filter list and checkbox, so
        /// handlers see the reset state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnFilterPopupClosed(RoutedEventArgs args)
        {
            args.RoutedEvent = FilterPopupClosedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("列管理器Popup关闭事件")]
        public event RoutedEventHandler ColumnToolPopupClosed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(ColumnToolPopupClosedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(ColumnToolPopupClosedEvent, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnColumnToolPopupClosed(RoutedEventArgs args)
        {
            args.RoutedEvent = ColumnToolPopupClosedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        /// <summary>
        /// Unlike the events above, this one carries no Description attribute; it is wired the same
        /// way, through FilterStartingEvent.
        /// </summary>
        public event RoutedEventHandler FilterStarting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(FilterStartingEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(FilterStartingEvent, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnFilterStarting(RoutedEventArgs args)
        {
            args.RoutedEvent = FilterStartingEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        public event RoutedEventHandler FilterEnding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(FilterEndingEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(FilterEndingEvent, value); }
        }

        /// <summary>
        /// Raises FilterEndingEvent with this grid as Source, in the same way as OnFilterStarting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnFilterEnding(RoutedEventArgs args)
        {
            args.RoutedEvent = FilterEndingEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("HsDataGrid滚动条滚动事件")]
        public event RoutedEventHandler HsDataGridScrollChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(HsDataGridScrollChangedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(HsDataGridScrollChangedEvent, value); }
        }

        /// <summary>
        /// The event is declared with RoutedEventHandler, so handlers receive these args as
        /// RoutedEventArgs and must cast them to HsScrollChangedEventArgs to read HorizontalOffset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnHsDataGridScrollChanged(HsScrollChangedEventArgs args)
        {
            args.RoutedEvent = HsDataGridScrollChangedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [Description("行展开事件")]
        public event RoutedEventHandler RowDetailsExpanded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(RowDetailsExpandedEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(RowDetailsExpandedEvent, value); }
        }

        /// <summary>
        /// Raises RowDetailsExpandedEvent with this grid as Source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnRowDetailsExpanded(RoutedEventArgs args)
        {
            args.RoutedEvent = RowDetailsExpandedEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // The base call runs first, so ItemsSource already holds newValue when the handlers
            // below read it.
            base.OnItemsSourceChanged(oldValue, newValue);
            // Is the new value observable?
            if (newValue != null && IsUseDataRefresh)
            {
                // Listen for changes
                viewNotifier = this.ItemsSource as INotifyPropertyChanged;
                if (viewNotifier != null)
                {
                    // Removing the handler before adding it keeps one subscription when the same
                    // notifying source is assigned again.
                    viewNotifier.PropertyChanged -= OnSourceItemPropertyChanged;
                    viewNotifier.PropertyChanged += OnSourceItemPropertyChanged;
                }

                // Iterate through the collection to listen for each item
                foreach (object item in newValue)
                {
                    // Per-item listeners are registered only when IsUseDataRefresh is set; with it
                    // off, the grid does not react to item property changes.
                    AddItemListener(item);
                }
            }

            //DefaultView
            if (newValue == null)
                itemsView = null;
            else
            {
                // An ICollectionView source is filtered directly. Any other collection gets the
                // default view that CollectionViewSource shares among all bindings to that
                // collection, so a filter set on it is visible to them too.
                bool value = newValue is ICollectionView;
                if (value)
                {
                    itemsView = newValue as ICollectionView;
                }
                else
                {
                    ICollectionView defaultView = CollectionViewSource.GetDefaultView(newValue);
                    itemsView = defaultView;
                }
            }

            //清除筛选缓存
            FilteredCollection = null;

            // itemsView is null only when newValue is null; in that case markers and conditions
            // are left as they were.
            if (itemsView != null)
            {
                // Unsubscribe-then-subscribe prevents a second OnViewCollectionChanged
                // subscription when the resolved view is the same object as before.
                itemsView.CollectionChanged -= OnViewCollectionChanged;
                itemsView.CollectionChanged += OnViewCollectionChanged;
                foreach (var item in columnHeaders)
                {
                    // Every header's filter indicator is reset, even when the conditions are about
                    // to be reapplied to the new data.
                    item.Value.SetValue(HsDataGridColumnService.HasFilterConditionsProperty, false);
                }

                //筛选触发内容
                filterText = null;

                // With AutoFilterItemSourceChanged set, the existing FilterConditions are run
                // against the new items; otherwise both condition stores are emptied, so the new
                // data is shown unfiltered.
                if (AutoFilterItemSourceChanged)
                {
                    StartFilterMethod(FilterConditions);
                }
                else
                {
                    if (filterConditionsByColumn != null)
                        filterConditionsByColumn.Clear();
                    if (FilterConditions != null)
                        FilterConditions.Clear();
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveSelectionPastFilteredRows(object sender, PropertyChangedEventArgs e)
        {
            // count totals every condition that matches the selected item, summed over all
            // filtered columns.
            int count = 0;
            if (this.FilterConditions.Count != 0)
            {
                // ApplyFilters is handed to filterDelayTimer instead of being called here, and the
                // selection check below goes on without waiting for it.
                filterDelayTimer.RunDelayAction(() =>
                {
                    ApplyFilters();
                });
                if (this.SelectedItem != null)
                {
                    foreach (var itemColumn in FilterConditions)
                    {
                        Type type = this.SelectedItem.GetType();
                        // Each key in FilterConditions is used as a public property name on the
                        // item's runtime type; a key that names no such property makes GetProperty
                        // return null, and GetValue then throws.
                        var av = type.GetProperty(itemColumn.Key).GetValue(this.SelectedItem, null);
                        foreach (var itemCondition in itemColumn.Value)
                        {
                            if (MatchesFilterValue(itemCondition.Value, av))
                            {
                                count++;
                            }
                        }
                    }

                    // The selection moves only when no condition in any column matches and the
                    // grid holds more than one item.
                    if (count == 0 && this.Items.Count > 1)
                    {
                        // It moves to the next row, or to the previous one when the last row is
                        // selected. Example: with 5 items, SelectedIndex 4 equals Count - 1, so
                        // Items[3] is chosen; SelectedIndex 1 picks Items[2].
                        this.SelectedItem = ((this.Items.Count != this.SelectedIndex + 1) ? this.SelectedItem = this.Items[this.SelectedIndex + 1] : this.Items[this.SelectedIndex - 1]);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSourceItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The interval is reassigned on every notification, so the current RefreshWaitingTime
            // applies in milliseconds; e.g. 500 gives a 500 ms interval before RefreshDataItems
            // runs.
            refreshDelayTimer.Timer.Interval = TimeSpan.FromMilliseconds(RefreshWaitingTime);
            refreshDelayTimer.RunDelayAction(() =>
            {
                RefreshDataItems();
            });
        }

        /// <summary>
        /// Keeps the filter cache in step with the view. Removed items are dropped from the cache,
        /// except the row that ReplaceRow moves (removed and inserted again);
        /// a reset whose source has become empty discards the cache entirely. Other actions leave
        /// the cache untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Nothing is maintained unless a filtered cache exists and the view has a Filter
            // predicate; without an active filter, collection changes are ignored here.
            if (FilteredCollection == null || itemsView == null || itemsView.Filter == null) return;
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (FilteredCollection == null || isReplacingRow)
                    return;
                // Only items still present in the cache are removed, so removals of rows that the
                // filter had already excluded are harmless.
                foreach (object item in e.OldItems)
                {
                    if (FilteredCollection.Contains(item))
                        FilteredCollection.Remove(item);
                }
                return;
            }


            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Checking for a first element tells whether the reset left the source empty.
                // ObservableCollection.Clear raises Reset on an empty source, so the cache is
                // dropped; a reset that leaves items behind keeps the cache.
                if ((sender as ICollectionView).SourceCollection != null && (sender as ICollectionView).SourceCollection.GetEnumerator().MoveNext() == false)
                {
                    FilteredCollection = null;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreparingCellForEdit(DataGridPreparingCellForEditEventArgs e)
        {
            base.OnPreparingCellForEdit(e);
            // While a cell editor is prepared, OnPreviewKeyDown leaves Ctrl+C unhandled, so the
            // editing control performs its own copy.
            isMaskShown = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            // CellEditEnding fires on both commit and cancel, so the flag is cleared whichever way
            // editing ends.
            isMaskShown = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Either Ctrl key counts.
            if (e.Key == Key.C && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // IsShieldCopy is checked before isMaskShown, so shielding also blocks copying
                // inside an open editor, since the key is marked handled before anything is
                // written.
                if (IsShieldCopy)
                {
                    e.Handled = true;
                    return;
                }

                if (isMaskShown) return;
                // For CellOrRowHeader selection neither branch below runs, yet the key is still
                // marked handled, so nothing reaches the clipboard.
                if (this.SelectionUnit == DataGridSelectionUnit.Cell)
                {
                    if (SelectedCells != null)
                    {
                        string str1 = "";
                        for (int i = 0; i < SelectedCells.Count; i++)
                        {
                            // Cells whose content is not generated give null and are skipped; the
                            // copied value is the first TextBlock found inside the cell.
                            var cell = GetCellFromCellInfo(SelectedCells[i]);
                            if (cell == null)
                            {
                                continue;
                            }
                            var v = FindVisualChild<TextBlock>(cell);


                            if (v == null) continue;
                            // A semicolon follows each value except the last selected cell's.
                            str1 += v.Text + (i == SelectedCells.Count - 1 ? "" : ";");
                        }
                        Clipboard.SetDataObject(str1);
                    }
                    // A non-empty Text property replaces what was just placed on the clipboard.
                    if (!string.IsNullOrEmpty(Text))
                    {
                        Clipboard.SetDataObject(Text);
                    }
                }
                else if (this.SelectionUnit == DataGridSelectionUnit.FullRow)
                {
                    StringBuilder sb = new StringBuilder();
                    if (this.SelectedItems != null)
                    {
                        for (int d = 0; d < this.SelectedItems.Count; d++)
                        {
                            string str1 = "";
                            for (int a = 0; a < Columns.Count; a++)
                            {
                                // The row index is looked up again for every column, and
                                // GetCellByIndex may scroll the grid to realize a row or cell.
                                // Example: two selected rows showing 1,2 and 3,4 produce "1;2" and
                                // "3;4" on separate lines, each ended by a newline.
                                var cell = GetCellByIndex(Items.IndexOf(SelectedItems[d]), a);
                                if (cell == null)
                                {
                                    continue;
                                }
                                var v = FindVisualChild<TextBlock>(cell);
                                if (v == null) continue;
                                str1 += v.Text + (a == Columns.Count - 1 ? "" : ";");
                            }
                            sb.AppendLine(str1);
                        }
                        // Every Ctrl+C writes the clipboard, even for the same rows, since
                        // another program may have replaced its content in between.
                        Clipboard.SetDataObject(sb.ToString());
                    }
                    if (!string.IsNullOrEmpty(Text))
                    {
                        Clipboard.SetDataObject(Text);
                    }
                }
                // Marking the key handled keeps DataGrid's built-in Ctrl+C copy from also writing
                // the clipboard.
                e.Handled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Only the part named PART_ScrollViewer gets the scroll handler and becomes
            // DataGridScrollViewer; OnGridLoaded later searches it for the scroll bars.
            headerScrollViewer = this.FindTemplatePart<ScrollViewer>("PART_ScrollViewer");
            contentScrollViewer = this.FindTemplatePart<ScrollViewer>("PART_HostScrollViewer");
            if (headerScrollViewer != null)
            {
                headerScrollViewer.ScrollChanged += OnScrollViewerScrollChanged;
                DataGridScrollViewer = headerScrollViewer;
            }
            this.SizeChanged += OnGridSizeChanged;

            // The Image part named "filterTrigger" is stored as loadingImage; OnGridLoaded may set
            // its source to the watermark image.
            loadingImage = this.FindTemplatePart<Image>("filterTrigger");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the horizontal offset is forwarded. Example: scrolling to 120 px sideways
            // raises the event with HorizontalOffset 120, and the vertical position is not
            // carried.
            HsScrollChangedEventArgs argss = new HsScrollChangedEventArgs();
            argss.HorizontalOffset = e.HorizontalOffset;
            OnHsDataGridScrollChanged(argss);
        }

        /// <summary>
        /// The generated content element's parent is taken as the DataGridCell; the result is null
        /// when the column has no content for the item, such as a virtualized row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //DataGridCell获取
        private DataGridCell GetCellFromCellInfo(DataGridCellInfo cellInfo)
        {
            var cellContent = cellInfo.Column.GetCellContent(cellInfo.Item);
            if (cellContent != null) //为空处理
                return (DataGridCell)cellContent.Parent;
            return null;
        }
        /// <summary>
        /// Row and column are indexes into Items and Columns. Null is returned when the row or its
        /// cells presenter cannot be found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //DataGridCell获取
        private DataGridCell GetCellByIndex(int row, int column)
        {
            DataGridRow rowContainer = GetRowByIndex(row);

            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                    return null;

                // try to get the cell but it may possibly be virtualized
                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                if (cell == null)
                {
                    // now try to bring into view and retreive the cell
                    ScrollIntoView(rowContainer, Columns[column]);
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                }
                return cell;
            }
            return null;
        }

        /// <summary>
        /// When the container is not realized, layout is updated and the item scrolled into view
        /// before a second lookup; the result can still be null, which GetCellByIndex passes on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //DataGridRow获取
        private DataGridRow GetRowByIndex(int index)
        {
            DataGridRow row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                UpdateLayout();
                ScrollIntoView(Items[index]);
                row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// The search is depth-first and stops at the first match: each child is tested before its
        /// own descendants, and its whole subtree is searched before the next sibling. Example:
        /// Cell, Border, ContentPresenter, TextBlock yields the TextBlock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //泛型查找可视树元素
        private static T FindVisualChild<T>(Visual rootVisual) where T : Visual
        {
            T visualChild;

            visualChild = null;

            for (int childIndex = 0, childrenCount = VisualTreeHelper.GetChildrenCount(rootVisual); childIndex < childrenCount; childIndex++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(rootVisual, childIndex);

                visualChild = child as T;

                if (visualChild == null)
                {
                    visualChild = FindVisualChild<T>(child);
                }

                if (visualChild != null)
                {
                    break;
                }
            }
            return visualChild;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnItemsSourceRefreshRequested(object sender, EventArgs e)
        {
            // Registers per-item listeners on every current item again, but only when
            // IsUseDataRefresh is set.
            if (IsUseDataRefresh)
            {
                foreach (var item in this.ItemsSource)
                {
                    AddItemListener(item);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGridLoaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;//非程序运行状态
            // isRefreshing is set only once HS_Loaded has produced toolIconButton, so later Loaded
            // events skip the whole setup; without the button, setup repeats on the next Loaded.
            if (isRefreshing) return;
            HS_Loaded();
            if (toolIconButton != null) isRefreshing = true;

            // default(Point) is (0,0), so a saved location at the origin counts as unset. The
            // fallback centres the button horizontally at y = 5; e.g. a 200 px canvas and a 20 px
            // button give (90, 5).
            if (ToolIconLocation != default(Point))
                MoveToolIcon(ToolIconLocation);
            else if (toolIconCanvas != null && toolIconButton != null)
                ToolIconLocation = new Point((toolIconCanvas.ActualWidth - toolIconButton.ActualWidth) / 2, 5);

            InitializeColumnTools();
            if (FilterCheckBoxStyle == null)
                FilterCheckBoxStyle = CreateFilterCheckBoxStyle();

            bool allStarColumns = false;
            int starCount = 0;
            selectedIndexes = new ObservableCollection<int>();
            // A column whose DisplayIndex is -1 clears the list and stops the loop, leaving
            // columnIndexes empty. autoRefreshInterval adds each MinWidth here and the row header
            // width after the loop; e.g. three columns of 20 and a 30 px header add 90.
            for (int i = 0; i < Columns.Count; i++)
            {
                if (Columns[i].DisplayIndex == -1)
                {
                    selectedIndexes.Clear();
                    break;
                }
                selectedIndexes.Add(Columns[i].DisplayIndex);
                autoRefreshInterval += Columns[i].MinWidth;
                if (Columns[i].Width.UnitType == DataGridLengthUnitType.Star) starCount++;
            }
            autoRefreshInterval += RowHeaderActualWidth;
            // allStarColumns needs explicit columns, at least one column, and every column
            // star-sized; an early break leaves starCount short, so it stays false.
            if (!AutoGenerateColumns && Columns.Count != 0 && starCount == Columns.Count) allStarColumns = true;

            columnIndexes = new ObservableCollection<ColumnIndexInfo>();
            for (int i = 0; i < selectedIndexes.Count; i++)
            {
                // IndexOf(i) finds which column sits at display position i, so columnIndexes is in
                // display order. Example: DisplayIndex values [2,0,1] give columns 1, 2, 0.
                int index = selectedIndexes.IndexOf(i);
                columnIndexes.Add(new ColumnIndexInfo { ColumnIndex = index, Column = Columns[index] });
            }

            columnFilterState = this.ColumnFilterModel;
            // Both scroll bars are looked up by names from Resources2.StringLookup inside
            // headerScrollViewer; either may be null, and then its handlers are not attached.
            verticalScrollBar = VisualTreeUtil.VisualTreeFinder.FindChild<ScrollBar>(headerScrollViewer, Resources2.StringLookup.GetString(27474));
            if (verticalScrollBar != null)
            {
                verticalScrollBar.PreviewMouseRightButtonDown += OnScrollBarPreviewMouseRightButtonDown;
                VerticalScrollBar = verticalScrollBar;
            }
            headerScrollBar = VisualTreeUtil.VisualTreeFinder.FindChild<ScrollBar>(headerScrollViewer, Resources2.StringLookup.GetString(27522));
            if (headerScrollBar != null)
            {
                // The size handler is attached only when every column is star-sized; the
                // right-button handler is attached in every case where the bar is found.
                if (allStarColumns)
                    headerScrollBar.SizeChanged += OnHeaderScrollBarSizeChanged;
                headerScrollBar.PreviewMouseRightButtonDown += OnScrollBarPreviewMouseRightButtonDown;
            }
            if (loadingImage != null && WaterMark != string.Empty)
                loadingImage.Source = CreateWaterMarkImage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetFilterPopup(object sender, EventArgs e)
        {
            // A running background refresh thread is aborted before the popup state is cleared.
            if (refreshThread != null)
                refreshThread.Abort();
            isFilterPending = false;
            itemsAdapter.List.ItemsSource = null;
            itemsAdapter.CheckBox.IsChecked = false;
            OnFilterPopupClosed(new RoutedEventArgs());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFilterConditionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The context captures the grid and, further down, the list instance that is current
            // at this moment; only notifications for one property name, read from
            // Resources2.StringLookup, go past the check.
            FilterRefreshContext context = new FilterRefreshContext();
            context.Grid = this;
            if (e.PropertyName != Resources2.StringLookup.GetString(10514)) return;
            // Anything other than a non-empty List<FilterCondition> in the list's ItemsSource
            // stops here.
            context.Conditions = itemsAdapter.List.ItemsSource as List<FilterCondition>;
            if (context.Conditions == null || context.Conditions.Count == 0) return;
            // BeginInvoke queues Apply on the dispatcher, so it runs after this handler returns
            // instead of inside the notification.
            this.Dispatcher.BeginInvoke(new Action(context.Apply));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnColumnFilterItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Resources2.StringLookup.GetString(10514))
            {
                if (gridItems == null || gridItems.Count == 0) return;
                // A true Tag on the select-all box stops the recount, so the box keeps its current
                // state.
                if (selectAllCheckBox.Tag != null && (bool)selectAllCheckBox.Tag) return;
                // The select-all box is three-state: all checked gives true, none gives false,
                // anything between gives null. Example: 3 of 5 checked shows the indeterminate
                // state.
                int checkedCount = gridItems.Count(PredicateCache.PredicatePhost.IsChecked);
                if (checkedCount == gridItems.Count)
                    selectAllCheckBox.IsChecked = true;
                else if (checkedCount == 0)
                    selectAllCheckBox.IsChecked = false;
                else
                    selectAllCheckBox.IsChecked = null;
            }
        }
    }
}
