using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ColumnFilters;
using ColumnHeaders;
using RowDragging;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 列表的列工具（列头筛选、列管理器、工具图标）、行置换、行展开、水印和数据刷新。
    /// </summary>
    public partial class HsDataGrid : DataGrid
    {
        /// <summary>
        /// 去重时代表空值（null 与空字符串）的键
        /// </summary>
        private static readonly object BlankFilterKey = new object();

        #region 命令（模板中使用）

        /// <summary>
        /// 列头加载的命令，参数是列头：记下列头并把列的筛选设置抄到列头上
        /// </summary>
        public ICommand ColumnHeaderLoadedCommand
        {
            get { return new RelayCommand<object>(TrackColumnHeader); }
        }

        /// <summary>
        /// 列头筛选按钮的命令，参数是该列筛选弹层的各部件（FilterPopupConverter）：列出条件并打开弹层
        /// </summary>
        public ICommand ColumnFilterCommand
        {
            get { return new RelayCommand<ColumnFilterPanel>(OpenColumnFilter); }
        }

        /// <summary>
        /// 筛选弹层搜索框的命令，参数是搜索框和条件列表（SearchFilterCommandParameterConverter）：只列出含搜索文字的条件
        /// </summary>
        public ICommand ColumnSearchCommand
        {
            get { return new RelayCommand<ColumnFilterPanel>(SearchColumnFilter); }
        }

        /// <summary>
        /// 行头展开按钮的命令，参数是行：展开或收起该行的二级内容
        /// </summary>
        public ICommand ExpandRowDetailsCommand
        {
            get { return new RelayCommand<DataGridRow>(ExpandRowDetails); }
        }

        #endregion

        #region 加载与模板部件

        /// <summary>
        /// 取模板中指定名称的部件；没有或类型不符时为 null
        /// </summary>
        private T FindTemplatePart<T>(string name) where T : DependencyObject
        {
            return GetTemplateChild(name) as T;
        }

        /// <summary>
        /// 取工具图标和列管理器的模板部件并挂接其事件（先摘后挂，重复加载不会挂两次）
        /// </summary>
        private void HS_Loaded()
        {
            toolIconCanvas = FindTemplatePart<Canvas>("PART_ToolIconCanvas");
            toolIconButton = FindTemplatePart<HsIconButton>("PART_ToolIcon");
            columnToolPopup = FindTemplatePart<Popup>("PART_ColumnToolPopup");
            filterListBox = FindTemplatePart<HsListBox>("PART_ColumnList");
            selectAllCheckBox = FindTemplatePart<HsCheckBox>("PART_ColumnSelectAll");
            confirmButton = FindTemplatePart<HsButton>("PART_ColumnConfirm");
            upButton = FindTemplatePart<HsButton>("PART_ColumnUp");
            downButton = FindTemplatePart<HsButton>("PART_ColumnDown");
            // A part missing from the template is null and is skipped. The select-all check box is
            // included because CheckBox is a ButtonBase.
            foreach (ButtonBase button in new ButtonBase[] { toolIconButton, selectAllCheckBox, confirmButton, upButton, downButton })
            {
                if (button == null) continue;
                button.Click -= ColumnTool_Click;
                button.Click += ColumnTool_Click;
            }
            if (columnToolPopup != null)
            {
                columnToolPopup.Closed -= ColumnToolPopup_Closed;
                columnToolPopup.Closed += ColumnToolPopup_Closed;
            }
        }

        /// <summary>
        /// 列表宽度改变时工具图标按比例左右移动（居中的图标保持居中）
        /// </summary>
        private void OnGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The previous width is 0 on the first layout pass, and dividing by it would move the
            // icon to infinity.
            if (!e.WidthChanged || e.PreviousSize.Width <= 0) return;
            double half = toolIconButton != null ? toolIconButton.ActualWidth / 2 : 0;
            // The icon's centre is scaled, not its left edge. With a 20-wide icon at X 90 and a
            // width change from 200 to 400, the new X is (90 + 10) × 2 − 10 = 190, so the centre
            // goes from 100 to 200.
            ToolIconLocation = new Point((ToolIconLocation.X + half) * e.NewSize.Width / e.PreviousSize.Width - half, ToolIconLocation.Y);
        }

        /// <summary>
        /// 右键按下滚动条时按 IsScrollBarContextMenu 允许或禁止滚动条的右键菜单
        /// </summary>
        private void OnScrollBarPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContextMenuService.SetIsEnabled((DependencyObject)sender, IsScrollBarContextMenu);
        }

        /// <summary>
        /// 各列都是星号宽度时表头滚动条的宽度改变：容不下各列最小宽度之和（autoRefreshInterval）时各列停在最小宽度，
        /// 容得下时停在最小宽度的列恢复为星号宽度
        /// </summary>
        private void OnHeaderScrollBarSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width comparison uses autoRefreshInterval as the threshold.
            bool tooNarrow = e.NewSize.Width < autoRefreshInterval;
            foreach (DataGridColumn column in Columns)
            {
                if (tooNarrow && column.Width.IsStar)
                    column.Width = new DataGridLength(column.MinWidth);
                else if (!tooNarrow && column.Width.IsAbsolute)
                    column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }

        /// <summary>
        /// 生成水印图片：WaterMark 文字，按 WaterMarkSize、WaterMarkBrush 绘制并按 WaterMarkRotateTransform 旋转
        /// </summary>
        private ImageSource CreateWaterMarkImage()
        {
            // PixelsPerDip is taken from this grid's DPI, so the text renders at the right scale
            // on high-DPI screens.
            FormattedText text = new FormattedText(WaterMark, CultureInfo.CurrentUICulture, FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), WaterMarkSize, WaterMarkBrush,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            DrawingGroup drawing = new DrawingGroup();
            using (DrawingContext context = drawing.Open())
            {
                // The transform is pushed before the text is drawn, or the rotation would not
                // apply. Pop keeps the push and pop calls balanced.
                context.PushTransform(WaterMarkRotateTransform);
                context.DrawText(text, new Point());
                context.Pop();
            }
            return new DrawingImage(drawing);
        }

        /// <summary>
        /// 筛选浮出框勾选框的默认样式（FilterCheckBoxStyle 未设置时）
        /// </summary>
        private Style CreateFilterCheckBoxStyle()
        {
            Style style = new Style(typeof(HsCheckBox));
            style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(2)));
            return style;
        }

        /// <summary>
        /// 复制（Ctrl+C）时取代单元格内容的文字；为空时复制单元格内容
        /// </summary>
        private string Text
        {
            get { return internalKey; }
        }

        #endregion

        #region 工具图标与列管理器

        /// <summary>
        /// ToolIconLocation 改变时移动工具图标
        /// </summary>
        private void DataGrid_OnToolIconLocationPropertyChanged(Point location)
        {
            MoveToolIcon(location);
        }

        /// <summary>
        /// 把工具图标放到画布上的指定位置（左上角）
        /// </summary>
        private void MoveToolIcon(Point location)
        {
            if (toolIconButton == null) return;
            Canvas.SetLeft(toolIconButton, location.X);
            Canvas.SetTop(toolIconButton, location.Y);
        }

        /// <summary>
        /// 按列的显示次序重新生成列管理器的列表：列管理器中显示的列（HsDataGridColumnService.IsVisibilityInColunmManager）
        /// 各一项，勾选表示该列显示
        /// </summary>
        private void InitializeColumnTools()
        {
            gridItems = new ObservableCollection<ColumnHeaderItem>();
            // Items follow the on-screen order (DisplayIndex), not the order of the Columns
            // collection.
            foreach (DataGridColumn column in Columns.OrderBy(c => c.DisplayIndex))
            {
                // Columns left out of the manager are never listed, so ApplyColumnTools never
                // changes them.
                if (!HsDataGridColumnService.GetIsVisibilityInColunmManager(column)) continue;
                ColumnHeaderItem item = new ColumnHeaderItem();
                item.Header = column.Header;
                item.Column = column;
                item.IsChecked = column.Visibility == Visibility.Visible;
                item.IsEnabled = true;
                item.PropertyChanged += OnColumnFilterItemPropertyChanged;
                gridItems.Add(item);
            }
            if (filterListBox != null)
                filterListBox.ItemsSource = gridItems;
            if (selectAllCheckBox != null)
            {
                int checkedCount = gridItems.Count(PredicateCache.PredicatePhost.IsChecked);
                // All checked gives true, none gives false, and a mix gives null (indeterminate).
                // An empty list counts as all checked.
                selectAllCheckBox.IsChecked = checkedCount == gridItems.Count ? true : checkedCount == 0 ? (bool?)false : null;
            }
        }

        /// <summary>
        /// 工具图标和列管理器按钮（全选、上移、下移、确定）的单击
        /// </summary>
        private void ColumnTool_Click(object sender, RoutedEventArgs e)
        {
            if (sender == toolIconButton)
            {
                ToolIconClickEventArgs args = new ToolIconClickEventArgs();
                OnToolIconClick(args);
                // The ToolIconClick handler can cancel the popup. Without a popup part nothing
                // opens.
                if (args.CancelPopupDisplay || columnToolPopup == null) return;
                // The list is rebuilt on every open, so unconfirmed changes from the previous time
                // are dropped.
                InitializeColumnTools();
                if (args.DisableCheckColumns != null)
                {
                    foreach (ColumnHeaderItem item in gridItems)
                        item.IsEnabled = !args.DisableCheckColumns.Contains(item.Column);
                }
                columnToolPopup.IsOpen = true;
            }
            else if (sender == selectAllCheckBox)
            {
                if (gridItems == null) return;
                // While Tag is true the item handler leaves the select-all box alone.
                selectAllCheckBox.Tag = true;
                foreach (ColumnHeaderItem item in gridItems)
                {
                    if (item.IsEnabled)
                        item.IsChecked = selectAllCheckBox.IsChecked == true;
                }
                selectAllCheckBox.Tag = false;
            }
            else if (sender == upButton || sender == downButton)
            {
                if (gridItems == null || filterListBox == null) return;
                int index = filterListBox.SelectedIndex;
                int target = sender == upButton ? index - 1 : index + 1;
                if (index < 0 || target < 0 || target >= gridItems.Count) return;
                // Moving changes only the manager's list. The columns move when ApplyColumnTools
                // runs.
                gridItems.Move(index, target);
            }
            else if (sender == confirmButton)
            {
                // Closing the popup also triggers ColumnToolPopup_Closed. It applies again only
                // when the confirm button is hidden, so changes are applied once.
                ApplyColumnTools();
                if (columnToolPopup != null)
                    columnToolPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// 列管理器关闭：不显示确定按钮时（IsConfirmButtonVisible 为 false）关闭即确定
        /// </summary>
        private void ColumnToolPopup_Closed(object sender, EventArgs e)
        {
            if (!IsConfirmButtonVisible)
                ApplyColumnTools();
            OnColumnToolPopupClosed(new RoutedEventArgs());
        }

        /// <summary>
        /// 按列管理器的列表显示或隐藏各列，并按列表的次序排列这些列（占用它们原来的显示位置）
        /// </summary>
        private void ApplyColumnTools()
        {
            if (gridItems == null) return;
            // These are the slots the listed columns hold, in ascending order. If the listed
            // columns sit at 1, 3 and 4 and an unlisted column at 2, the list order is placed into
            // 1, 3 and 4, and the unlisted column stays at 2.
            List<int> displayIndexes = gridItems.Select(item => item.Column.DisplayIndex).OrderBy(index => index).ToList();
            bool displayChanged = false;
            // Placing the columns from the leftmost slot on keeps the ones already placed where
            // they are.
            for (int i = 0; i < gridItems.Count; i++)
            {
                DataGridColumn column = gridItems[i].Column;
                Visibility visibility = gridItems[i].IsChecked ? Visibility.Visible : Visibility.Collapsed;
                if (column.Visibility != visibility)
                {
                    column.Visibility = visibility;
                    displayChanged = true;
                }
                if (column.DisplayIndex != displayIndexes[i])
                {
                    column.DisplayIndex = displayIndexes[i];
                    displayChanged = true;
                }
            }
            if (displayChanged)
                OnColumnsDisplayChanged(new RoutedEventArgs());
            // ColumnsConfirmChanged is raised even when no column changed.
            OnColumnsConfirmChanged(new RoutedEventArgs());
        }

        /// <summary>
        /// 列管理器的“恢复”部件（PART_ReSetColumns）上抬起鼠标：各列回到加载时的次序（columnIndexes），
        /// 列管理器中的列全部显示
        /// </summary>
        private void ReSetColumns_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UIElement reset = FindTemplatePart<UIElement>("PART_ReSetColumns");
            // Only a release directly on the part itself counts. A release on a child element of
            // it does not.
            if (reset == null || e.OriginalSource != reset || columnIndexes == null) return;
            for (int i = 0; i < columnIndexes.Count; i++)
            {
                DataGridColumn column = columnIndexes[i].Column;
                // Each column goes back to its position in columnIndexes.
                column.DisplayIndex = i;
                if (HsDataGridColumnService.GetIsVisibilityInColunmManager(column))
                    column.Visibility = Visibility.Visible;
            }
            InitializeColumnTools();
            OnColumnsDisplayChanged(new RoutedEventArgs());
        }

        #endregion

        #region 列头筛选

        /// <summary>
        /// 列筛选所依据的数据项属性：HsDataGridColumnService.FilterPath，否则列绑定的路径，否则 SortMemberPath
        /// </summary>
        private static string GetColumnFilterPath(DataGridColumn column)
        {
            string path = HsDataGridColumnService.GetFilterPath(column);
            if (!string.IsNullOrEmpty(path)) return path;
            DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
            Binding binding = boundColumn != null ? boundColumn.Binding as Binding : null;
            if (binding != null && binding.Path != null) return binding.Path.Path;
            return column.SortMemberPath;
        }

        /// <summary>
        /// 数据项上名为 path 的属性的值；没有该属性时为 null
        /// </summary>
        private static object GetItemValue(object item, string path)
        {
            if (item == null) return null;
            // The path is looked up as a single property name on the item's runtime type.
            PropertyInfo property = item.GetType().GetProperty(path);
            return property != null ? property.GetValue(item, null) : null;
        }

        /// <summary>
        /// 列出数据源中该列的不同值（空值算一个），显示文字经列的 FilterDisplayConverter 转换
        /// </summary>
        private List<FilterCondition> CreateFilterConditions(DataGridColumn column, string path)
        {
            List<FilterCondition> conditions = new List<FilterCondition>();
            // Values come from the whole source, not from the filtered view, so values hidden by
            // other columns' filters are still offered.
            IEnumerable source = itemsView != null ? itemsView.SourceCollection : null;
            if (source == null) return conditions;
            IValueConverter converter = HsDataGridColumnService.GetFilterDisplayConverter(column);
            object parameter = HsDataGridColumnService.GetFilterDisplayConverterParamter(column);
            Dictionary<object, FilterCondition> distinct = new Dictionary<object, FilterCondition>();
            foreach (object item in source)
            {
                object value = GetItemValue(item, path);
                object key = MatchesFilterValue(value, null) ? BlankFilterKey : value;
                // The first occurrence of each value wins, so conditions appear in source order.
                if (distinct.ContainsKey(key)) continue;
                // The converter affects only the display text. Value keeps the raw item value, and
                // filtering compares against that.
                object display = converter != null ? converter.Convert(value, typeof(string), parameter, CultureInfo.CurrentCulture) : value;
                FilterCondition condition = new FilterCondition();
                condition.Value = value;
                condition.StrValue = Convert.ToString(display, CultureInfo.CurrentCulture);
                distinct.Add(key, condition);
                conditions.Add(condition);
            }
            return conditions;
        }

        /// <summary>
        /// 打开列头筛选弹层：FilterToolDiscerning 事件的处理者可以给出条件，否则列出该列的不同值；
        /// 已筛选的列只勾选筛选中的值，未筛选的列全部勾选
        /// </summary>
        private void OpenColumnFilter(ColumnFilterPanel panel)
        {
            if (panel == null || panel.ColumnHeader == null || panel.ColumnHeader.Column == null || panel.Popup == null || panel.List == null) return;
            DataGridColumn column = panel.ColumnHeader.Column;
            string path = GetColumnFilterPath(column);
            if (string.IsNullOrEmpty(path)) return;

            FilterToolDiscerningEventArgs args = new FilterToolDiscerningEventArgs();
            args.ColumnHeader = panel.ColumnHeader;
            args.Column = column;
            args.BindingPath = path;
            OnFilterToolDiscerning(args);
            // Conditions supplied by a handler replace the generated list completely.
            List<FilterCondition> conditions = args.FilterCondtions != null ? args.FilterCondtions.ToList() : CreateFilterConditions(column, path);

            List<FilterCondition> current;
            FilterConditions.TryGetValue(path, out current);
            foreach (FilterCondition condition in conditions)
            {
                // A path with no entry in FilterConditions is unfiltered, so every condition
                // starts checked.
                condition.IsChecked = current == null || current.Any(c => MatchesFilterValue(c.Value, condition.Value));
                // Conditions supplied by a handler can be reused across openings. Removing the
                // handler first keeps it from being attached twice.
                condition.PropertyChanged -= OnFilterConditionsPropertyChanged;
                condition.PropertyChanged += OnFilterConditionsPropertyChanged;
            }

            // Only the most recently opened filter panel is tracked. The check-all and submit
            // handlers act on this one.
            itemsAdapter = panel;
            panel.List.ItemsSource = conditions;
            // This sets the header check box for the new list straight away.
            new FilterRefreshContext { Grid = this, Conditions = conditions }.Apply();

            ButtonBase checkAll = panel.CheckAll as ButtonBase;
            if (checkAll != null)
            {
                checkAll.Click -= FilterCheckAll_Click;
                checkAll.Click += FilterCheckAll_Click;
            }
            ButtonBase submit = panel.SubmitButton as ButtonBase;
            if (submit != null)
            {
                submit.Click -= FilterSubmit_Click;
                submit.Click += FilterSubmit_Click;
            }
            // The commit on close must run before ResetFilterPopup empties the list.
            panel.Popup.Closed -= FilterPopup_Closed;
            // Both handlers are removed and re-added, so FilterPopup_Closed always runs before
            // ResetFilterPopup.
            panel.Popup.Closed -= ResetFilterPopup;
            panel.Popup.Closed += FilterPopup_Closed;
            panel.Popup.Closed += ResetFilterPopup;
            if (panel.Popup.Child != null)
            {
                panel.Popup.Child.MouseLeftButtonDown -= FilterPopup_MouseLeftButtonDown;
                panel.Popup.Child.MouseLeftButtonDown += FilterPopup_MouseLeftButtonDown;
            }
            panel.Popup.IsOpen = true;
        }

        /// <summary>
        /// 弹层里未被处理的鼠标按下不再冒泡到列头（列头是按钮，会因此排序或开始拖动列）
        /// </summary>
        private void FilterPopup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// 搜索框文字改变：条件列表只列出显示文字含搜索文字（不分大小写）的条件
        /// </summary>
        private void SearchColumnFilter(ColumnFilterPanel panel)
        {
            if (panel == null || panel.SearchBox == null || panel.List == null || panel.List.ItemsSource == null) return;
            string text = panel.SearchBox.Text;
            if (string.IsNullOrEmpty(text))
            {
                // A null filter shows every condition again.
                panel.List.Items.Filter = null;
                return;
            }
            // The delegate captures this text, and a new filter is built on each change.
            panel.List.Items.Filter = delegate (object item)
            {
                FilterCondition condition = item as FilterCondition;
                return condition != null && condition.StrValue != null && condition.StrValue.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
            };
        }

        /// <summary>
        /// 全选：列表中列出的条件全部勾选或全部取消
        /// </summary>
        private void FilterCheckAll_Click(object sender, RoutedEventArgs e)
        {
            if (itemsAdapter == null || itemsAdapter.List == null) return;
            ToggleButton toggle = sender as ToggleButton;
            // A sender that is not a toggle button is treated as "check all".
            bool check = toggle == null || toggle.IsChecked == true;
            // Items is the searched view, so conditions hidden by the search text keep their
            // state.
            foreach (FilterCondition condition in itemsAdapter.List.Items.OfType<FilterCondition>().ToList())
                condition.IsChecked = check;
        }

        /// <summary>
        /// 确定：提交筛选；IsCfpCloseWhenBtnCommit 时同时关闭弹层
        /// </summary>
        private void FilterSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (itemsAdapter == null) return;
            CommitColumnFilter(itemsAdapter);
            if (IsCfpCloseWhenBtnCommit && itemsAdapter.Popup != null)
                itemsAdapter.Popup.IsOpen = false;
        }

        /// <summary>
        /// 筛选弹层关闭：不显示确定按钮时（IsConfirmButtonVisible 为 false）关闭即提交
        /// </summary>
        private void FilterPopup_Closed(object sender, EventArgs e)
        {
            // Closing a popup other than the tracked one commits nothing.
            if (!IsConfirmButtonVisible && itemsAdapter != null && itemsAdapter.Popup == sender)
                CommitColumnFilter(itemsAdapter);
        }

        /// <summary>
        /// 提交一列的筛选：先发 FilterCommitting（可取消，可去掉空值或非空值），再记入 FilterConditions
        /// （全部勾选即该列不筛选），然后发 CustomHeaderFilter；该事件未被处理时按 FilterConditions 筛选
        /// </summary>
        private void CommitColumnFilter(ColumnFilterPanel panel)
        {
            // Only the List<FilterCondition> that OpenColumnFilter put into the list is committed.
            List<FilterCondition> conditions = panel.List != null ? panel.List.ItemsSource as List<FilterCondition> : null;
            if (conditions == null || panel.ColumnHeader == null || panel.ColumnHeader.Column == null) return;
            DataGridColumn column = panel.ColumnHeader.Column;
            string path = GetColumnFilterPath(column);
            if (string.IsNullOrEmpty(path)) return;
            List<FilterCondition> checkedConditions = conditions.Where(c => c.IsChecked).ToList();

            FilterCommittingEventArgs args = new FilterCommittingEventArgs();
            args.ColumnHeader = panel.ColumnHeader;
            args.Column = column;
            args.BindingPath = path;
            // Conditions are grouped by display text. Different values that show the same text
            // share one key, and null text becomes "".
            args.ConditionObjs = checkedConditions.GroupBy(c => c.StrValue ?? string.Empty)
                .ToDictionary(g => g.Key, g => (IEnumerable<object>)g.Select(c => c.Value).ToList());
            args.BlanksCommitted = checkedConditions.Any(c => MatchesFilterValue(c.Value, null));
            args.NonBlanksCommitted = checkedConditions.Any(c => !MatchesFilterValue(c.Value, null));
            OnFilterCommitting(args);
            if (args.Cancel) return;
            // A handler can clear BlanksCommitted or NonBlanksCommitted to drop those conditions
            // from the commit.
            checkedConditions = checkedConditions.Where(c => MatchesFilterValue(c.Value, null) ? args.BlanksCommitted : args.NonBlanksCommitted).ToList();

            // All checked means the column is unfiltered. With nothing checked, an empty list is
            // stored, and no row passes this column.
            if (checkedConditions.Count == conditions.Count)
                FilterConditions.Remove(path);
            else
                FilterConditions[path] = checkedConditions;
            panel.ColumnHeader.SetValue(HsDataGridColumnService.HasFilterConditionsProperty, FilterConditions.ContainsKey(path));

            HsDataGridCustomFilterEventArgs customArgs = new HsDataGridCustomFilterEventArgs(FilterConditions);
            OnCustomFilter(customArgs);
            // When the handler marks the event handled, the grid does no filtering of its own.
            if (!customArgs.Handled)
                StartFilterMethod(FilterConditions);
        }

        /// <summary>
        /// 按各列的筛选条件筛选数据视图：各列同时成立（ColumnFilterModel.And），每列的值须与该列某一条件相符；
        /// 没有条件时取消筛选。筛选后的数据放入 FilteredCollection，列头标记是否有筛选条件
        /// </summary>
        private void StartFilterMethod(Dictionary<string, List<FilterCondition>> conditions)
        {
            if (itemsView == null) return;
            OnFilterStarting(new RoutedEventArgs());
            if (conditions == null || conditions.Count == 0)
            {
                itemsView.Filter = null;
                FilteredCollection = null;
            }
            else
            {
                // A copy is taken, so later changes to the dictionary only take effect on the next
                // call.
                List<KeyValuePair<string, List<FilterCondition>>> columnConditions = conditions.ToList();
                itemsView.Filter = delegate (object item)
                {
                    foreach (KeyValuePair<string, List<FilterCondition>> pair in columnConditions)
                    {
                        object value = GetItemValue(item, pair.Key);
                        // Within a column, any one condition is enough to match. Across columns,
                        // all must match.
                        if (!pair.Value.Any(c => MatchesFilterValue(c.Value, value)))
                            return false;
                    }
                    return true;
                };
                // Setting Filter refreshes the view, so this list holds the rows that pass. It is
                // a snapshot that later data changes do not update.
                FilteredCollection = itemsView.Cast<object>().ToList();
            }
            foreach (KeyValuePair<DataGridColumn, DataGridColumnHeader> pair in columnHeaders)
            {
                string path = GetColumnFilterPath(pair.Key);
                // Every known header is re-marked, not only the column just committed.
                pair.Value.SetValue(HsDataGridColumnService.HasFilterConditionsProperty, conditions != null && !string.IsNullOrEmpty(path) && conditions.ContainsKey(path));
            }
            OnFilterEnding(new RoutedEventArgs());
        }

        #endregion

        #region 数据刷新

        /// <summary>
        /// 监听数据项的属性变化：有筛选条件时延时重新筛选，选中项不再符合时移开选中
        /// </summary>
        private void AddItemListener(object item)
        {
            INotifyPropertyChanged notifier = item as INotifyPropertyChanged;
            if (notifier == null) return;
            // Removing the handler first keeps an item seen twice from getting two handlers.
            notifier.PropertyChanged -= MoveSelectionPastFilteredRows;
            notifier.PropertyChanged += MoveSelectionPastFilteredRows;
        }

        /// <summary>
        /// 数据源通知变化后逐项刷新：后来加入的数据项也被监听
        /// </summary>
        private void RefreshDataItem(object item)
        {
            AddItemListener(item);
        }

        #endregion

        #region 行置换

        /// <summary>
        /// CanReplaceRow 改变：开启时按下行记下拖动的起点，关闭时结束正在进行的拖动
        /// </summary>
        private void DataGrid_OnCanReplaceRowPropertyChanged(bool canReplaceRow)
        {
            // Always removing first means that enabling twice still leaves a single handler.
            PreviewMouseLeftButtonDown -= RowDrag_PreviewMouseLeftButtonDown;
            if (canReplaceRow)
                PreviewMouseLeftButtonDown += RowDrag_PreviewMouseLeftButtonDown;
            else
                EndRowDrag();
        }

        private void RowDrag_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This is null when the press is not on a row (a header or empty space), and
            // OnMouseMove then does nothing.
            dragRow = VisualTreeUtil.VisualTreeFinder.FindParent<DataGridRow>(e.OriginalSource as Visual);
            // The position is taken relative to the grid, the same space OnMouseMove measures in.
            dragStartPoint = e.GetPosition(this);
        }

        /// <summary>
        /// 拖动行：移动超过 ReplaceRowArgsDistance 后显示行的图像随鼠标移动，鼠标下的行用 RowBorderBrushWhenReplaceRow 标出
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (dragRow == null || !CanReplaceRow) return;
            // A release that was missed, for example outside the grid before capture, ends the
            // drag on the next move.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                EndRowDrag();
                return;
            }
            Point position = e.GetPosition(this);
            if (cellEditSession == null)
            {
                // Until the mouse moves more than ReplaceRowArgsDistance on either axis, the press
                // behaves as a normal click.
                if (Math.Abs(position.X - dragStartPoint.X) <= ReplaceRowArgsDistance && Math.Abs(position.Y - dragStartPoint.Y) <= ReplaceRowArgsDistance) return;
                // The size is rounded up so a fractional row width or height is not cut off.
                RenderTargetBitmap image = new RenderTargetBitmap((int)Math.Ceiling(dragRow.ActualWidth), (int)Math.Ceiling(dragRow.ActualHeight), 96, 96, PixelFormats.Pbgra32);
                image.Render(dragRow);
                // The grab point inside the row keeps the image under the cursor at the spot where
                // the row was picked up.
                cellEditSession = new RowDragPopup(this, dragRow, TranslatePoint(dragStartPoint, dragRow), image);
                cellEditSession.IsOpen = true;
                // With the mouse captured, the release still reaches the grid when the pointer is
                // outside it.
                CaptureMouse();
            }
            cellEditSession.HorizontalOffset = position.X - cellEditSession.Offset.X;
            cellEditSession.VerticalOffset = position.Y - cellEditSession.Offset.Y;
            HitTestResult hit = VisualTreeHelper.HitTest(this, position);
            // This is null over anything that is not a row, which clears the highlight.
            SetReplaceTargetRow(hit != null ? VisualTreeUtil.VisualTreeFinder.FindParent<DataGridRow>(hit.VisualHit) : null);
            // Keeps the grid from extending its selection while the row is dragged.
            e.Handled = true;
        }

        /// <summary>
        /// 放下拖动的行：移到鼠标下那一行的位置
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cellEditSession != null)
            {
                // Dropping onto the dragged row itself, or outside any row, moves nothing.
                if (hoveredRow != null && hoveredRow != dragRow)
                    ReplaceRow(dragRow.Item, hoveredRow.Item);
                e.Handled = true;
            }
            // This also runs when no drag started, to drop the row recorded on mouse down.
            EndRowDrag();
        }

        private void EndRowDrag()
        {
            if (cellEditSession != null)
            {
                cellEditSession.IsOpen = false;
                cellEditSession = null;
                // Capture is released only when this drag took it.
                ReleaseMouseCapture();
            }
            SetReplaceTargetRow(null);
            dragRow = null;
        }

        /// <summary>
        /// 标出拖动时鼠标下的行（边框用 RowBorderBrushWhenReplaceRow），撤销前一行的标出
        /// </summary>
        private void SetReplaceTargetRow(DataGridRow row)
        {
            // Setting the same row again changes nothing.
            if (row == hoveredRow) return;
            if (hoveredRow != null)
            {
                // ClearValue restores the style's border instead of forcing a fixed one.
                hoveredRow.ClearValue(Control.BorderBrushProperty);
                hoveredRow.ClearValue(Control.BorderThicknessProperty);
            }
            hoveredRow = row;
            // The dragged row is tracked as the hovered row but never highlighted.
            if (row != null && row != dragRow)
            {
                row.BorderBrush = RowBorderBrushWhenReplaceRow;
                row.BorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// 在数据源中把 srcItem 移到 targetItem 的位置：先发 RowReplacing（可取消），移动后发 RowReplaced
        /// </summary>
        private void ReplaceRow(object srcItem, object targetItem)
        {
            IList list = ItemsSource as IList;
            if (list == null && itemsView != null)
                list = itemsView.SourceCollection as IList;
            // Fixed-size lists, such as arrays, cannot remove and insert, so the drop is ignored.
            if (list == null || list.IsReadOnly || list.IsFixedSize) return;
            int oldIndex = list.IndexOf(srcItem);
            int newIndex = list.IndexOf(targetItem);
            if (oldIndex < 0 || newIndex < 0) return;

            // The order after the move gives the items next to the new position.
            List<object> order = list.Cast<object>().ToList();
            // With A, B, C, D and A moved to C's index 2, the order is B, C, A, D: PreItem is C
            // and NextItem is D. With D moved to B's index 1, it is A, D, B, C: PreItem is A and
            // NextItem is B.
            order.RemoveAt(oldIndex);
            order.Insert(newIndex, srcItem);
            RowReplacingEventArgs args = new RowReplacingEventArgs();
            args.SrcItem = srcItem;
            args.OldIndex = oldIndex;
            args.NewIndex = newIndex;
            args.PreItem = newIndex > 0 ? order[newIndex - 1] : null;
            args.NextItem = newIndex < order.Count - 1 ? order[newIndex + 1] : null;
            OnRowReplacing(args);
            if (args.Cancel) return;

            // isReplacingRow is true only while the remove and insert below run.
            isReplacingRow = true;
            // Removing and then inserting at newIndex gives exactly the order shown to
            // RowReplacing.
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, srcItem);
            isReplacingRow = false;
            // A source that does not announce its changes needs the view refreshed.
            if (!(list is INotifyCollectionChanged))
                Items.Refresh();
            RowReplacedEventArgs replacedArgs = new RowReplacedEventArgs();
            replacedArgs.SrcItem = srcItem;
            replacedArgs.NewIndex = newIndex;
            OnRowReplaced(replacedArgs);
        }

        #endregion

        #region 行展开

        /// <summary>
        /// 数据项的二级内容是否按展开模式记为展开（ZeroOrOne：pendingItem；ZeroOrMore：addedItems）
        /// </summary>
        private bool IsRowDetailsExpanded(object item)
        {
            if (ExpandMode == DataGridExpandMode.ZeroOrOne)
                return pendingItem != null && pendingItem.Equals(item);
            return addedItems.Contains(item);
        }

        /// <summary>
        /// 展开或收起（切换）显示 row.Item 的行的二级内容，row 可以是另一个列表的行（HsDataGridEx）；
        /// ZeroOrOne 模式下展开一行会收起原来展开的行。之后发 RowDetailsExpanded，ExpandedRow 为本列表的该行
        /// </summary>
        internal void ExpandRowDetails(DataGridRow row)
        {
            if (row == null) return;
            object item = row.Item;
            // This is null when the item has no realized row in this grid, for example when the
            // row is virtualized.
            DataGridRow ownRow = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
            // A realized row decides by its current visibility. Otherwise the recorded state is
            // toggled.
            bool expand = ownRow != null ? ownRow.DetailsVisibility != Visibility.Visible : !IsRowDetailsExpanded(item);
            // A pending collapse is dropped because the state is being set explicitly now.
            removedItems.Remove(item);
            if (ExpandMode == DataGridExpandMode.ZeroOrOne)
            {
                if (expand)
                {
                    // If the previously expanded row is not realized, only the record changes. Its
                    // recycled container was cleared on unloading.
                    DataGridRow previous = pendingItem != null ? ItemContainerGenerator.ContainerFromItem(pendingItem) as DataGridRow : null;
                    if (previous != null)
                        previous.DetailsVisibility = Visibility.Collapsed;
                    pendingItem = item;
                }
                else if (pendingItem != null && pendingItem.Equals(item))
                {
                    pendingItem = null;
                }
            }
            else if (expand)
            {
                // Each item is kept only once in the expanded list.
                if (!addedItems.Contains(item))
                    addedItems.Add(item);
            }
            else
            {
                addedItems.Remove(item);
            }
            if (ownRow != null)
                ownRow.DetailsVisibility = expand ? Visibility.Visible : Visibility.Collapsed;
            // ExpandedRow is null when this grid has no realized row for the item.
            ExpandedRow = ownRow;
            OnRowDetailsExpanded(new RoutedEventArgs());
        }

        /// <summary>
        /// 行生成（或回收后重用）时按数据项设置二级内容：排队收起的收起，记为展开的展开
        /// </summary>
        private void DataGridOnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            object item = e.Row.Item;
            // Remove returns true only for an item queued for collapse, and it consumes that
            // entry.
            if (removedItems.Remove(item))
                e.Row.DetailsVisibility = Visibility.Collapsed;
            else if (IsRowDetailsExpanded(item))
                e.Row.DetailsVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 行卸下（将被回收给别的数据项）时撤销加载时按数据项设置的展开状态
        /// </summary>
        private void DataGridOnUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Containers are recycled, so without this a reused row would keep the previous item's
            // detail state.
            e.Row.ClearValue(DataGridRow.DetailsVisibilityProperty);
        }

        #endregion

        #region 闭包类

        /// <summary>
        /// 筛选弹层中条件的勾选变化后（经 Dispatcher 延后）同步全选框：全勾为选中，全不勾为未选，其余为不确定
        /// </summary>
        private sealed class FilterRefreshContext
        {
            public HsDataGrid Grid;
            public List<FilterCondition> Conditions;

            public void Apply()
            {
                ColumnFilterPanel panel = Grid.itemsAdapter;
                // The popup may have been closed or opened for another column in the meantime.
                if (panel == null || panel.CheckBox == null || panel.List == null || panel.List.ItemsSource != Conditions) return;
                int checkedCount = Conditions.Count(c => c.IsChecked);
                // This is the same three-state rule as the column manager: all, none, or mixed
                // (null). An empty list counts as all checked.
                panel.CheckBox.IsChecked = checkedCount == Conditions.Count ? true : checkedCount == 0 ? (bool?)false : null;
            }
        }

        /// <summary>
        /// 列管理器列表项的判断
        /// </summary>
        private sealed class PredicateCache
        {
            /// <summary>
            /// A single shared instance supplies the predicate used with Count.
            /// </summary>
            public static readonly PredicateCache PredicatePhost = new PredicateCache();

            public bool IsChecked(ColumnHeaderItem item)
            {
                return item.IsChecked;
            }
        }

        #endregion
    }
}
