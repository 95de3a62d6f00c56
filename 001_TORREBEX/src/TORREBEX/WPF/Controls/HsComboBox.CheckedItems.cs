/*
 * Manages the checkable items of the combo box. It builds a grid item template with an optional
 * check box column and one text column per display column. It keeps two stores in step:
 * CheckedItems, the list of checked data objects, and ItemTextCache, a dictionary from
 * CheckableItem wrappers to their text. Single changes go through NotifyCheckedItem or
 * SetCheckedItemsFromList into SyncCheckedItems, which rewrites the IsChecked flags of the
 * wrappers in allItems. AddChecked, RemoveCheckedItem and OnCheckAllChanged edit the cache and the
 * list together. The shared flags isSelectionSuspended and isHandlingKey make SyncCheckedItems
 * return early during bulk or programmatic changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        /// <summary>
        /// Generates combbox items.
        /// </summary>
        private void BuildItemTemplate()
        {
            // The template is rebuilt only in check-label mode; otherwise ItemTemplate is left
            // untouched.
            if (EnableCheckLabelModel)
            {
                var targetAry = GetDisplayColumns();
                // With no display columns it returns before templateFactory is replaced, so any
                // earlier template stays in place.
                if (targetAry == null || targetAry.Count() <= 0) return;
                
                templateFactory = new FrameworkElementFactory(typeof(Grid));
                // A Transparent brush, unlike a null background, makes the empty parts of the row
                // hit-testable, so a click anywhere on the row reaches the handler below.
                templateFactory.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
                // Tag binds to Key when it is set, else to the first display column; for example,
                // DisplayColumnNames "Code,Name" with no Key binds Tag to "Code".
                var tagBd = new Binding(string.IsNullOrWhiteSpace(Key) ? targetAry[0] : Key);
                templateFactory.SetBinding(FrameworkElement.TagProperty, tagBd);
                templateFactory.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnItemRowMouseDown));

                // In multiple mode column 0 holds the check box and every text column moves one
                // place right.
                if (IsMultipleSelectionMode())
                {
                    FrameworkElementFactory columnZero = new FrameworkElementFactory(typeof(ColumnDefinition));
                    columnZero.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Auto));
                    templateFactory.AppendChild(columnZero);

                    FrameworkElementFactory checkBox = new FrameworkElementFactory(typeof(HsCheckBox));
                    // The check box takes clicks only while this control's CanSelectItem is true.
                    checkBox.SetBinding(UIElement.IsHitTestVisibleProperty, new Binding() { Source = this, Path = new PropertyPath("CanSelectItem") });
                    checkBox.SetValue(FrameworkElement.MarginProperty, ItemMargin);
                    checkBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    // Two-way binding writes a click straight back to the item's IsChecked.
                    checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
                    checkBox.SetBinding(FrameworkElement.TagProperty, tagBd);
                    // Not focusable, so keyboard focus stays with the combo box while items are
                    // ticked.
                    checkBox.SetValue(UIElement.FocusableProperty, false);
                    checkBox.SetValue(Grid.ColumnProperty, 0);
                    if (CheckBoxStyle != null)
                        checkBox.SetValue(FrameworkElement.StyleProperty, CheckBoxStyle);

                    templateFactory.AppendChild(checkBox);
                }

                // Equal share per column: with 3 columns, 1/3 is rounded to 0.33 and later used as
                // a star weight.
                var autoRateY = Math.Round((1.0 / targetAry.Count()), 2);

                // Shared widths are computed only when there is more than one column and
                // IsSameWidth is on.
                if (targetAry.Count() > 1 && IsSameWidth)
                    TryBuildColumnWidths();

                for (var i = 0; i < targetAry.Count(); i++)
                {
                    var item = targetAry[i];

                    FrameworkElementFactory column = new FrameworkElementFactory(typeof(ColumnDefinition));

                    // Width order: a pixel width from ColumnWidths for this index, else a star
                    // share when content is unified, else Auto.
                    if (ColumnWidths != null && ColumnWidths.Count > i)
                        column.SetValue(ColumnDefinition.WidthProperty, new GridLength(ColumnWidths[i], GridUnitType.Pixel));
                    else if (IsItemContentUnifiedAlign)
                        column.SetValue(ColumnDefinition.WidthProperty, new GridLength(autoRateY, GridUnitType.Star));
                    else if (!IsItemContentUnifiedAlign)
                        column.SetValue(ColumnDefinition.WidthProperty, new GridLength(autoRateY, GridUnitType.Auto));
                    templateFactory.AppendChild(column);

                    FrameworkElementFactory columnText = new FrameworkElementFactory(typeof(TextBlock));

                    // The path goes through Data, so each column shows one property of the wrapped
                    // data object.
                    columnText.SetBinding(TextBlock.TextProperty, new Binding("Data." + item));
                    // Matches the column shift made when the check box occupies column 0.
                    columnText.SetValue(Grid.ColumnProperty, IsMultipleSelectionMode() ? i + 1 : i);
                    columnText.SetValue(FrameworkElement.NameProperty, "COMBOX_COLUMN_" + i);

                    // The lower-case columnWidths is keyed by column name and sets a fixed width
                    // on the TextBlock only when IsSameWidth is on.
                    if (columnWidths != null && columnText != null && columnWidths.Count() > 0 && targetAry.Count() > 0 && IsSameWidth)
                    {
                        columnText.SetValue(WidthProperty, columnWidths[item]);
                    }


                    // Multiple mode uses a fixed margin with no right gap next to the check box;
                    // single mode takes ItemMargin.
                    var margin = new Thickness(5, 5, 0, 5);
                    if (!IsMultipleSelectionMode()) margin = ItemMargin;
                    columnText.SetValue(FrameworkElement.MarginProperty, margin);
                    columnText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    columnText.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);

                    templateFactory.AppendChild(columnText);
                }

                templateFactory.Name = "TemplatePresenter";

                DataTemplate dataTemplate = new DataTemplate() { 
                    VisualTree = templateFactory
                };

                // Assigning ItemTemplate applies the new grid to every item.
                ItemTemplate = dataTemplate;
            }
        }

        /// <summary>
        /// Column order: the explicit comma list first, else the property names of the first item's
        /// Data; null when check-label mode is off or there are no items to inspect.
        /// </summary>
        private string[] GetDisplayColumns()
        {
            if (!EnableCheckLabelModel)
                return null;

            if (!string.IsNullOrWhiteSpace(DisplayColumnNames))
                return DisplayColumnNames.Split(',');

            if (allItems == null || allItems.Count == 0)
                return null;

            // Only the runtime type of the first item's Data is inspected, so items of other types
            // are expected to share those property names.
            var properties = allItems[0].Data.GetType().GetProperties();
            return properties.Select(xx => xx.Name).ToArray();
        }

        /// <summary>
        /// Forces the checked item.
        /// </summary>
        internal void SetCheckedItemsFromList(IList list)
        {
            // 强制设置选中项
            if (CheckedItems == null)
                CheckedItems = new List<object>();

            // Only list[0] becomes CheckedItem; a null or empty list leaves CheckedItem as it was,
            // and SyncCheckedItems runs in both cases.
            if (list == null || list.Count == 0)
            {
            }
            else
                CheckedItem = list[0];
            SyncCheckedItems();
        }

        /// <summary>
        /// Notifies the checked item.
        /// </summary>
        internal void NotifyCheckedItem(object item)
        {
            // checkbox连带响应 针对multie 和single 分开响应
            isReady = true;

            if (CheckedItems == null)
                CheckedItems = new List<object>();

            // Single mode replaces the list with the item, or empties it when the item is null.
            if (SelectionModel == EnumSelectionModel.Single)
            {
                CheckedItems.Clear();

                if (item != null)
                    CheckedItems.Add(item);
            }
            else
            {
                // Multiple mode appends the item without duplicates and ignores null.
                if (item != null)
                    if (!CheckedItems.Contains(item))
                        CheckedItems.Add(item);
            }

            SyncCheckedItems();
        }

        private void SyncCheckedItems()
        {
            // Bulk operations and key handling set these flags so the flags they change are not
            // rewritten here.
            if (isSelectionSuspended || isHandlingKey)
                return;

            List<CheckableItem> willRemoveItems = new List<CheckableItem>();

            // Pass one: collect cached wrappers whose Data is no longer checked, or all of them
            // when the list is null or empty.
            foreach (var item in ItemTextCache)
            {
                if (CheckedItems == null || CheckedItems.Count == 0 || (!CheckedItems.Contains(item.Key.Data)))
                {
                    willRemoveItems.Add(item.Key);
                }
            }

            // Flags are cleared only after the dictionary has been fully enumerated.
            foreach (var item in willRemoveItems)
                item.IsChecked = false;

            if (CheckedItems == null)
                return;

            // Pass two: data that is checked but not yet in the cache gets its wrapper in allItems
            // ticked.
            foreach (var item in CheckedItems)
            {
                if (ItemTextCache.Any(kv => Equals(kv.Key.Data, item)))
                    continue;

                CheckableItem modelHsCheckBox = null;
                if (IsUseParallelLinq)
                {
                    var itemsParallel = allItems.AsParallel();
                    // A wrapper with null Data is compared as a fixed string, so it can only match
                    // a checked entry equal to that string.
                    modelHsCheckBox = itemsParallel.FirstOrDefault(i => Equals(i.Data ?? "IItemsSource.Empty", item));
                }
                else
                {
                    modelHsCheckBox = allItems.FirstOrDefault(i => Equals(i.Data ?? "IItemsSource.Empty", item));
                }

                // Checked data with no wrapper in allItems stays in CheckedItems but ticks
                // nothing.
                if (modelHsCheckBox == null)
                {
                    continue;
                }

                modelHsCheckBox.IsChecked = true;
            }
        }

        /// <summary>
        /// Toggles the look less template.
        /// </summary>
        internal void ApplyVirtualization(bool apply)
        {
            // In the designer nothing is swapped or changed.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            ControlTemplate swapTemplate = null;
            if (apply)
            {
                swapTemplate = FindResource("HsComboBoxRecycleTemplate") as ControlTemplate;
                // Virtualization is switched on only when IsVirtualizationed is true, but the
                // recycling mode and panel are set either way.
                SetValue(ScrollViewer.CanContentScrollProperty, IsVirtualizationed);
                SetValue(VirtualizingStackPanel.IsVirtualizingProperty, IsVirtualizationed);
                SetValue(VirtualizingStackPanel.VirtualizationModeProperty, VirtualizationMode.Recycling);
                ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(VirtualizingStackPanel)));

                isLoaded = true;
                // isLoaded is set before RefreshCheckableItems runs.
                RefreshCheckableItems();
            }
            else
            {
                swapTemplate = FindResource("HsComboBoxNormalTemplate") as ControlTemplate;
                isLoaded = false;
            }

            // A missing resource leaves the template unchanged, though the properties above have
            // already been set.
            if (swapTemplate == null) return;
            // The template is swapped only when one is already present and it differs.
            if (Template != null)
                if (!Template.Equals(swapTemplate)) Template = swapTemplate;
        }

        /// <summary>
        /// Puts arg at the end of the check order: an already cached wrapper is removed first, then
        /// re-added with the next sort index, so its Data also moves to the end of CheckedItems.
        /// </summary>
        private void AddChecked(string item, CheckableItem arg)
        {
            if (CheckedItems == null) CheckedItems = new List<object>();
            if (ItemTextCache == null) return;

            if (ItemTextCache.ContainsKey(arg))
            {
                // This unticks the wrapper; nothing in this method ticks it again.
                arg.IsChecked = false;
                CheckedItems.Remove(arg.Data);
                ItemTextCache.Remove(arg);
            }

            // Next index is the highest in the cache plus one; with indices 1, 2 and 5 the new one
            // gets 6, and an empty cache gives 1.
            int newSort = 1;
            if (ItemTextCache.Count > 0)
                newSort = ItemTextCache.Max(i => i.Key.SortIndex) + 1;

            arg.SetSortIndex(newSort);
            ItemTextCache.Add(arg, item);
            if (!CheckedItems.Contains(arg.Data))
            {
                CheckedItems.Add(arg.Data);
            }
        }

        /// <summary>
        /// Datagrids the cache checkeditems.
        /// </summary>
        private void RegisterCheckItem(string item, CheckableItem arg)
        {
            // Dictionary.Add throws if arg is already a key; OnCheckAllChanged checks ContainsKey
            // before calling this, and no sort index is assigned here.
            if (ItemTextCache.Count == 0)
                ItemTextCache.Clear();
            ItemTextCache.Add(arg, item);
        }

        /// <summary>
        /// Datagrids the remove checkeditems.
        /// </summary>
        private void RemoveCheckedItem(string item, CheckableItem arg)
        {
            if (ItemTextCache == null) return;

            if (ItemTextCache.ContainsKey(arg)) ItemTextCache.Remove(arg);

            // After removal CheckedItem moves to the first remaining entry.
            if (CheckedItems != null && CheckedItems.Contains(arg.Data)) CheckedItems.Remove(arg.Data);
            if (CheckedItems != null && CheckedItems.Count > 0)
            {
                // While isHandlingKey is set SyncCheckedItems returns early, so this reassignment
                // does not rewrite flags.
                isHandlingKey = true;
                CheckedItem = CheckedItems[0];
                isHandlingKey = false;
            }
            else if (!IsOnDatagrid)
            {
                // With nothing left, CheckedItem is cleared except on a data grid, where the
                // previous value stays.
                CheckedItem = null;
            }
        }

        private void RemoveFromCheckedKeys(CheckableItem checkItem)
        {
            // Removing a missing key is a no-op; IsChecked and CheckedItem are left to the caller.
            ItemTextCache.Remove(checkItem);
            if (CheckedItems != null && CheckedItems.Contains(checkItem.Data)) CheckedItems.Remove(checkItem.Data);
        }

        /// <summary>
        /// Clears the checked item cache.
        /// </summary>
        public void ClearCheckedItemCache()
        {
            // With no cache, CheckedItems and CheckedItem are left untouched as well.
            if (ItemTextCache == null) return;

            ItemTextCache.Clear();
            if (CheckedItems != null)
                CheckedItems.Clear();

            CheckedItem = null;
        }

        /// <summary>
        /// 设置text 内容
        /// </summary>
        internal void SetEditText(string value)
        {
            if (editableTextBox == null) return;

            // Only an actual change rewrites the text and resets the filter and caret.
            if (!editableTextBox.Text.Equals(value))
            {
                editableTextBox.Text = value;

                ResetFilterAndCaret();
            }
        }

        internal void SetItemsSource(IEnumerable newSource)
        {
            base.ItemsSource = newSource;
            if (newSource is INotifyCollectionChanged)
            {
                var collection = newSource as INotifyCollectionChanged;
                // Removing before adding keeps exactly one handler when the same collection is
                // assigned again.
                collection.CollectionChanged -= OnItemsCollectionChanged;
                collection.CollectionChanged += OnItemsCollectionChanged;
            }
        }

        private void RefreshSearchText()
        {
            // && binds tighter than ||, so Strict mode alone qualifies while Mix also needs a
            // non-empty cache; IsClearText must be on as well.
            if (TextSearchModel == EnumTextSearchModel.Strict || TextSearchModel == EnumTextSearchModel.Mix &&
                (ItemTextCache != null && ItemTextCache.Count > 0)) // 这个清除之前的文本输入
                if (IsClearText)
                    SetDisplayText(BuildDisplayText());

            ResetFilterAndCaret();
        }

        private void SetDisplayText(string text)
        {
            if (editableTextBox == null) return;
            // Tag is true only while the text is written from code and false afterwards.
            editableTextBox.Tag = true;
            // With everything selected and simplified display on, a fixed label replaces the list
            // of names.
            if (IsSelectAll != null && IsSelectAll.Value && IsSimplifyShow)
            {
                editableTextBox.Text = "已选择项";
            }
            else
                editableTextBox.Text = text;

            IsTextEdited = false;
            editableTextBox.Tag = false;
            // Caret goes to 0 when IsCaretLeft, else past the last character.
            if (IsCaretAutoChanged) editableTextBox.SelectionStart = IsCaretLeft ? 0 : editableTextBox.Text.Length;
            if (SearchTextBox != null)
            {
                if (SearchTextBox.IsKeyboardFocused)
                {
                    if (IsCaretLeft) editableTextBox.ScrollToHome();
                    else editableTextBox.ScrollToEnd();
                }
            }
        }

        private void SetItemChecked(CheckableItem checkItem, bool value)
        {
            // Notifications are suppressed only when the flag really changes.
            if (checkItem.IsChecked != value)
            {
                checkItem.SetSuppressNotify(true);
                checkItem.IsChecked = value;
            }
        }

        private T GetOrCreateTemplatePart<T>(string name)
            where T : FrameworkElement, new()
        {
            // Callers always get an instance; the fallback one is not part of the visual tree.
            var ctrl = GetTemplateChild(name) as T;
            if (ctrl == null)
            {
                ctrl = new T();
            }

            return ctrl;
        }

        /// <summary>
        /// True when any element of inputs1 appears in inputs2; fuzzy matching lower-cases both
        /// sides, so ["A","b"] against ["B"] is false when exact and true when fuzzy.
        /// </summary>
        private bool ContainsAnyItem(string[] inputs1, string[] inputs2)
        {
            // 比较数据源是否在输入的源中包含或部分包含
            if (inputs1 == null || inputs2 == null || inputs1.Length == 0 || inputs2.Length == 0)
                return false;

            if (!CanFuzzyMatch)
            {
                // 需要完全匹配
                foreach (var source in inputs1)
                {
                    if (inputs2.Contains(source))
                        return true;
                }
            }
            else //宽泛匹配
            {
                var list = new List<string>();
                foreach (var source in inputs2)
                {
                    list.Add(source.ToLower());
                }
                foreach (var source in inputs1)
                {
                    if (list.Contains(source.ToLower()))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same result as ContainsAnyItem; the exact branch copies inputs2 to a list for each
        /// element and compares with string.Equals.
        /// </summary>
        private bool ContainsAnyItemViaList(string[] inputs1, string[] inputs2)
        {
            // 比较数据源是否在输入的源中包含或部分包含
            if (inputs1 == null || inputs2 == null || inputs1.Length == 0 || inputs2.Length == 0)
                return false;

            if (!CanFuzzyMatch)
            {
                // 需要完全匹配
                foreach (var item in inputs1)
                {
                    var flag = false;
                    inputs2.ToList().ForEach(x => { if (x.Equals(item)) flag = true; });
                    if (flag) 
                        return true;
                }
            }
            else //宽泛匹配
            {
                var list = new List<string>();
                foreach (var source in inputs2)
                {
                    list.Add(source.ToLower());
                }
                foreach (var source in inputs1)
                {
                    if (list.Contains(source.ToLower()))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checkeds all.
        /// </summary>
        private void CheckAllItems(bool? check)
        {
            // Only IsChecked flags change here: no cache, list or event updates, and a null check
            // changes nothing.
            isSelectionSuspended = true;

            // 全选与不全选
            if (check != null && Convert.ToBoolean(check) == true && allItems != null)
            {
                foreach (var item in allItems)
                {
                    if (item.IsChecked != true)
                    {
                        item.IsChecked = true;
                    }
                }
            }
            else if (check != null && Convert.ToBoolean(check) == false && allItems != null)
            {
                foreach (var item in allItems)
                {
                    if (item.IsChecked == true)
                    {
                        item.IsChecked = false;
                    }
                }
            }

            isSelectionSuspended = false;

        }

        /// <summary>
        /// Called when [checked all].
        /// </summary>
        private void OnCheckAllChanged(bool? check)
        {
            // checkAllGuard blocks re-entry while it is set.
            if (checkAllGuard)
                return;

            if (Convert.ToBoolean(check) == true)
            {
                // For check-all, a handler of the custom event can mark it Handled to cancel the
                // default behaviour.
                var eventArg = new RoutedEventArgs();
                OnCustomCheckedAll(eventArg);
                if (eventArg.Handled) return;
            }

            isSelectionSuspended = true;

            // 全选与不全选
            if (check != null && Convert.ToBoolean(check) == true && allItems != null)
            {
                List<CheckableItem> addedItems = new List<CheckableItem>();
                Dictionary<object, int> addedItemToIndex = new Dictionary<object, int>();
                int index = 0;
                foreach (var item in allItems)
                {
                    // Only items the current view filter accepts are checked; each item it
                    // evaluates also has notifications re-enabled.
                    if (itemsView?.Filter != null)
                    {
                        var b = itemsView.Filter(item);
                        item.SetSuppressNotify(false);
                        if (!b)
                            continue;
                    }

                    item.IsChecked = true;
                    // Items already cached are ticked but not registered again.
                    if (ItemTextCache.ContainsKey(item))
                        continue;

                    // Keyed by Data so duplicate data values are added to CheckedItems only once.
                    if (item.Data != null && !addedItemToIndex.ContainsKey(item.Data))
                        addedItemToIndex.Add(item.Data, index);
                    index++;
                    RegisterCheckItem(item.Key, item);
                    addedItems.Add(item);
                }

                if (CheckedItems == null)
                    CheckedItems = new List<object>();

                // A dictionary of existing entries gives fast lookups instead of scanning the list
                // for each added item.
                var checkedDicForContainsCompare = new Dictionary<object, int>();
                foreach (var checkedItem in CheckedItems)
                {
                    if (checkedItem != null)
                        checkedDicForContainsCompare.Add(checkedItem, 0);
                }
                foreach (var addedItem in addedItemToIndex.Keys)
                {
                    if (addedItem != null && !checkedDicForContainsCompare.ContainsKey(addedItem))
                    {
                        CheckedItems.Add(addedItem);
                    }
                }

                if (addedItems.Count > 0)
                {
                    // The event reports only the first newly added item.
                    var eventArgs = new HsCheckedEventArgs
                    {
                        AddedItem = addedItems[0].Data,
                        AddedKey = addedItems[0].Key,
                    };
                    OnChecked(eventArgs);
                }

                if (CheckedItems != null && CheckedItems.Count != 0)
                    CheckedItem = CheckedItems[0];

                SetDisplayText(BuildDisplayText());
            }
            else if (check != null && Convert.ToBoolean(check) == false && allItems != null)
            {
                List<CheckableItem> removedItems = new List<CheckableItem>();
                // Clearing ignores the filter: every item is unticked and any cached one is
                // removed from both stores.
                foreach (var item in allItems)
                {
                    item.IsChecked = false;
                    if (ItemTextCache.ContainsKey(item))
                    {
                        removedItems.Add(item);
                        RemoveFromCheckedKeys(item);
                    }
                }

                // The edit text is kept while a label is being cleared.
                if (!isClearingLabel)
                {
                    SetEditText("");
                }

                // Checked data without a wrapper in allItems stays in the list, and CheckedItem
                // then keeps its value.
                if (CheckedItems != null && CheckedItems.Count == 0)
                    CheckedItem = null;

                if (removedItems.Count > 0)
                {
                    // The removal is reported with the AddedItem and AddedKey fields, holding the
                    // first removed item.
                    var eventArgs = new HsCheckedEventArgs
                    {
                        AddedItem = removedItems[0].Data,
                        AddedKey = removedItems[0].Key,
                    };
                    OnChecked(eventArgs);
                }
            }

            isSelectionSuspended = false;

        }
    }
}
