/*
 * Handles checking and unchecking all items of a checkable combo box, and the other helpers the
 * control needs around that. ApplyCheckAll decides which way to go from the tri-state of the
 * filtered view, changes each item's IsChecked and its ItemTextCache registration, and merges the
 * Data values into CheckedItems. It then raises one Checked event and refreshes IsSelectAll and
 * the display text. ComputeSelectAllState judges all items and ComputeViewSelectState judges only
 * the visible items; both return true for all checked, false for none and null for some. The
 * remaining members reset the filter when the popup closes, compare text with OriginalValue, start
 * validation, rebuild the items, delete a row's item and copy validation errors from the inner
 * text boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace TORREBEX.WPF.Controls
{
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        #region Checked操作
        /// <summary>
        /// The direction comes from ComputeViewSelectState, not from the isChecked argument: if the
        /// view is not fully checked, every visible item is checked; otherwise checked items are
        /// unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyCheckAll(bool? isChecked)
        {
            // Returns before isSelectionSuspended is set, so the flag keeps its earlier value.
            if (checkAllGuard)
                return;

            // Set for the whole method so selection handlers skip work while items are changed in
            // bulk; it is cleared again on every exit.
            isSelectionSuspended = true;

            // A partly checked view (null) counts as not all checked, so it gets completed rather
            // than cleared.
            if (ComputeViewSelectState() != true)//CheckAll
            {
                RoutedEventArgs e = new RoutedEventArgs();
                // A handler of the custom check-all event can set Handled to cancel the bulk
                // check. Suspension is lifted here because the normal exit at the end is skipped.
                OnCustomCheckedAll(e);
                if (e.Handled)
                {
                    isSelectionSuspended = false;
                    return;
                }

                if (itemsView != null)
                {
                    List<CheckableItem> checkedLogModels = new List<CheckableItem>();

                    Dictionary<object, int> newlyCheckedData = new Dictionary<object, int>();
                    int order = 0;
                    // Enumerates only items that pass the current filter, so during a search just
                    // the matches get checked.
                    foreach (CheckableItem item in itemsView as ListCollectionView)
                    {
                        item.IsChecked = true;

                        // Items already in ItemTextCache are treated as registered, so they are
                        // neither registered nor reported a second time.
                        if (!ItemTextCache.ContainsKey(item))
                        {
                            // newlyCheckedData keeps each distinct non-null Data once, while order
                            // counts every newly registered item.
                            if (item.Data != null && !newlyCheckedData.ContainsKey(item.Data))
                                newlyCheckedData.Add(item.Data, order);//添加
                            order++;

                            RegisterCheckItem(item.Key, item);
                            checkedLogModels.Add(item);
                        }
                    }

                    if (CheckedItems == null)
                    {
                        CheckedItems = new List<object>();
                        CheckedItems.Clear();
                    }

                    // Holds the existing CheckedItems as keys so the duplicate test below is a
                    // lookup; only the keys matter.
                    Dictionary<object, int> checkedData = new Dictionary<object, int>();
                    foreach (var x in CheckedItems)
                    {
                        if (x != null)
                            checkedData.Add(x, 0);
                    }

                    // Adds only data not already present. For example, CheckedItems [A] with newly
                    // checked A and B becomes [A, B].
                    foreach (var i in newlyCheckedData.Keys)
                    {
                        if (i != null && !checkedData.ContainsKey(i))
                        {
                            CheckedItems.Add(i);
                        }
                    }


                    // Only the first newly checked item is reported, in a single Checked event,
                    // however many items were checked.
                    if (checkedLogModels.Count > 0)
                    {
                        HsCheckedEventArgs ee = new HsCheckedEventArgs();
                        ee.AddedItem = checkedLogModels[0].Data;
                        ee.AddedKey = checkedLogModels[0].Key;
                        OnChecked(ee);
                    }

                    if (CheckedItems != null && CheckedItems.Count != 0)
                        CheckedItem = CheckedItems[0];
                }
                if (SearchTextBox != null)
                {
                    // After a successful check the header box shows true, unless there is no view
                    // or the view is empty; then it falls back to the computed state.
                    if (itemsView == null || (itemsView as ListCollectionView).Count == 0)
                        selectAllCheckBox.IsChecked = ComputeViewSelectState();
                    else
                        selectAllCheckBox.IsChecked = true;
                }
            }
            else
            {
                if (itemsView != null)
                {
                    List<CheckableItem> checkedLogModels = new List<CheckableItem>();
                    // If the view shows as many items as are checked, the loop runs over allItems
                    // and also unchecks items hidden by the filter. For example, with 3 visible
                    // and 3 checked out of 10, all 10 are cleared; otherwise only the visible
                    // checked items are.
                    if ((itemsView as ListCollectionView).Count == CheckedItems.Count)
                    {
                        foreach (var r in allItems)
                        {
                            r.IsChecked = false;
                            // Only items registered in ItemTextCache are removed from the keys and
                            // counted for the event.
                            if (ItemTextCache.ContainsKey(r))
                            {
                                checkedLogModels.Add(r);
                                RemoveFromCheckedKeys(r);
                            }
                        }
                    }
                    else
                    {
                        foreach (CheckableItem item in itemsView as ListCollectionView)
                        {
                            if (!item.IsChecked)
                                continue;
                            item.IsChecked = false;
                            if (ItemTextCache.ContainsKey(item))
                            {
                                checkedLogModels.Add(item);
                                RemoveFromCheckedKeys(item);
                            }
                        }
                    }

                    // CheckedItem is reset only once nothing remains checked.
                    if (CheckedItems != null && CheckedItems.Count == 0)
                        CheckedItem = null;

                    if (checkedLogModels.Count > 0)
                    {
                        HsCheckedEventArgs ee = new HsCheckedEventArgs();
                        // Unchecking reuses the AddedItem and AddedKey fields to carry the first
                        // unchecked item.
                        ee.AddedItem = checkedLogModels[0].Data;
                        ee.AddedKey = checkedLogModels[0].Key;
                        OnChecked(ee);
                    }
                }
                if (SearchTextBox != null)
                {
                    selectAllCheckBox.IsChecked = false;
                    // Reruns the search handler with null arguments to refresh the filtered list
                    // after unchecking.
                    OnSearchTextChanged(SearchTextBox, null);
                }
            }

            // Judged against the whole list, so checking a filtered subset usually leaves
            // IsSelectAll null.
            IsSelectAll = ComputeSelectAllState();

            SetDisplayText(BuildDisplayText());
            // Cleared last, so selection handlers resume only after the state and the text agree.
            isSelectionSuspended = false;
        }

        /// <summary>
        /// Compares counts only: a null or empty CheckedItems gives false, a count equal to
        /// allItems.Count gives true and anything else gives null. For example, 5 checked out of 5
        /// gives true, and a null allItems with items checked gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool? ComputeSelectAllState()
        {
            bool? result = false;
            if (CheckedItems == null || (CheckedItems != null && CheckedItems.Count == 0))
            {
                result = false;
            }
            else if (allItems != null && allItems.Count.Equals(CheckedItems.Count))
            {
                result = true;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Reads IsChecked on each visible item and falls back to ComputeSelectAllState when there
        /// is no view. For example, a view of 4 with 2 checked gives null, and an empty view with a
        /// non-empty CheckedItems also gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool? ComputeViewSelectState()
        {
            bool? result = false;
            if (itemsView == null)
            {
                result = ComputeSelectAllState();
            }
            else
            {
                if (CheckedItems == null || (CheckedItems != null && CheckedItems.Count == 0))
                {
                    result = false;
                }
                else if (CheckedItems.Count > 0 && (itemsView as ListCollectionView).Count > 0)
                {
                    int count = 0;
                    int countFalse = 0;
                    foreach (CheckableItem c in itemsView as ListCollectionView)
                    {
                        if (c.IsChecked)
                            count++;
                        else
                            countFalse++;
                    }

                    // A view whose visible items are all unchecked gives false even while hidden
                    // items remain in CheckedItems.
                    if (count == (itemsView as ListCollectionView).Count)
                        result = true;
                    else if (countFalse == (itemsView as ListCollectionView).Count)
                        result = false;
                    else
                        result = null;
                }
                else
                    result = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSelectAllCheckBox()
        {
            // The header box shows the whole-list state here, not the filtered view's.
            if (selectAllCheckBox != null)
            {
                bool? rult = ComputeSelectAllState();
                selectAllCheckBox.IsChecked = rult;
            }
        }


        /// <summary>
        /// Empties the data list and the editable text; items' IsChecked flags and ItemTextCache
        /// are left as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCheckedItems()
        {
            if (CheckedItems != null)
                CheckedItems.Clear();

            editableTextBox.Text = "";
        }
        #endregion

        #region PopupClose操作
        /// <summary>
        /// Removes the filter and sort so the full list shows next time. When IsCaretAutoChanged is
        /// set, it also moves the caret to the start or the end of the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetFilterAndCaret()
        {
            if (itemsView != null)
            {
                itemsView.Filter = null;
                itemsView.SortDescriptions.Clear();
            }

            //光标复位
            if (IsCaretAutoChanged)
            {
                editableTextBox.SelectionStart = IsCaretLeft ? 0 : editableTextBox.Text.Length;
            }
        }
        #endregion

        #region Test
        /// <summary>
        /// An exact string comparison, so the same values in a different order count as changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateHasValueChanged(string a)
        {
            if (OriginalValue != a)
                HasValueChanged = true;
            else
                HasValueChanged = false;

        }
        /// <summary>
        /// Compares the SplitMark-separated values regardless of order; if either side is null,
        /// HasValueChanged keeps its value. A different count sets true. Each matched original
        /// value is removed from the working list, so duplicates match one for one, and the last
        /// match sets false. For example, "a,b" against "b,a" ends false, while "a,b" against "a,c"
        /// sets true when b is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMultiValueChanged(string a)
        {
            if (a == null || OriginalValue == null)
                return;
            List<string> currentList = a.Split(SplitMark).ToList<string>();
            string[] origianList = OriginalValue.Split(SplitMark);

            if (!currentList.Count.Equals(origianList.Length))
            {
                HasValueChanged = true;
                return;
            }

            foreach (var item in origianList)
            {
                if (currentList.Contains(item))
                {
                    if (currentList.Count == 1)
                        HasValueChanged = false;
                    else
                    {
                        currentList.Remove(item);
                        continue;
                    }
                }
                else
                {
                    HasValueChanged = true;
                    break;
                }
            }
        }
        #endregion

        #region Validation
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartValidation()
        {
            // The template part is fetched and given the validation settings only when no editable
            // text box exists yet. If the part cannot be obtained, nothing is validated.
            HsTextBox obj = editableTextBox;
            if (editableTextBox == null)
            {
                obj = this.GetOrCreateTemplatePart<HsTextBox>("PART_EditableTextBox_ct");
                if (obj == null)
                    return;
                obj.ValidationTrigger = ValidationTrigger;
                obj.ValidationRules = ValidationRules;
                obj.ValidationRegular = ValidationRegular;
            }
            obj.StartValidation();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyRefreshItemSource()
        {
            // isFocusLocked stays true only while the list is rebuilt from the current
            // ItemsSource.
            isFocusLocked = true;

            SetItemsSource(ItemsSource);

            isFocusLocked = false;
        }



        /// <summary>
        /// The element's DataContext identifies the row's item. A string is removed from
        /// ItemsSource, which is cast to ObservableCollection&lt;string&gt;. A CheckableItem is
        /// removed from allItems and from the checked state. DeleteItem is raised in both cases,
        /// carrying only what was filled in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDeleteItem(object element)
        {
            HsDeleteItemEventArgs ee = new HsDeleteItemEventArgs();

            if (((FrameworkElement)element).DataContext.GetType() == typeof(string))
            {
                string obj = (string)((FrameworkElement)element).DataContext;
                ee.Key = obj;
                ((ObservableCollection<string>)ItemsSource).Remove(obj);
            }
            else if (((FrameworkElement)element).DataContext.GetType() == typeof(CheckableItem))
            {
                CheckableItem obj = (CheckableItem)((FrameworkElement)element).DataContext;
                if (obj == null)
                    return;

                ee.Key = obj.Key;
                ee.Data = obj.Data;

                allItems.Remove(obj);

                // Captured before RemoveCheckedItem runs, so it reflects the state before removal.
                bool wasChecked = false;
                if (ItemTextCache != null && ItemTextCache.ContainsKey(obj))
                    wasChecked = true;

                RemoveCheckedItem(obj.Key, obj);

                // The display text is rebuilt only for a checked item without children.
                if (!obj.CheckHaveClidren() & wasChecked)
                    SetDisplayText(BuildDisplayText());

                UpdateSelectAllCheckBox();
            }

            OnDeleteItem(ee);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearInputText()
        {
            if (EnableCheckLabelModel)
            {
                // Returns when there is no checked list or no typed text; otherwise the typed
                // filter text in InnerText is cleared.
                if (CheckedItems == null || String.IsNullOrEmpty(InnerText)) return;

                if (InnerText.Equals(""))
                    editableTextBox.Text = "";
                else
                    InnerText = "";
            }
            else
            {
                // In plain mode the text box is cleared only when it holds text.
                if (!String.IsNullOrEmpty(plainTextBox.Text))
                    plainTextBox.Text = "";
            }
        }
        /// <summary>
        /// Copies the plain text box's validation state onto the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlainTextValidationChanged(object s, DependencyPropertyChangedEventArgs e)
        {
            HasValidationError = plainTextBox.HasValidationError;
        }
        /// <summary>
        /// Copies the editable text box's validation state onto the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditableTextValidationChanged(object s, DependencyPropertyChangedEventArgs e)
        {
            HasValidationError = editableTextBox.HasValidationError;
        }

    }
}
