/*
 * Handles keys, focus, text changes and popup placement for a combo box whose items are
 * CheckableItem objects that can be checked, filtered by typed text and tracked for value changes.
 * OnPreviewKeyDown decides whether a key opens the drop-down, moves the selection or, on Enter,
 * checks the selected item or filters itemsView by the typed keywords. The text-change handlers
 * split the text on SplitMark, find the keyword around the caret and install a filter on
 * itemsView. That filter can also set CheckedItem, SavedCheckedItem and SelectedIndex while it
 * runs. Value tracking reads the property named by SelectedValuePath from the checked items by
 * reflection, and the two placement callbacks pick the side of the screen with enough room for
 * their popup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Resources2;
using InputKey = System.Windows.Input.Key;

namespace TORREBEX.WPF.Controls
{
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl, IItemsControl
    {
        #region Ovrride
        /// <summary>
        /// 1.不可编辑-无焦点
        ///     a.上下键可选择，不打开菜单，切换选项
        /// 2.不可编辑-有焦点
        ///     a.上键 切换选项 打开菜单
        ///     b.下键 切换选项 打开菜单
        ///     c.Tab键，关闭菜单
        /// 3. 可编辑-无焦点
        ///     a.上下键可选择，不打开菜单
        /// 4. 可编辑-有焦点 -下拉菜单
        ///     a.上键 切换选项 打开菜单
        ///     b.下键 切换选项 打开菜单
        /// 5. 可编辑-有焦点 - 输入文字
        ///     a. 从一个一个字的输入直到输入空，禁止菜单
        ///     b. 判断Return,如果数据项被选中（空格选中），取消选中或选中，如果没有选中，则当做新数据
        ///     c. 检查文本框的文字匹配搜索到的项过滤
        ///
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // When the box is not editable, every key except Tab, the arrow keys and Enter is
            // marked handled before base runs, so the KeyDown that follows this preview does not
            // act on it; a letter key on a non-editable list is swallowed.
            if (!IsEditable && e.Key != InputKey.Tab && e.Key != InputKey.Up && e.Key != InputKey.Down && e.Key != InputKey.Enter && e.Key != InputKey.Left && e.Key != InputKey.Right)
            {
                e.Handled = true;
            }
            // Base runs after the Handled flag above is set and before the check-label logic, so
            // the logic below sees whatever base did to the selection or the drop-down.
            base.OnPreviewKeyDown(e);

            // With check-label mode off, only the key swallowing and base behaviour apply;
            // everything below is skipped, including the LastSelectedIndex restore at the end.
            if (!EnableCheckLabelModel)
                return;

            //判断是否输入字符来打开菜单，首先菜单不是打开的。。
            if (!IsDropDownOpen &&
                e.Key != InputKey.Left &&
                e.Key != InputKey.Right &&
                e.Key != InputKey.Tab &&
                e.Key != InputKey.LeftShift &&
                e.Key != InputKey.RightShift &&
                e.Key != InputKey.System &&
                e.Key != InputKey.LeftCtrl &&
                e.Key != InputKey.RightCtrl)
            {
                //是否按下回车的时候弹出下拉菜单
                if (IsEnterDropDownOpen)
                {
                    //如果在文本框上按Enter弹出下拉菜单，则后面的Enter会是选择下拉菜单的项，这样就不好了；
                    //如果文本框不可编辑，则文本框是代表下拉菜单； 
                    //如果文本框可编辑,那么文本框跟下拉菜单是分离的,不是同一个控件； 
                    //在聚焦文本框的时候，打开下拉菜单的条件是菜单右侧的提示按钮没有锁定或者文本框可编辑；
                    if ( (!IsEditable && editableTextBox != null && editableTextBox.IsLock == false)
                        || IsEditable)
                    {
                        // Ctrl+A in single mode with EnableDropDownWhenCtrlA false is the one key
                        // combination in this branch that leaves the menu closed, so select-all in
                        // the text box does not pop the list up.
                        if (SelectionModel == EnumSelectionModel.Single
                            && EnableDropDownWhenCtrlA == false
                            && e.Key == InputKey.A
                            && Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            //输入不打开菜单
                        }
                        else
                        {
                            IsDropDownOpen = true;
                        }
                    }
                    // With IsEnterDropDownOpen, the Enter that opened the menu is consumed, so the
                    // same keystroke does not also pick an item from the list it just opened.
                    if (e.Key == InputKey.Enter)
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    //输入回车符的情况下，不能弹出菜单
                    if (e.Key != InputKey.Return)
                    {
                        //如果文本框不可编辑，则文本框是代表下拉菜单；
                        //如果文本框可编辑,那么文本框跟下拉菜单是分离的,不是同一个控件；            
                        //在聚焦文本框的时候，打开下拉菜单的条件是菜单右侧的提示按钮没有锁定或者文本框可编辑；
                        if ((!IsEditable && editableTextBox != null && editableTextBox.IsLock == false)
                            || IsEditable)
                        {
                            // Without IsEnterDropDownOpen, any key that passes the outer filter
                            // except Return opens the menu, under the same condition: the box is
                            // editable, or it is not editable and its text box is not locked.
                            IsDropDownOpen = true;
                        }
                    }
                }               

                // IsLock overrides both branches above: the menu is forced closed, or forced open
                // when IsLockDropDownOpen is set, even for a key that would not have opened it.
                if (IsLock)
                {
                    //如果允许通过Enter方式进入下拉菜单，仍然可以打开菜单
                    if (!IsLockDropDownOpen)
                    {
                        IsDropDownOpen = false;
                    }
                    else
                    {
                        //可以打开菜单
                        IsDropDownOpen = true;
                    }                    
                }
            }
            else if (IsDropDownOpen) //再有菜单打开的情况下
            {               
                //按下Enter是选中某项的操作
                if (e.Key == InputKey.Enter)
                {
                    // In multiple mode with IsEnterDropDownClose false, Enter is marked handled,
                    // so the popup can stay open while the user toggles several items in a row.
                    if (!IsEnterDropDownClose
                        && SelectionModel == EnumSelectionModel.Multiple)
                    {
                        if (e.Key == InputKey.Enter)
                        {
                            e.Handled = true;
                        }
                    }

                    // 选择某项
                    if (this.SelectedItem != null)
                    {
                        // Enter toggles the selected item: an unchecked item becomes checked, and
                        // a checked one is unchecked only in multiple mode that keeps the popup
                        // open; in other modes it stays checked.
                        CheckableItem hppk = this.SelectedItem as CheckableItem;
                        if (!hppk.IsChecked)
                            hppk.IsChecked = true;
                        else if (!IsEnterDropDownClose && SelectionModel == EnumSelectionModel.Multiple)
                            hppk.IsChecked = false;
                        // In single mode with fuzzy matching, the edit text is rebuilt from
                        // BuildDisplayText, so it shows the chosen item instead of the partial
                        // input.
                        if (SelectionModel == EnumSelectionModel.Single && CanFuzzyMatch)
                            SetEditText(BuildDisplayText());
                    }
                    //在用户输入匹配到某一项时，由于DefaultSelectedFirst=True, 因此代码只能选择已经选中的项，不需要加操作，只是输入内容字段的保存记录。
                    //而输入的内容是不符合任何一项的输入，代码将用户输入的内容保存为新的选项，
                    //因此，代码下面的代码就只对那些数据库中没有的输入进行操作。
                    else if (!IsCheckedWhenInput)
                    {
                        // Reached when nothing is selected and IsCheckedWhenInput is false: the
                        // typed text is stored in InnerText unchanged and then split into keys for
                        // the filter below.
                        string t = editableTextBox.Text;
                        InnerText = t;
                        // When SplitMark is a comma, each occurrence of the literal string is
                        // replaced by ',' before splitting, so it also counts as a separator.
                        if (SplitMark.ToString() == "," && editableTextBox.Text.Contains("ï¼Œ"))
                        {
                            t = t.Replace("ï¼Œ", ",");
                        }

                        string[] keys = null;
                        string text = "";
                        bool isLastKeysMatched = false;

                        if (!string.IsNullOrWhiteSpace(t))
                        {
                            // Blank text leaves keys null, and the filter then keeps every
                            // CheckableItem; "ab, cd" with ',' gives "ab" and " cd", which the
                            // filter trims.
                            keys = t.Split(SplitMark);                                     
                        }

                        if (itemsView != null)
                        {
                            // Each item passes when its Text contains any non-blank trimmed key,
                            // since LastIndexOf >= 0 means the key occurs somewhere; an object
                            // that is not a CheckableItem never passes.
                            itemsView.Filter = (o =>
                            {
                                CheckableItem bean = o as CheckableItem;
                                if (bean != null)
                                {
                                    if (keys != null && keys.Length > 0)
                                    {
                                        foreach (string s in keys)
                                        {
                                            if (!string.IsNullOrWhiteSpace(s))
                                            {
                                                if (bean.Text.LastIndexOf(s.Trim()) >= 0)
                                                {
                                                    //全等于
                                                    if (bean.Text.Equals(s.Trim()))
                                                    {
                                                        // An exact match in single mode becomes the checked
                                                        // value: CheckedItem and SavedCheckedItem take
                                                        // bean.Data, its container is selected, and
                                                        // SelectedIndex is found by scanning Items for the
                                                        // same object. These writes run inside the filter,
                                                        // so they repeat whenever the view re-evaluates it.
                                                        isLastKeysMatched = true;
                                                        if (SelectionModel == EnumSelectionModel.Single)
                                                        {
                                                            CheckedItem = bean.Data;
                                                            SavedCheckedItem = bean.Data;
                                                            ((ComboBoxItem)this.ItemContainerGenerator.ContainerFromItem(o)).IsSelected = true;

                                                            for (int index = 0; index < this.Items.Count; index++)
                                                            {
                                                                object o0 = this.Items[index];
                                                                if (o0.Equals(o))
                                                                {
                                                                    SelectedIndex = index;
                                                                    break;
                                                                }
                                                            }
                                                            return true;
                                                        }
                                                        else
                                                        {
                                                            // In multiple mode an exact match assigns IsChecked
                                                            // its own value, leaving the check state as it was.
                                                            bean.IsChecked = bean.IsChecked;
                                                        }
                                                    }
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            });
                        }
                    }
                    // Single mode closes the menu after any Enter, whichever branch above ran.
                    if (SelectionModel == EnumSelectionModel.Single)
                        IsDropDownOpen = false;
                }
                else if (e.Key == InputKey.Down)
                {
                    // Down increments SelectedIndex and records it in LastSelectedIndex; marking
                    // the key handled keeps base from moving the selection a second time.
                    this.SelectedIndex++;
                    LastSelectedIndex = this.SelectedIndex;
                    e.Handled = true;
                }
                else if (e.Key == InputKey.Up)
                {
                    // Up stops at index 0, so this handler never moves the selection to -1.
                    if (this.SelectedIndex > 0)
                    {
                        this.SelectedIndex--;
                        LastSelectedIndex = this.SelectedIndex;
                    }
                    e.Handled = true;
                }
                else if (e.Key == InputKey.Tab)
                {
                    // Tab closes the menu but is not marked handled, so focus still moves to the
                    // next control.
                    IsDropDownOpen = false;
                }
            }

            // With the menu closed and IsLeftRightChecked set, Left and Right step through items.
            // This happens only while the text box's selected text equals InnerText, that is, the
            // whole current text is selected and not partly edited.
            if (!IsDropDownOpen && IsLeftRightChecked)
            {
                if (!string.IsNullOrEmpty(editableTextBox.SelectedText) && editableTextBox.SelectedText.Equals(InnerText))
                {
                    if (SelectionModel == EnumSelectionModel.Single)
                    {
                        if (e.Key == InputKey.Left) //左方向键
                        {
                            if (this.SelectedIndex > 0)
                            {
                                this.SelectedIndex--;
                                LastSelectedIndex = this.SelectedIndex;
                            }
                            e.Handled = true;
                            // The new item is checked and the text reselected, so the next Left or
                            // Right press passes the SelectedText test again.
                            CheckableItem item = this.SelectedItem as CheckableItem;
                            if (item != null) item.IsChecked = true;
                            editableTextBox.SelectAll();
                        }
                        else if (e.Key == InputKey.Right) //右方向键
                        {
                            this.SelectedIndex++;
                            LastSelectedIndex = this.SelectedIndex;
                            e.Handled = true;
                            CheckableItem item = this.SelectedItem as CheckableItem;
                            if (item != null) item.IsChecked = true;
                            editableTextBox.SelectAll();
                        }
                    }
                }
            }

            //多选操作中的菜单关闭中如果Enter关闭菜单的情况:恢复选择，注意，这里需要放到最后面才会有用
            if (IsEnterDropDownClose
                && SelectionModel == EnumSelectionModel.Multiple
                && EnableCheckLabelModel)
            {
                // In multiple mode where Enter closes the menu, this runs last and puts the
                // selection back to LastSelectedIndex, undoing any move made by base or by the
                // steps above during this key press.
                this.SelectedIndex = LastSelectedIndex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // The routed LostFocus is marked handled before base runs, so handlers further along
            // its route that skip handled events do not see it.
            e.Handled = true;

            base.OnLostFocus(e);
            if (!EnableCheckLabelModel)
                return;
        }

        /// <summary>
        /// Runs when the inner editable text box loses focus; the steps below restore the single
        /// checked value, tidy the text and set the scroll position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditableTextLostFocus(object sender, RoutedEventArgs e)
        {
            // DoesRestoreCheckedItem 只能用于单选
            if (DoesRestoreCheckedItem && CheckedItem == null && SelectionModel == EnumSelectionModel.Single)
            {
                // SavedCheckedItem is written whenever a filter pass or Enter checks an exact
                // match, so a single selection that was cleared falls back to the last exact
                // match.
                CheckedItem = SavedCheckedItem;
            }

            // Strict search always qualifies; Mix qualifies only when ItemTextCache has entries,
            // and None never does.
            if (TextSearchModel == EnumTextSearchModel.Strict || (TextSearchModel == EnumTextSearchModel.Mix && ItemTextCache != null && ItemTextCache.Count > 0))
            {
                if (IsClearText)
                {
                    // With IsClearText, partial typed text is discarded and replaced by the text
                    // built from the checked items.
                    SetDisplayText(BuildDisplayText());
                }
            }

            if (IsHasFocuse)
            {
                IsHasFocuse = false;
            }

            // The text's pixel width is measured with TextRenderer using the box's font family and
            // size. If it fits within ActualWidth, for example 120 against 150, the box scrolls to
            // the end; a longer text scrolls home so its start stays visible.
            if (!string.IsNullOrEmpty(editableTextBox.Text) && SelectionModel == EnumSelectionModel.Single && IsScrollToHome)
            {
                if (System.Windows.Forms.TextRenderer.MeasureText(editableTextBox.Text,
                    new System.Drawing.Font(editableTextBox.FontFamily.ToString(), (float)editableTextBox.FontSize)).Width <= editableTextBox.ActualWidth)
                    editableTextBox.ScrollToEnd();
                else
                    editableTextBox.ScrollToHome();
            }
        }

        /// <summary>
        /// Rewrites the display text from the checked items under the same search-mode test as lost
        /// focus, but without the IsClearText check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTextFilterRequested(object sender, RoutedEventArgs e)
        {
            if (TextSearchModel == EnumTextSearchModel.Strict || (TextSearchModel == EnumTextSearchModel.Mix && ItemTextCache != null && ItemTextCache.Count > 0))
            {
                SetDisplayText(BuildDisplayText());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Focus is forwarded to the inner text box only in check-label mode; otherwise only
            // base handling runs.
            if (!this.EnableCheckLabelModel)
                return;

            if (IsCaretAutoChanged)
            {
                // With IsCaretAutoChanged, the caret goes to the end of non-blank text unless
                // IsCaretLeft is set; "abc" gives SelectionStart 3, and blank text or IsCaretLeft
                // gives 0.
                if (!string.IsNullOrWhiteSpace(editableTextBox.Text) && !string.IsNullOrEmpty(editableTextBox.Text) && !IsCaretLeft)
                    editableTextBox.SelectionStart = editableTextBox.Text.Length;
                else
                    editableTextBox.SelectionStart = 0;
            }

            // The caret is placed before focus moves to the inner text box, and the input language
            // is then set for the now-focused editor.
            editableTextBox.Focus();
            SetInputLanguage();
        }

        /// <summary>
        /// A non-editable box only turns the input method off. An editable box saves the current
        /// WinForms input language, then walks the WPF available languages and stops at the first
        /// culture whose name starts with the string from StringLookup. It makes that culture
        /// current for WPF, then sets the WinForms language to null and back to the saved value. If
        /// no culture matches, only PreviousInputLanguage changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetInputLanguage()
        {
            if (!IsEditable)
            {
                EnableInputMethod = false;
                return;
            }

            PreviousInputLanguage = System.Windows.Forms.InputLanguage.CurrentInputLanguage;
            foreach (object language in InputLanguageManager.Current.AvailableInputLanguages)
            {
                CultureInfo culture = language as CultureInfo;
                if (culture.Name.StartsWith(StringLookup.Nk3zfvvhnc(17160)))
                {
                    InputLanguageManager.Current.CurrentInputLanguage = culture;
                    System.Windows.Forms.InputLanguage.CurrentInputLanguage = null;
                    System.Windows.Forms.InputLanguage.CurrentInputLanguage = PreviousInputLanguage;
                    break;
                }
            }
        }

        /// <summary>
        /// Dependency property callback that reports the current value for change tracking; d that
        /// is not an HsComboBox is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectionStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsComboBox hsComboBox = d as HsComboBox;
            if (hsComboBox == null)
                return;

            // Branch order matters: the multiple branch does not check EnableCheckLabelModel, and
            // the plain-text branch runs only when neither outer test holds. A single-mode box in
            // label mode that is editable and not read-only therefore reports nothing here.
            if (hsComboBox.EnableCheckLabelModel && hsComboBox.SelectionModel == EnumSelectionModel.Single)
            {
                if (hsComboBox.IsEditable == false || hsComboBox.IsReadOnly == true)
                {
                    if (hsComboBox.SelectedValuePath != null && !string.IsNullOrEmpty(hsComboBox.SelectedValuePath) && hsComboBox.CheckedItem != null)
                    {
                        Type T = hsComboBox.CheckedItem.GetType();
                        // GetProperties lists public instance properties, and the name comparison
                        // is exact and case-sensitive; if no property matches, nothing is
                        // reported.
                        IEnumerable<PropertyInfo> pList = T.GetProperties().Where(p => p.Name == hsComboBox.SelectedValuePath);
                        if (pList.ToList().Count > 0)
                        {
                            object o = pList.First().GetValue(hsComboBox.CheckedItem, null);
                            hsComboBox.UpdateHasValueChanged(o.ToString());
                        }
                    }
                }
            }
            else if (hsComboBox.SelectionModel == EnumSelectionModel.Multiple && hsComboBox.OriginalValue != null)
            {
                if (hsComboBox.IsEditable == false || hsComboBox.IsReadOnly == true)
                {
                    if (hsComboBox.SelectedValuePath != null && !string.IsNullOrEmpty(hsComboBox.SelectedValuePath) && hsComboBox.CheckedItems != null && hsComboBox.CheckedItems.Count != 0)
                    {
                        var values = string.Empty;
                        foreach (var checkedItem in hsComboBox.CheckedItems)
                        {
                            Type T = checkedItem.GetType();
                            IEnumerable<PropertyInfo> pList = T.GetProperties().Where(p => p.Name == hsComboBox.SelectedValuePath);
                            if (pList.ToList().Count > 0)
                            {
                                object o = pList.First().GetValue(checkedItem, null);
                                // Each value is followed by SplitMark; values 1 and 2 with ','
                                // build "1,2,".
                                values += o.ToString() + hsComboBox.SplitMark;
                            }
                        }

                        // Substring drops the final character, turning "1,2," into "1,2"; no
                        // matching property on any item leaves values empty, and nothing is
                        // reported.
                        if (!string.IsNullOrEmpty(values))
                            hsComboBox.UpdateMultiValueChanged(values.Substring(0, values.Length - 1));
                    }
                }
            }
            else if (hsComboBox.plainTextBox != null)
            {
                hsComboBox.UpdateHasValueChanged(hsComboBox.plainTextBox.Text);
            }
        }

        /// <summary>
        /// Runs on every change in the editable text box: it first updates value tracking, then, in
        /// check-label mode, re-filters the items by the keyword at the caret.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditableTextChanged(object sender, TextChangedEventArgs e)
        {
            // A non-editable box turns the input method off again on each text change.
            if (!IsEditable)
                EnableInputMethod = false;

            // IsTextEdited is set before any early return, so text set by code also marks the box
            // as edited.
            IsTextEdited = true;
            // Unlike OnSelectionStateChanged, the single branch here also requires OriginalValue,
            // so nothing is reported before an original value exists.
            if (SelectionModel == EnumSelectionModel.Single && OriginalValue != null)
            {
                if (IsEditable == false || IsReadOnly == true)
                {
                    if (SelectedValuePath != null && !string.IsNullOrEmpty(SelectedValuePath) && CheckedItem != null)
                    {
                        Type T = CheckedItem.GetType();
                        IEnumerable<PropertyInfo> pList = T.GetProperties().Where(p => p.Name == SelectedValuePath);
                        if (pList.ToList().Count > 0)
                        {
                            object o = pList.First().GetValue(CheckedItem, null);
                            UpdateHasValueChanged(o.ToString());
                        }
                    }
                }
            }
            else if (SelectionModel == EnumSelectionModel.Multiple && OriginalValue != null)
            {
                if (IsEditable == false || IsReadOnly == true)
                {
                    if (SelectedValuePath != null && !string.IsNullOrEmpty(SelectedValuePath) && CheckedItems != null && CheckedItems.Count != 0)
                    {
                        var values = string.Empty;
                        foreach (var checkedItem in CheckedItems)
                        {
                            Type T = checkedItem.GetType();
                            IEnumerable<PropertyInfo> pList = T.GetProperties().Where(p => p.Name == SelectedValuePath);
                            if (pList.ToList().Count > 0)
                            {
                                object o = pList.First().GetValue(checkedItem, null);
                                values += o.ToString() + SplitMark;
                            }
                        }

                        if (!string.IsNullOrEmpty(values))
                            UpdateMultiValueChanged(values.Substring(0, values.Length - 1));
                    }
                }
            }
            // 解决直接退格，数据没有多个地方数据没有同步的问题。
            if (editableTextBox.Text == "")
                SetInputLanguage();

            // InnerText takes the raw text before the separator replacement, and the Left/Right
            // check in OnPreviewKeyDown compares the selected text against it.
            string t = editableTextBox.Text;
            InnerText = t;
            if (SplitMark.ToString() == "," && editableTextBox.Text.Contains("ï¼Œ"))
            {
                t = t.Replace("ï¼Œ", ",");
            }

            //不允许的情况下，直接返回。。。
            if (!EnableCheckLabelModel)
                return;
            //如果代码设置了TextBox的值，这样的情况下Tag会是True
            if (editableTextBox.Tag != null && editableTextBox.Tag.Equals(true))
                return;

            //不搜索的情况下，直接返回
            if (TextSearchModel == EnumTextSearchModel.None)
                return;

            // Reached only in check-label mode, when the text was not set by code with Tag true,
            // and when the search mode is not None.
            string[] keys = null;
            string text = "";
            if (!string.IsNullOrWhiteSpace(t))
            {                
                keys = t.Split(SplitMark);
                //截取鼠标移动后光标的输入位置  
                //因为以输入顺序判断已经选中哪条记录，建议以光标最后位置判断已经选中哪条记录
                int selectIndex = editableTextBox.SelectionStart;
                // The text is split at the caret so the keyword being typed is the one around the
                // caret, not the last one typed. Example: text "ab,cd,ef" with the caret at 4
                // gives beforeCaret "ab,c" and afterCaret "d,ef", so index 2 and index1 1, and text
                // becomes Substring(3, 4 - 2 - 1 + 1) = "cd".
                string beforeCaret = t.Substring(0, selectIndex);
                string afterCaret = t.Substring(selectIndex);
                // index is -1 when no separator precedes the caret, so the keyword starts at 0;
                // index1 is -1 when the text after the caret is blank or has no separator, so the
                // keyword runs to the end. For "ab" with the caret at 2, text is "ab".
                int index = beforeCaret.LastIndexOf(SplitMark);
                int index1 = string.IsNullOrWhiteSpace(afterCaret) ? -1 : afterCaret.IndexOf(SplitMark);
                //从光标位置分别往前或往后判断直到遇到SplitMark的值。
                text = index1 < 0 ? t.Substring(index + 1) : t.Substring(index + 1, beforeCaret.Length - index - 1 + index1);
            }

            // Without an items view there is nothing to filter, but the value tracking and
            // InnerText update above have already happened.
            if (itemsView == null)
                return;

            // Both flags are captured by the filter and shared by every item in one pass. Once
            // needFilteredIndex turns true, later items that match no key no longer get IsVisible
            // reset.
            bool needFilteredIndex = false;
            bool isLastKeysMatched = false;
            // Setting Filter makes the view evaluate it again, so isLastKeysMatched and the view's
            // Count read below reflect this text.
            itemsView.Filter = (o =>
            {
                CheckableItem bean = o as CheckableItem;
                if (bean != null)
                {
                    if (keys != null && keys.Length > 0)
                    {
                        foreach (string s in keys)
                        {                               
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                // The first non-blank key found in the item's Text decides the
                                // item, and the item stays in the view.
                                if (bean.Text.LastIndexOf(s.Trim()) >= 0)
                                {
                                    //全等于,这里需要判断是否是最后一个
                                    if (bean.Text.Equals(s.Trim()) && s == keys.Last())
                                    {
                                        isLastKeysMatched = true;
                                        if (SelectionModel == EnumSelectionModel.Single)
                                        {
                                            CheckedItem = bean.Data;
                                            SavedCheckedItem = bean.Data;

                                            // The container and SelectedIndex move only when the
                                            // whole trimmed text equals the caret keyword, so
                                            // single-keyword input; with "ab,cd" only CheckedItem
                                            // and SavedCheckedItem change.
                                            if (editableTextBox.Text.Trim() == text.Trim())
                                            {
                                                ((ComboBoxItem)this.ItemContainerGenerator.ContainerFromItem(o)).IsSelected = true;
                                                for (int index2 = 0; index2 < this.Items.Count; index2++)
                                                {
                                                    object o0 = this.Items[index2];
                                                    if (o0.Equals(o))
                                                    {
                                                        SelectedIndex = index2;
                                                        break;
                                                    }
                                                }
                                            }

                                            return true;
                                        }
                                        else if (EnableCheckLabelModel)
                                        {
                                            bean.IsChecked = bean.IsChecked;
                                        }

                                    }
                                    else if (bean.Text.Contains(s.Trim()) || text != "")
                                    {
                                        // A non-exact hit still passes the filter, but it gets
                                        // IsVisible set to false and sets needFilteredIndex for
                                        // the rest of the pass.
                                        needFilteredIndex = true;
                                        bean.IsVisible = false;
                                    }
                                    return true;
                                }
                            }
                        }
                        // An item that matches no key gets IsVisible back only when the caret
                        // keyword is empty (for example "ab," with the caret at the end) and no
                        // earlier item in this pass set needFilteredIndex.
                        if (text == "" && needFilteredIndex == false)
                        {
                            needFilteredIndex = false;
                            bean.IsVisible = true;
                        }
                        // An item that matches no keyword leaves the view.
                        return false;
                    }
                    else
                    {
                        // Blank text leaves keys null, so every CheckableItem passes and the full
                        // list returns.
                        return true;
                    }
                }
                return false;
            });
            //滚动到指定位置
            if (IsScrollerToTop && DropDownScroller != null)
            {
                DropDownScroller.ScrollToTop();
            }

            // An exact match on the last key scrolls the list to the top unless
            // CheckAllWhenInputtingMacthed is set.
            if (isLastKeysMatched && !CheckAllWhenInputtingMacthed)
                DropDownScroller.ScrollToTop();

            //需要在Filter之后执行
            itemsView.SortDescriptions.Clear();
            // The view is cast to ListCollectionView for its Count. When nothing passes and
            // IsCheckedWhenInput is set, the menu closes and the filter and caret are reset.
            // HasNoMatches then makes the next OnDropDownOpened skip RefreshSearchText once.
            if (((ListCollectionView)itemsView).Count == 0 && IsCheckedWhenInput)
            {
                HasNoMatches = true;
                IsDropDownOpen = false;
                ResetFilterAndCaret();
            }

            // DefaultSelectedFirst selects the first filtered item when the menu is open and
            // nothing is selected, so Enter in OnPreviewKeyDown finds a SelectedItem instead of
            // taking the new-text path.
            if (DefaultSelectedFirst && IsDropDownOpen && this.SelectedIndex < 0)
                this.SelectedIndex = 0;
        }

        /// <summary>
        /// Applies the same caret-keyword filtering to the popup's SearchTextBox. It does no value
        /// tracking and no InnerText update, compares against the search box text, refreshes the
        /// select-all box and, on no matches, keeps the menu open instead of closing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // The input language is set again for empty search text before the check-label return,
            // so this happens even when that mode is off.
            if (SearchTextBox.Text == "")
                SetInputLanguage();
            string findt = SearchTextBox.Text;
            if (SplitMark.ToString() == "," && SearchTextBox.Text.Contains("ï¼Œ"))
            {
                findt = findt.Replace("ï¼Œ", ",");
            }

            //不允许的情况下，直接返回。。。
            if (!EnableCheckLabelModel)
                return;
            //如果代码设置了文本框的值，tag会被设为True
            if (SearchTextBox.Tag != null && SearchTextBox.Tag.Equals(true))
                return;

            //不搜索的情况下，直接返回
            if (TextSearchModel == EnumTextSearchModel.None)
                return;

            string[] keys = null;
            string text = "";
            if (!string.IsNullOrWhiteSpace(findt))
            {
                keys = findt.Split(SplitMark);

                //截取鼠标移动后光标的输入位置  
                //因为以输入顺序判断已经选中哪条记录，建议以光标最后位置判断已经选中哪条记录
                int selectIndex = SearchTextBox.SelectionStart;
                string beforeCaret = findt.Substring(0, selectIndex);
                string afterCaret = findt.Substring(selectIndex);
                int index = beforeCaret.LastIndexOf(SplitMark);
                int index1 = string.IsNullOrWhiteSpace(afterCaret) ? -1 : afterCaret.IndexOf(SplitMark);
                //从光标位置分别往前或往后判断直到遇到SplitMark的值。
                text=index1 < 0 ? findt.Substring(index + 1) : findt.Substring(index + 1, beforeCaret.Length - index - 1 + index1);
            }

            if (itemsView == null)
                return;

            bool needFilteredIndex = false;
            bool isLastKeysMatched = false;
            itemsView.Filter = (o =>
            {
                CheckableItem bean = o as CheckableItem;
                if (bean != null)
                {
                    if (keys != null && keys.Length > 0)
                    {
                        foreach (string s in keys)
                        {
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                if (bean.Text.LastIndexOf(s.Trim()) >= 0)
                                {
                                    //全等于,这里需要判断是否是最后一个
                                    if (bean.Text.Equals(s.Trim()) && s == keys.Last())
                                    {
                                        isLastKeysMatched = true;

                                        if (SelectionModel == EnumSelectionModel.Single)
                                        {
                                            CheckedItem = bean.Data;
                                            SavedCheckedItem = bean.Data;
                                            if (SearchTextBox.Text.Trim() == text.Trim())
                                            {
                                                ((ComboBoxItem)this.ItemContainerGenerator.ContainerFromItem(o)).IsSelected = true;
                                                for (int index = 0; index < this.Items.Count; index++)
                                                {
                                                    object o0 = this.Items[index];
                                                    if (o0.Equals(o))
                                                    {
                                                        SelectedIndex = index;
                                                        break;
                                                    }
                                                }
                                            }

                                            return true;
                                        }
                                        else if (EnableCheckLabelModel)
                                        {
                                            bean.IsChecked = bean.IsChecked;
                                        }
                                    }
                                    else if (bean.Text.Contains(s.Trim()) || text != "")
                                    {
                                        needFilteredIndex = true;
                                        bean.IsVisible = false;
                                    }
                                    return true;
                                }
                            }
                        }
                        if (text == "" && needFilteredIndex == false)
                        {
                            needFilteredIndex = false;
                            bean.IsVisible = true;
                        }
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            });
            if (isLastKeysMatched && !CheckAllWhenInputtingMacthed)
                DropDownScroller.ScrollToTop();

            //需要在Filter之后执行,start
            itemsView.SortDescriptions.Clear();
            // The select-all check box is updated after the filter, so its state is based on the
            // filtered view.
            UpdateSelectAllCheckBox();
            //需要在Filter之后执行,end

            if (((ListCollectionView)itemsView).Count == 0)
            {
                // With no match the popup is kept open, so the search box stays visible for the
                // user to correct the text; the flag also skips one RefreshSearchText on the next
                // open.
                HasNoMatches = true;
                IsDropDownOpen = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlainTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsEditable)
                EnableInputMethod = false;

            // Emptying the plain text box sets the input language again, and its text is reported
            // for tracking only once OriginalValue exists.
            if (plainTextBox.Text == "")
                SetInputLanguage();
            if (OriginalValue != null)
                UpdateHasValueChanged(plainTextBox.Text);
        }

        /// <summary>
        /// OnEditorLoaded does the same three steps; IsHasFocuse is cleared again by
        /// OnEditorFocusLost and OnEditableTextLostFocus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditorGotFocus(object sender, RoutedEventArgs e)
        {
            SetInputLanguage();
            SelectAllTextOnFocus();
            IsHasFocuse = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDownSelectAll(object sender, MouseButtonEventArgs e)
        {
            // With IsEnableClickDown, each mouse press toggles the menu before any selection
            // handling.
            if (IsEnableClickDown)
            {
                IsDropDownOpen = !IsDropDownOpen;
            }

            // SelectAllOnFocus selects all text on every press unless the box is already focused
            // with all its text selected; handling the press stops the mouse from placing a caret
            // that would undo the selection.
            if (SelectAllOnFocus && (!editableTextBox.IsFocused || editableTextBox.SelectedText != editableTextBox.Text))
            {
                editableTextBox.Focus();
                editableTextBox.SelectAll();
                e.Handled = true;
            }

            // SelectAllOnlyFocus selects all only on the press that gives the box focus, so later
            // clicks can place the caret.
            if (SelectAllOnlyFocus && !editableTextBox.IsFocused)
            {
                editableTextBox.Focus();
                editableTextBox.SelectAll();
                e.Handled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditorKeyboardFocus(object sender, RoutedEventArgs e)
        {
            SetInputLanguage();
            // The event is marked handled after the input language is set, so it does not travel
            // further along its route.
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditorLoaded(object sender, RoutedEventArgs e)
        {
            SetInputLanguage();
            SelectAllTextOnFocus();
            IsHasFocuse = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditorFocusLost(object sender, RoutedEventArgs e)
        {
            if (IsHasFocuse)
            {
                IsHasFocuse = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            SetInputLanguage();
            if (DropDownPopupSearchMode && SearchTextBox != null)
            {
                // The search box is cleared with Tag true, so OnSearchTextChanged returns before
                // filtering; Tag is then reset so later typing filters normally.
                SearchTextBox.Tag = true;
                SearchTextBox.Text = "";
                SearchTextBox.Tag = false;
            }
            if (EnableCheckLabelModel)
            {
                // After a pass with no matches, this open skips RefreshSearchText once and clears
                // the flag; otherwise the search text is refreshed on every open.
                if (!HasNoMatches)
                {
                    RefreshSearchText();
                }
                else
                {
                    HasNoMatches = false;
                }
            }
            // When the editor has focus and IsCaretAutoChanged is set, opening the menu puts the
            // caret at the start if IsCaretLeft is set, or at the end otherwise.
            if (editableTextBox.IsFocused && IsCaretAutoChanged)
                editableTextBox.SelectionStart = IsCaretLeft == true ? 0 : editableTextBox.Text.Length;
        }

        /// <summary>
        /// Popup placement callback that returns exactly one placement, below or above the target.
        /// With the popup at Y 500, height 300 and target height 30, downHeight is 830: in a 1040
        /// work area it goes below, and the animation runs from -300 to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        CustomPopupPlacement[] ComputeDropDownPlacement(Size popupSize, Size targetSize, Point offset)
        {
            Point pt = DropDownPopup.PointToScreen(new Point(0, 0));
            double downHeight = pt.Y + popupSize.Height + targetSize.Height;
            //如果下方剩余空间够大，则直接显示在下方，否则选择上方
            if (downHeight < System.Windows.SystemParameters.WorkArea.Height)
            {//如果下方空间够大，则显示在下方
                DropDownPopup.AnimationStartHeight = -popupSize.Height;
                DropDownPopup.AnimationEndHeight = 0;
                CustomPopupPlacement placement1 = new CustomPopupPlacement();
                placement1.Point = new Point(0, targetSize.Height);
                return new CustomPopupPlacement[] { placement1 };
            }
            else if (pt.Y - popupSize.Height > 0)
            {//如果下方空间不够大，而上方空间够大，则显示在上方
                DropDownPopup.AnimationStartHeight = popupSize.Height;
                DropDownPopup.AnimationEndHeight = 0;
                CustomPopupPlacement placement1 = new CustomPopupPlacement();
                placement1.Point = new Point(0, -popupSize.Height);
                return new CustomPopupPlacement[] { placement1 };
            }
            else
            {//如果上下方空间都不够大，弹出方向需要调整
                // Neither side fits, so MaxHeight is capped to the larger space. With Y 200, popup
                // 300, target 30 and work area 400, the space above is 200 and below is 170, so it
                // opens above with MaxHeight 200.
                double maxH1 = pt.Y;
                double maxH2 = SystemParameters.WorkArea.Height - pt.Y - targetSize.Height;
                //选择较大的那一方的剩余空间
                if (maxH1 > maxH2)
                {//如果上方空间大于下方，则显示在上方，并修改最大高度/动画效果的高度
                    DropDownPopup.MaxHeight = maxH1;
                    DropDownPopup.AnimationStartHeight = popupSize.Height;
                    DropDownPopup.AnimationEndHeight = 0;
                    CustomPopupPlacement placement1 = new CustomPopupPlacement();
                    placement1.Point = new Point(0, -popupSize.Height);
                    return new CustomPopupPlacement[] { placement1 };
                }
                else
                {
                    DropDownPopup.MaxHeight = maxH2;
                    DropDownPopup.AnimationStartHeight = -popupSize.Height;
                    DropDownPopup.AnimationEndHeight = 0;
                    CustomPopupPlacement placement1 = new CustomPopupPlacement();
                    placement1.Point = new Point(0, targetSize.Height);
                    return new CustomPopupPlacement[] { placement1 };
                }
            }
        }

        /// <summary>
        /// Uses the same placement rules as ComputeDropDownPlacement, applied to SecondaryPopup and
        /// its animation and MaxHeight, so changes to one should be mirrored in the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        CustomPopupPlacement[] ComputeSecondaryPlacement(Size popupSize, Size targetSize, Point offset)
        {
            Point pt2 = SecondaryPopup.PointToScreen(new Point(0, 0));
            double downHeight = pt2.Y + popupSize.Height + targetSize.Height;
            //如果下方剩余空间够大，则直接显示在下方，否则选择上方
            if (downHeight < System.Windows.SystemParameters.WorkArea.Height)
            {//如果下方空间够大，则显示在下方
                SecondaryPopup.AnimationStartHeight = -popupSize.Height;
                SecondaryPopup.AnimationEndHeight = 0;
                CustomPopupPlacement placement1 = new CustomPopupPlacement();
                placement1.Point = new Point(0, targetSize.Height);
                return new CustomPopupPlacement[] { placement1 };
            }
            else if (pt2.Y - popupSize.Height > 0)
            {//如果下方空间不够大，而上方空间够大，则显示在上方
                SecondaryPopup.AnimationStartHeight = popupSize.Height;
                SecondaryPopup.AnimationEndHeight = 0;
                CustomPopupPlacement placement1 = new CustomPopupPlacement();
                placement1.Point = new Point(0, -popupSize.Height);
                return new CustomPopupPlacement[] { placement1 };
            }
            else
            {//如果上下方空间都不够大，弹出方向需要调整
                double maxH1 = pt2.Y;
                double maxH2 = SystemParameters.WorkArea.Height - pt2.Y - targetSize.Height;
                //选择较大的那一方的剩余空间
                if (maxH1 > maxH2)
                {//如果上方空间大于下方，则显示在上方，并修改最大高度/动画效果的高度
                    SecondaryPopup.MaxHeight = maxH1;
                    SecondaryPopup.AnimationStartHeight = popupSize.Height;
                    SecondaryPopup.AnimationEndHeight = 0;
                    CustomPopupPlacement placement1 = new CustomPopupPlacement();
                    placement1.Point = new Point(0, -popupSize.Height);
                    return new CustomPopupPlacement[] { placement1 };
                }
                else
                {
                    SecondaryPopup.MaxHeight = maxH2;
                    SecondaryPopup.AnimationStartHeight = -popupSize.Height;
                    SecondaryPopup.AnimationEndHeight = 0;
                    CustomPopupPlacement placement1 = new CustomPopupPlacement();
                    placement1.Point = new Point(0, targetSize.Height);
                    return new CustomPopupPlacement[] { placement1 };
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDropDownClosed(object sender, EventArgs e)
        {
            // Closing the drop-down sets the input language again, as opening and focusing do.
            SetInputLanguage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToggleButtonClick(object sender, RoutedEventArgs e)
        {
            ToggleButton togglebutton = sender as ToggleButton;
            // The menu follows the toggle button's checked state, except in multiple mode with
            // IsEnterDropDownClose false, where it is set open on every click, so the button
            // cannot close it in that mode.
            IsDropDownOpen = ((IsEnterDropDownClose == false && SelectionModel == EnumSelectionModel.Multiple) || togglebutton.IsChecked == true);
        }
        #endregion
    }
}
