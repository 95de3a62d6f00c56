/*
 * Wraps each bound data object in a CheckableItem whose key and text values are read by reflection
 * from the object's public properties, keeps that wrapper list (allItems) in step with the source
 * collection, and turns check changes on wrappers into checked-cache updates, display text and a
 * checked event. RefreshCheckableItems builds the whole wrapper list and swaps ItemsSource over to
 * it, while OnItemsCollectionChanged applies later adds, removes, moves, replaces and clears. Both
 * attach OnItemPropertyChanged to every wrapper they create. Row clicks set IsChecked, and that
 * change flows back through OnItemPropertyChanged. The handlers share ItemTextCache (checked
 * wrappers mapped to keys), CheckedItems, isSelectionSuspended and isAutoCheckEnabled.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace TORREBEX.WPF.Controls
{
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        #region Private Methods
        /// <summary>
        /// Acts only on IsChecked changes. It fills one HsCheckedEventArgs with the added and/or
        /// removed wrapper and key, updates the checked cache through AddChecked and
        /// RemoveCheckedItem, rebuilds the display text and then raises OnChecked.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // During a suspended bulk change in select-all or popup-search mode, per-item changes
            // are ignored, so flipping many items does not rebuild text or raise an event for each
            // one.
            if ((CanSelectAll || DropDownPopupSearchMode) && isSelectionSuspended)
                return;

            // This handler is attached to each CheckableItem wrapper when the wrapper is built, so
            // sender is cast straight to that type.
            CheckableItem obj = sender as CheckableItem;
            string key = obj.Key;
            object item = obj.Data;
            // isProcess records whether the change altered the selection. If it stays false, the
            // method releases the item and returns without updating text or raising OnChecked.
            bool isProcess = false;
            if (e.PropertyName == "IsChecked")
            {
                bool? isAdded = obj.IsChecked;
                HsCheckedEventArgs args = new HsCheckedEventArgs();
                if (SelectionModel == EnumSelectionModel.Single)// for single selection
                {
                    // In single mode the cache is expected to hold the one checked wrapper. Its
                    // first entry is captured before any add, and default (Key null) means nothing
                    // was checked.
                    KeyValuePair<CheckableItem, string> suppressObject = default(KeyValuePair<CheckableItem, string>);
                    if (ItemTextCache.Count > 0)
                        suppressObject = ItemTextCache.FirstOrDefault();
                    bool removePreCheckedItems = false;
                    // An unchecked item that passes AllowAdd() causes the previously cached
                    // wrapper to be unchecked, dropped from the cache and reported as removed.
                    if (isAdded == false && obj.AllowAdd())
                    {
                        removePreCheckedItems = true;
                        isProcess = true;
                        if (removePreCheckedItems && suppressObject.Key != null)
                        {
                            suppressObject.Key.IsChecked = false;
                            args.RemovedItem = suppressObject.Key;
                            args.RemovedKey = suppressObject.Value;
                            RemoveCheckedItem(suppressObject.Value, suppressObject.Key);
                        }
                    }
                    else if (isAdded == true)
                    {
                        // Checking the wrapper that is already cached adds nothing. Only a
                        // different wrapper is added and reported.
                        if (suppressObject.Key == null || suppressObject.Key.Equals(obj) == false)
                        {
                            AddChecked(key, obj);
                            args.AddedItem = item;
                            args.AddedKey = key;
                        }
                        isProcess = true;
                        removePreCheckedItems = true;
                    }

                    // suppressObject was captured before AddChecked, so after checking a new item
                    // the cache holds two entries. For example, with A cached, checking B leaves
                    // {A, B}, and Count > 1 unchecks and removes A, leaving only B.
                    if (removePreCheckedItems && suppressObject.Key != null && ItemTextCache.Count > 1)
                    {
                        suppressObject.Key.IsChecked = false;
                        args.RemovedItem = suppressObject.Key;
                        args.RemovedKey = suppressObject.Value;
                        RemoveCheckedItem(suppressObject.Value, suppressObject.Key);
                    }
                    else if (removePreCheckedItems && suppressObject.Key == null && CheckedItems != null && CheckedItems.Count > 0)
                    {
                        CheckedItem = CheckedItems[0];
                    }
                }
                else // for multiple selection
                {
                    // In multiple mode a checked wrapper that is already cached is first set back
                    // to unchecked with isAutoCheckEnabled off around the assignment, then
                    // removed. The next block then adds it again, so args can carry it as both
                    // removed and added.
                    if (isAdded == true)
                    {
                        if (ItemTextCache.ContainsKey(obj))
                        {
                            isAutoCheckEnabled = false;
                            obj.IsChecked = false;
                            isAutoCheckEnabled = true;
                            RemoveCheckedItem(key, obj);
                            args.RemovedItem = item;
                            args.RemovedKey = key;
                        }
                        // A wrapper is added to the cache only when it is not (or is no longer)
                        // present, so the same wrapper is never added twice.
                        if (ItemTextCache.ContainsKey(obj) == false)
                        {
                            AddChecked(key, obj);
                            args.AddedItem = item;
                            args.AddedKey = key;
                        }
                    }
                    else
                    {
                        // Unchecking a wrapper that is not in the cache changes nothing, but it
                        // still counts as processed.
                        if (ItemTextCache.ContainsKey(obj))
                        {
                            RemoveCheckedItem(key, obj);
                            args.RemovedItem = item;
                            args.RemovedKey = key;
                        }
                    }
                    // The select-all template part is looked up on first use and cached in the
                    // field. UpdateSelectAllCheckBox then brings its state in line with the items.
                    if (selectAllCheckBox == null)
                    {
                        selectAllCheckBox = GetTemplateChild("PART_SelectAllCheckBox") as HsCheckBox;
                    }
                    UpdateSelectAllCheckBox();
                    isProcess = true;
                }

                // This branch is reached only in single mode when neither case applied, for
                // example when IsChecked is false and AllowAdd() returns false. Both exits end
                // with the same DoNotEditIsCheckedDirctly(false) call.
                if (!isProcess)
                {
                    obj.DoNotEditIsCheckedDirctly(false);// allow IsChecked can be edited
                    return;
                }
                // SelectedItem follows the latest change: the wrapper when it was checked, null
                // when it was unchecked. Suspended selection leaves SelectedItem untouched.
                if (!isSelectionSuspended)
                {
                    SelectedItem = isAdded == true ? obj : null;
                }

                // The display text is rebuilt from the updated cache before OnChecked runs, so
                // handlers of the event see the new text.
                SetDisplayText(BuildDisplayText());
                obj.DoNotEditIsCheckedDirctly(false);// allow IsChecked can be edited

                OnChecked(args);
            }
        }

        /// <summary>
        /// A click anywhere on a row except its check box sets the row's wrapper. The event is
        /// marked handled on every path except when sender is not a Grid or has no CheckableItem
        /// context, so the click does not reach the base ComboBox selection handling.
        /// </summary>
        private void OnItemRowMouseDown(object sender, MouseButtonEventArgs e)
        {
            // With CanSelectItem off, the click is swallowed and nothing is checked.
            if (CanSelectItem == false)
            {
                e.Handled = true;
                return;
            }
            // Clicks whose source is a CheckBox are not toggled here and are only marked handled.
            if ((e.Source is CheckBox) == false)
            {
                Grid obj = sender as Grid;
                if (obj == null)
                {
                    return;
                }

                CheckableItem model = obj.DataContext as CheckableItem;
                if (model == null)
                {
                    return;
                }

                // Multiple mode toggles the item. Single mode always checks it, because a single
                // choice is replaced by checking another item rather than cleared by clicking it
                // again.
                model.IsChecked = SelectionModel == EnumSelectionModel.Multiple ? !model.IsChecked : true;

                if (SelectionModel == EnumSelectionModel.Single)
                {
                    IsDropDownOpen = false;// close popup
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Pulses the Radius of the template Border's effect from 0 to 1 over two seconds,
        /// reversing forever. The property path treats that effect as a BlurEffect. If the border
        /// or its effect is missing, nothing happens, and each call starts a new storyboard.
        /// </summary>
        private void StartEffectPulse(object sender, DependencyPropertyChangedEventArgs e)
        {
            Border obj = this.GetOrCreateTemplatePart<Border>("Border");
            if (obj != null && obj.Effect != null)
            {
                DoubleAnimation opacityAnimation = new DoubleAnimation
                {
                    From = 0,
                    To = 1D,
                    Duration = new Duration(TimeSpan.FromSeconds(2)),
                    AutoReverse = true,
                    RepeatBehavior = RepeatBehavior.Forever
                };

                // The target is set by object reference rather than by name, and the path reaches
                // through the Effect property into the effect's Radius.
                Storyboard.SetTarget(opacityAnimation, obj);
                Storyboard.SetTargetProperty(
                    opacityAnimation,
                    new PropertyPath("(UIElement.Effect).(BlurEffect.Radius)")
                );

                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(opacityAnimation);
                storyboard.Begin();
            }
        }

        /// <summary>
        /// Mirrors source collection changes into allItems, but only in check-label mode. Wrappers
        /// are matched to source objects by a reference comparison on Data.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (EnableCheckLabelModel == false) return;
            // For a move, each matching wrapper is taken out and reinserted at NewStartingIndex,
            // keeping its check state, and the method returns.
            if (e.Action == NotifyCollectionChangedAction.Move && e.OldItems != null)
            {
                foreach (var movedItem in e.OldItems)
                {
                    var existed = allItems.FirstOrDefault(x => x.Data == movedItem);
                    if (existed != null)
                    {
                        allItems.Remove(existed);
                        allItems.Insert(e.NewStartingIndex, existed);
                    }
                }
                return;
            }
            // A replace does not return. After its old wrappers are removed, the new items fall
            // into the add block below and are wrapped there.
            if (e.Action == NotifyCollectionChangedAction.Replace && e.OldItems != null)
            {
                foreach (var replacedItem in e.OldItems)
                {
                    var existed = allItems.FirstOrDefault(x => x.Data == replacedItem);
                    if (existed != null)
                        allItems.Remove(existed);
                }
            }
            // Each new object is wrapped with the same extraction used by RefreshCheckableItems.
            // Index restarts at 1 for every change event, and each wrapper is inserted at
            // NewStartingIndex.
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                int i = 1;
                foreach (var e0 in e.NewItems)
                {
                    // Values come from the object's public properties via reflection. Properties
                    // whose value is null are skipped below.
                    var properties = e0.GetType().GetProperties();
                    List<string> temItems = new List<string>();
                    List<string> orderedKeyItems = new List<string>();
                    List<string> tempKeys = new List<string>();
                    Dictionary<string, string> temObjs = new Dictionary<string, string>();
                    // Key, DisplayColumnNames and SearchColumnNames are comma-separated names. The
                    // "key at top" test compares the property name with the whole Key string, so
                    // only a single key name is moved to the front. For example, Key "Id" with
                    // properties Name="Alice" and Id=1 gives ["1","Alice"], and the wrapper Key
                    // becomes "1".
                    string[] primaryKeys = Key == null ? null : Key.Split(new char[] { ',' });
                    string[] displayNames = DisplayColumnNames == null ? null : DisplayColumnNames.Split(new char[] { ',' });
                    string[] temSearchNames = SearchColumnNames == null ? null : SearchColumnNames.Split(new char[] { ',' });
                    List<CheckableItem> order = new List<CheckableItem>();
                    int displayOrder = -1;
                    foreach (var p in properties)
                    {
                        // When search names are set, only those properties are read. Every non-key
                        // value joins temItems, but only values also in DisplayColumnNames (when
                        // given) go into order and temObjs. Their order field is left unset here.
                        if (temSearchNames != null && temSearchNames.Count() > 0)
                        {
                            if (SearchColumnNames != null && SearchColumnNames.Count() > 0)
                                if (temSearchNames.Contains(p.Name) == false)
                                    continue;
                            var v = p.GetValue(e0, null);
                            if (v == null) continue;
                            var temValue = v.ToString();
                            if (string.IsNullOrWhiteSpace(Key) == false && p.Name == Key)// add primary key value at top
                            {
                                temItems.Insert(0, temValue);
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                            else
                            {
                                temItems.Add(temValue);


                                if (DisplayColumnNames != null && DisplayColumnNames.Count() > 0)
                                    if (displayNames.Contains(p.Name) == false)
                                        continue;
                                order.Add(new CheckableItem { Key = temValue });
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                        }
                        else
                        {
                            // Without search names, DisplayColumnNames (when given) filters
                            // properties up front, so non-displayed properties contribute nothing.
                            if (DisplayColumnNames != null && DisplayColumnNames.Count() > 0)
                                if (displayNames.Contains(p.Name) == false)
                                    continue;
                            var v = p.GetValue(e0, null);
                            if (v == null) continue;
                            // Each property whose name appears among the comma-separated key names
                            // appends its value to orderedKeyItems, in the order the properties
                            // are enumerated.
                            if (string.IsNullOrWhiteSpace(Key) == false)
                            {
                                for (int o = 0; o < primaryKeys.Count(); o++)
                                {
                                    if (p.Name == primaryKeys[o])
                                    {
                                        var ob = p.GetValue(e0, null);
                                        string temKeyValue = ob.ToString();
                                        orderedKeyItems.Add(temKeyValue);
                                    }
                                }
                            }
                            var temValue = v.ToString();
                            if (string.IsNullOrWhiteSpace(Key) == false && p.Name == Key)// add primary key value at top
                            {
                                temItems.Insert(0, temValue);
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                            else
                            {
                                // With no Key, each value is tagged with its position in
                                // DisplayColumnNames, or with a counter from 0 when there are no
                                // display names. For example, with "Name,Code" and properties
                                // Code="A1" then Name="Alice", Code gets 1 and Name gets 0, so
                                // DisplayOrder becomes ["Alice","A1"].
                                if (string.IsNullOrEmpty(Key))
                                {
                                    if (displayNames != null)
                                    {
                                        for (int o = 0; o < displayNames.Count(); o++)
                                        {
                                            if (p.Name == displayNames[o])
                                            {
                                                displayOrder = o;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                        displayOrder++;
                                    order.Add(new CheckableItem { Key = temValue, order = displayOrder });
                                }

                                temItems.Add(temValue);
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                        }
                    }

                    // DisplayOrder is filled only when no Key is set. Otherwise it stays an empty
                    // list.
                    if (string.IsNullOrEmpty(Key))
                    {
                        tempKeys = new List<string>();
                        var ordered = order.OrderBy(x => x.order);
                        foreach (var item in ordered)
                        {
                            tempKeys.Add(item.Key);
                        }
                    }

                    // The wrapper's Key is the first collected value: the key property's value if
                    // one was found, otherwise the first kept value. If no property produced a
                    // value, an exception is thrown and the rest of the batch is not wrapped.
                    if (temItems.Count() > 0)
                    {
                        CheckableItem ae = new CheckableItem { Data = e0, IsChecked = false, JoinedKeyValues = temItems, PrimaryKeyMember = temObjs, Key = temItems[0], DisplayOrder = tempKeys, OrderedKeyValues = orderedKeyItems, Index = i };
                        i++;
                        ae.PropertyChanged += OnItemPropertyChanged;
                        allItems.Insert(e.NewStartingIndex, ae);
                    }
                    else
                        throw new InvalidOperationException("Primary Key name or binding column name or display name of HsComboBox is not correct!");
                }

                // The item template is built once, on the first batch that arrives before a
                // template factory exists.
                if (EnableCheckLabelModel && templateFactory == null)
                    BuildItemTemplate();
            }
            else if (e.OldItems != null && e.OldItems.Count > 0)
            {
                // Removed objects lose their wrappers. Only when IsClearText is set is the
                // wrapper's check also cleared. In single mode, a removed item that was checked
                // also empties the editable text.
                foreach (var delItem in e.OldItems)
                {
                    var existed = allItems.FirstOrDefault(x => x.Data == delItem);
                    if (existed != null)
                    {
                        allItems.Remove(existed);
                        if (IsClearText == false)
                            continue;
                        if (SelectionModel == EnumSelectionModel.Multiple)
                            existed.IsChecked = false;
                        else if (SelectionModel == EnumSelectionModel.Single)
                        {
                            if (existed.IsChecked)
                            {
                                existed.IsChecked = false;
                                if (editableTextBox != null)
                                    editableTextBox.Text = string.Empty;
                            }
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)//Clear()
            {
                // A Reset with no item lists, as raised by Clear, wipes the wrappers, the checked
                // cache, CheckedItem, CheckedItems and the edited flag. It also clears the inner
                // text in strict search mode and unchecks select-all.
                if (e.OldItems == null && e.NewItems == null)
                {
                    if (allItems != null)
                    {
                        allItems.Clear();
                        ItemTextCache.Clear();
                        CheckedItem = null;
                        IsTextEdited = false;
                        CheckedItems.Clear();
                        if (TextSearchModel == EnumTextSearchModel.Strict)
                            InnerText = "";
                        if (selectAllCheckBox != null)
                        {
                            selectAllCheckBox.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the editable box and selects its text when the option is on. If the box is
        /// already focused with all its text selected, the selection is left alone.
        /// </summary>
        private void SelectAllTextOnFocus()
        {
            if (SelectAllOnFocus && editableTextBox != null)
            {
                if ((editableTextBox.IsFocused == false) || (editableTextBox.SelectedText != editableTextBox.Text))
                {
                    editableTextBox.Focus();
                    editableTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Rebuilds allItems from the bound source and makes allItems the ItemsSource. It runs only
        /// in check-label mode once the control is initialized and loaded.
        /// </summary>
        private void RefreshCheckableItems()
        {
            if (EnableCheckLabelModel == false) return;
            if (base.ItemsSource == null)
                return;
            if (this.IsInitialized == false || isLoaded == false)
                return;
            // After the swap at the end, ItemsSource is allItems itself, so later calls skip the
            // rebuild and only restore the checked state below.
            if (base.ItemsSource.Equals(allItems) == false)
            {
                allItems.Clear();
                IEnumerator items = base.ItemsSource.GetEnumerator();
                string[] displayNames = DisplayColumnNames == null ? null : DisplayColumnNames.Split(new char[] { ',' });
                string[] temSearchNames = SearchColumnNames == null ? null : SearchColumnNames.Split(new char[] { ',' });
                string[] primaryKeys = Key == null ? null : Key.Split(new char[] { ',' });
                int i = 1;
                // Null entries are skipped, and Index counts from 1 across the whole source. The
                // per-property extraction matches the one in OnItemsCollectionChanged.
                while (items.MoveNext())
                {
                    if (items.Current == null)
                        continue;

                    var properties = items.Current.GetType().GetProperties();
                    List<string> temItems = new List<string>();
                    List<string> orderedKeyItems = new List<string>();
                    List<string> tempKeys = new List<string>();
                    Dictionary<string, string> temObjs = new Dictionary<string, string>();

                    List<CheckableItem> order = new List<CheckableItem>();
                    int displayOrder = -1;

                    foreach (var p in properties)
                    {
                        if (temSearchNames != null && temSearchNames.Count() > 0)
                        {
                            if (SearchColumnNames != null && SearchColumnNames.Count() > 0)
                                if (temSearchNames.Contains(p.Name) == false)
                                    continue;
                            var v = p.GetValue(items.Current, null);
                            if (v == null) continue;
                            var temValue = v.ToString();
                            if (string.IsNullOrWhiteSpace(Key) == false && p.Name == Key)// add primary key value at top
                            {
                                temItems.Insert(0, temValue);
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                            else
                            {
                                temItems.Add(temValue);


                                if (DisplayColumnNames != null && DisplayColumnNames.Count() > 0)
                                    if (displayNames.Contains(p.Name) == false)
                                        continue;
                                order.Add(new CheckableItem { Key = temValue });
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                        }
                        else
                        {
                            if (DisplayColumnNames != null && DisplayColumnNames.Count() > 0)
                                if (displayNames.Contains(p.Name) == false)
                                    continue;
                            var v = p.GetValue(items.Current, null);
                            if (v == null) continue;
                            if (string.IsNullOrWhiteSpace(Key) == false)
                            {
                                for (int o = 0; o < primaryKeys.Count(); o++)
                                {
                                    if (p.Name == primaryKeys[o])
                                    {
                                        var ob = p.GetValue(items.Current, null);
                                        string temKeyValue = ob.ToString();
                                        orderedKeyItems.Add(temKeyValue);
                                    }
                                }
                            }
                            var temValue = v.ToString();
                            if (string.IsNullOrWhiteSpace(Key) == false && p.Name == Key)// add primary key value at top
                            {
                                temItems.Insert(0, temValue);
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(Key))
                                {
                                    if (displayNames != null)
                                    {
                                        for (int o = 0; o < displayNames.Count(); o++)
                                        {
                                            if (p.Name == displayNames[o])
                                            {
                                                displayOrder = o;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                        displayOrder++;
                                    order.Add(new CheckableItem { Key = temValue, order = displayOrder });
                                }
                                temItems.Add(temValue);
                                if (temObjs.ContainsKey(p.Name) == false)
                                {
                                    temObjs.Add(p.Name, temValue);
                                }
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(Key))
                    {
                        tempKeys = new List<string>();
                        var ordered = order.OrderBy(x => x.order);
                        foreach (var item in ordered)
                        {
                            tempKeys.Add(item.Key);
                        }
                    }
                    if (temItems.Count() > 0)
                    {
                        CheckableItem ae = new CheckableItem { Data = items.Current, IsChecked = false, JoinedKeyValues = temItems, PrimaryKeyMember = temObjs, Key = temItems[0], DisplayOrder = tempKeys, OrderedKeyValues = orderedKeyItems, Index = i };
                        i++;
                        ae.PropertyChanged += OnItemPropertyChanged;
                        allItems.Add(ae);
                    }
                    else
                        throw new InvalidOperationException("Primary Key name or binding column name or display name of HsComboBox is not correct!");
                }

                // In multiple mode, the current IsSelectAll state is applied before the new
                // wrappers become the source.
                if (SelectionModel == EnumSelectionModel.Multiple)
                    OnCheckAllChanged(this.IsSelectAll);
                base.ItemsSource = allItems;
                if (EnableCheckLabelModel)
                    BuildItemTemplate();
                // itemsView holds the default collection view over the new wrapper list.
                itemsView = CollectionViewSource.GetDefaultView(allItems);
            }
            // When select-all is on and items are already checked, the stored check state is not
            // reapplied. Otherwise CheckedItems and then CheckedItem are pushed back onto the
            // fresh wrappers.
            if (CheckedItems != null && IsSelectAll == true && CheckedItems.Count > 0) return;
            SetCheckedItemsFromList(CheckedItems);
            NotifyCheckedItem(CheckedItem);

        }

        /// <summary>
        /// Returns the width and height the text would take with the control's font family, style,
        /// weight, stretch and size in the current culture, laid out left to right. The brush does
        /// not affect the size.
        /// </summary>
        private Size MeasureText(string text)
        {
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Brushes.Black);
            return new Size(ft.Width, ft.Height);
        }
        #endregion
    }
}
