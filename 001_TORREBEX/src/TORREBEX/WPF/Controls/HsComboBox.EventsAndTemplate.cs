/*
 * Handles the combo box's dependency-property changes, routed events, bindable commands and
 * template setup. OnComboBoxPropertyChanged is the central change handler: it keeps IsSelectAll in
 * step with CheckedItems and the item list, removes duplicate keys from a new CheckedItems list,
 * and checks that a new CheckedItem is really in ItemsSource. OnApplyTemplate wires up one of two
 * templates, chosen by EnableCheckLabelModel: a plain text box with a secondary popup, or an
 * editable text box with its own popup, toggle button, optional search box and select-all check
 * box. Changes to ItemsSource reset checked state and text, then rebuild the wrapped checkable
 * items unless the source is already a view or a CheckableItem collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// HsComboBox控件
    /// 可继承于ComboBox类
    /// </summary>
    public partial class HsComboBox : ComboBox, IInputControl, ILabelControl,IItemsControl
    {
        #region Methods And Properties

        #region  DependencyProperty

        /// <summary>
        /// 简化显示属性
        /// </summary>
        public bool IsSimplifyShow
        {
            get
            {
                return (bool)GetValue(IsSimplifyShowProperty);
            }
            set
            {
                SetValue(IsSimplifyShowProperty, value);
            }
        }

        private static void IgnorePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as HsComboBox;
            if (ctrl == null) return;
        }

        /// <summary>
        /// 计算各显示列的宽度
        /// </summary>
        private bool TryBuildColumnWidths()
        {
            // The dictionary is emptied first so widths from an earlier item list never survive a
            // rebuild.
            columnWidths.Clear();
            bool hasValues = false;
            string[] columns = DisplayColumnNames.Split(new[] { SplitMark });
            var source = allItems;
            // Returns false without measuring when there are no items, leaving columnWidths empty.
            if (columns == null || source == null || columns.Length == 0 || source.Count == 0) return false;

            foreach (string column in columns)
            {
                var values = new List<string>();
                foreach (var item in source)
                {
                    // The returned flag follows the last item visited: it is true only if that
                    // item produced column values, whatever earlier items held.
                    var cells = item.GetColumnValues();
                    if (cells == null || cells.Count == 0)
                    {
                        hasValues = false;
                    }
                    else
                    {
                        values.Add(cells[column]);
                        hasValues = true;
                    }
                }

                // When a column name is repeated in DisplayColumnNames, only its first occurrence
                // gets a width.
                if (columnWidths != null && !columnWidths.ContainsKey(column))
                {
                    // Each column gets its widest text plus 10 units of padding. For example,
                    // widths 12 and 24 give 34; a column with no values gets 10.
                    columnWidths.Add(column, MeasureMaxWidth(values) + 10d);
                }
            }
            return hasValues;
        }

        /// <summary>
        /// 取文本集合中的最大显示宽度
        /// </summary>
        private double MeasureMaxWidth(List<string> values)
        {
            // An empty list gives 0, so the caller's padding alone decides the width.
            double max = 0d;
            foreach (string value in values)
            {
                double width = MeasureText(value).Width;
                if (max < width)
                {
                    max = width;
                }
            }
            return max;
        }

        /// <summary>
        /// 依赖属性改变时的处理
        /// </summary>
        private static void OnComboBoxPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as HsComboBox;
            if (ctrl == null) return;

            // ItemsSource is handled before the IsInitialized check, so items set in XAML are
            // loaded even before initialization finishes.
            if (e.Property.Equals(ItemsSourceProperty))
            {
                var source = (IEnumerable)e.NewValue;
                ctrl.SetItemsSource(source);
                // When every item is already checked, IsSelectAll is set to true with
                // checkAllGuard raised during the assignment and lowered straight after.
                if (ctrl.CheckedItems != null && ctrl.allItems != null && ctrl.CheckedItems.Count != 0 && ctrl.CheckedItems.Count == ctrl.allItems.Count)
                {
                    ctrl.checkAllGuard = true;
                    ctrl.IsSelectAll = true;
                    ctrl.checkAllGuard = false;
                }
            }

            // Every change below is ignored until initialization. OnInitialized then applies
            // EnableCheckLabelModel itself, because changes made before that never reach
            // ApplyVirtualization.
            if (!ctrl.IsInitialized) return;

            if (e.Property.Equals(IsSelectAllProperty))
            {
                // A null IsSelectAll means a partial selection, so no bulk check or uncheck is
                // done.
                if (ctrl.IsSelectAll.HasValue)
                {
                    ctrl.OnCheckAllChanged(ctrl.IsSelectAll.Value);
                }
            }

            if (e.Property.Equals(IsSelectAllFliterProperty))
            {
                // A change to the filtered select-all flag recomputes the overall select-all
                // state.
                ctrl.IsSelectAll = ctrl.ComputeSelectAllState();
            }

            if (e.Property.Equals(CheckedItemsProperty))
            {
                // Some but not all items checked gives an indeterminate (null) select-all state;
                // all checked gives true. An empty or null CheckedItems leaves IsSelectAll as it
                // is.
                if (ctrl.CheckedItems != null && ctrl.allItems != null && ctrl.CheckedItems.Count != 0 && ctrl.CheckedItems.Count < ctrl.allItems.Count)
                {
                    ctrl.IsSelectAll = null;
                }
                if (ctrl.CheckedItems != null && ctrl.allItems != null && ctrl.CheckedItems.Count != 0 && ctrl.CheckedItems.Count == ctrl.allItems.Count)
                {
                    ctrl.IsSelectAll = true;
                }

                var list = (IList)e.NewValue;
                // Duplicates are removed only in multiple selection mode. The list passed as the
                // new value is edited in place.
                if (list != null && list.Count > 0 && ctrl.SelectionModel == EnumSelectionModel.Multiple)
                {
                    string[] columns = ctrl.GetDisplayColumns();
                    // Without an explicit Key, the first display column serves as the key property
                    // name.
                    string keyName = ctrl.Key == null ? columns[0] : ctrl.Key;
                    if (!string.IsNullOrEmpty(keyName))
                    {
                        var keys = new List<object>();
                        var duplicates = new List<object>();
                        foreach (object item in list)
                        {
                            if (item == null) continue;

                            // Keys are read by reflection. Items without that property, or whose
                            // key is null, are never treated as duplicates.
                            PropertyInfo property = item.GetType().GetProperty(keyName);
                            if (property != null)
                            {
                                object rawKey = property.GetValue(item, null);
                                if (rawKey == null) continue;
                                string keyValue = rawKey.ToString();
                                // Keys are compared as strings. The first item with a key is kept
                                // and every later one is marked, so keys "A","B","A" remove only
                                // the third item.
                                if (keys.Contains(keyValue))
                                {
                                    duplicates.Add(item);
                                }
                                keys.Add(keyValue);
                            }
                        }
                        // Duplicates are gathered first and removed after the loop, because
                        // removing items while enumerating the list would invalidate the
                        // enumeration.
                        keys.Clear();
                        foreach (object duplicate in duplicates)
                        {
                            list.Remove(duplicate);
                        }
                        duplicates.Clear();
                    }
                }
                ctrl.SetCheckedItemsFromList(list);
            }

            if (e.Property.Equals(CheckedItemProperty))
            {
                object newItem = e.NewValue;
                // SavedCheckedItem is updated only when the change did not come from text editing.
                // The edit flag is then reset so the next change is judged fresh.
                if (!ctrl.IsTextEdited)
                {
                    ctrl.SavedCheckedItem = newItem;
                }
                ctrl.IsTextEdited = false;

                if (ctrl.EnableCheckLabelModel)
                {
                    // In label mode a null item clears the text and returns before
                    // NotifyCheckedItem, unless the null comes from clearing the label itself.
                    if (newItem == null && !ctrl.isClearingLabel)
                    {
                        ctrl.SetEditText("");
                        return;
                    }
                }

                // The item must be the very same reference as one in ItemsSource (object ==
                // compares references). Otherwise null is passed on, so an equal but different
                // instance counts as not found.
                if (ctrl.ItemsSource != null && newItem != null)
                {
                    bool found = false;
                    foreach (object item in ctrl.ItemsSource)
                    {
                        if (item == newItem)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found) newItem = null;
                }
                ctrl.NotifyCheckedItem(newItem);
            }
            else if (e.Property.Equals(EnableCheckLabelModelProperty))
            {
                // These else-if branches run only when the changed property is not CheckedItem;
                // each handles a single property.
                ctrl.ApplyVirtualization((bool)e.NewValue);
            }
            else if (e.Property.Equals(InnerTextProperty))
            {
                ctrl.SetEditText((string)e.NewValue);
            }
            else if (e.Property.Equals(ValidationRulesProperty))
            {
                if (ctrl.EnableCheckLabelModel)
                {
                    // The validation rules are always passed to the editable text box part. It is
                    // created if missing, so rules can be set before the template applies.
                    var textBox = ctrl.GetOrCreateTemplatePart<HsTextBox>("PART_EditableTextBox_ct");
                    textBox.ValidationRules = (ValidationRuleCollection)e.NewValue;
                }
                else
                {
                    var textBox = ctrl.GetOrCreateTemplatePart<HsTextBox>("PART_EditableTextBox_ct");
                    textBox.ValidationRules = (ValidationRuleCollection)e.NewValue;
                }
            }
        }

        #endregion

        #region Event

        #region  CustomCheckedAll

        /// <summary>
        /// CustomCheckedAll
        /// </summary>
        [Description("当下拉选项选中状态改变时发生。")]
        public event RoutedEventHandler CustomCheckedAll
        {
            add
            {
                AddHandler(CustomCheckedAllEvent, value);
            }

            remove
            {
                RemoveHandler(CustomCheckedAllEvent, value);
            }
        }

        /// <summary>
        /// OnCheckedAll
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnCustomCheckedAll(RoutedEventArgs args)
        {
            // Route, source and Handled are reset each time, so a reused args object is raised as
            // a fresh, unhandled CustomCheckedAll event.
            args.RoutedEvent = HsComboBox.CustomCheckedAllEvent;
            args.Source = this;
            args.Handled = false;
            RaiseEvent(args);
        }
        #endregion
        #region Checked

        /// <summary>
        /// An event reporting that the IsChecked property state is changed.
        /// </summary>
        [Description("当下拉选项选中状态改变时发生。")]
        public event HsCheckedEventHandle Checked
        {
            add
            {
                AddHandler(CheckedEvent, value);
            }

            remove
            {
                RemoveHandler(CheckedEvent, value);
            }
        }

        /// <summary>
        /// A method invoked when the Checked event state changes before the event is actually raised. 
        /// </summary>
        protected virtual void OnChecked(HsCheckedEventArgs args)
        {
            // When automatic checking is off, no Checked event is raised at all, so handlers never
            // see those changes.
            if (!isAutoCheckEnabled) return;

            args.RoutedEvent = HsComboBox.CheckedEvent;
            args.Source = this;
            RaiseEvent(args);
        }
        #endregion

        #region LockChanged

        /// <summary>
        /// LockChanged
        /// </summary>
        [Description("当此元素的IsLock属性值改变时发生。")]
        public event RoutedEventHandler LockChanged
        {
            add
            {
                AddHandler(LockChangedEvent, value);
            }

            remove
            {
                RemoveHandler(LockChangedEvent, value);
            }
        }
        #endregion

        #region ValidationResultChanged

        /// <summary>
        /// ValidationResultChanged
        /// </summary>
        [Description("当此元素的HasValidationError属性值改变时发生。")]
        public event HsValidationResultEventHandle ValidationResultChanged
        {
            add
            {
                AddHandler(ValidationResultChangedEvent, value);
            }

            remove
            {
                RemoveHandler(ValidationResultChangedEvent, value);
            }
        }
        #endregion

        #region TextChanged

        /// <summary>
        /// TextChanged
        /// </summary>
        [Description("输入框字符发生改变事件")]
        public event TextChangedEventHandler TextChanged
        {
            add
            {
                AddHandler(TextChangedEvent, value);
            }
            remove
            {
                RemoveHandler(TextChangedEvent, value);
            }
        }
        #endregion

        #region DeleteItem

        /// <summary>
        /// DeleteItem
        /// </summary>
        [Description("下拉列表删除项事件")]
        public event HsDeleteItemEventHandle DeleteItem
        {
            add
            {
                AddHandler(DeleteItemEvent, value);
            }

            remove
            {
                RemoveHandler(DeleteItemEvent, value);
            }
        }

        /// <summary>
        /// A method invoked when the DeleteItem event state changes before the event is actually raised. 
        /// </summary>
        protected virtual void OnDeleteItem(HsDeleteItemEventArgs args)
        {
            // The args passed in are re-targeted to DeleteItemEvent with this control as source
            // before bubbling.
            args.RoutedEvent = HsComboBox.DeleteItemEvent;
            args.Source = this;
            RaiseEvent(args);
        }

        #endregion

        #region LabelContentMouseLeftButtonDown

        /// <summary>
        /// LabelContentMouseLeftButtonDown
        /// </summary>
        [Description("当LabelContent元素鼠标左键点击时发生。")]
        public event RoutedEventHandler LabelContentMouseLeftButtonDown
        {
            add
            {
                AddHandler(LabelContentMouseLeftButtonDownEvent, value);
            }

            remove
            {
                RemoveHandler(LabelContentMouseLeftButtonDownEvent, value);
            }
        }
        #endregion


        /// <summary>
        /// OnLabelContentMouseLeftButtonDown
        /// </summary>
        protected virtual void OnLabelContentMouseLeftButtonDown()
        {
            // A new args object is built for each click, so the event carries no mouse data, only
            // this control as source.
            var evt = new RoutedEventArgs();
            evt.RoutedEvent = LabelContentMouseLeftButtonDownEvent;
            evt.Source = this;
            RaiseEvent(evt);
        }
        #endregion

        #region ICommand
        /// <summary>
        /// SetItemCheckStateCommand 
        /// </summary>
        public ICommand SetItemCheckStateCommand
        {
            get
            {
                // Each read of these command properties returns a new RelayCommand instance, so
                // bindings hold their own copy bound to the handler method.
                return new RelayCommand<bool?>(OnCheckAllChanged);
            }
        }
        /// <summary>
        /// SelectAllFliterItemCommand
        /// </summary>
        public ICommand SelectAllFliterItemCommand
        {
            get
            {
                return new RelayCommand<bool?>(ApplyCheckAll);
            }
        }

        /// <summary>
        /// ClearComboboxItemCommand
        /// </summary>
        public ICommand ClearComboboxItemCommand
        {
            get
            {
                return new RelayCommand<object>(HandleDeleteItem);
            }
        }


        /// <summary>
        /// ClearComboboxTextCommand
        /// </summary>
        public ICommand ClearComboboxTextCommand
        {
            get
            {
                return new RelayCommand(ClearInputText);
            }
        }
        #endregion

        #region LifeCycle

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Applies the virtualization setting for the initial EnableCheckLabelModel value,
            // which the change handler skips before initialization.
            ApplyVirtualization(EnableCheckLabelModel);
        }

        #region OnApplyTemplate
        /// <summary>
        /// OnApplyTemplate
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The label click handler is attached only when LabelContent has text at template
            // time.
            if (!string.IsNullOrEmpty(LabelContent))
            {
                labelTextBlock = GetOrCreateTemplatePart<TextBlock>("PART_LabelContent");
                labelTextBlock.MouseLeftButtonDown += OnLabelMouseLeftButtonDown;
            }
            IsKeyboardFocusWithinChanged += StartEffectPulse;

            if (!EnableCheckLabelModel)
            {
                // The secondary popup is looked up only once; it is the last HsComboBoxPopup found
                // under this control in the visual tree.
                if (SecondaryPopup == null)
                {
                    var popups = VisualTreeUtil.VisualTreeFinder.FindChildren<HsComboBoxPopup>(this, null);
                    if (popups.Count > 0)
                    {
                        SecondaryPopup = popups[popups.Count - 1];
                        if (!double.IsNaN(PopupMinWidth))
                        {
                            SecondaryPopup.MinWidth = PopupMinWidth;
                        }
                        SecondaryPopup.CustomPopupPlacementCallback += ComputeSecondaryPlacement;
                        // Removing the handler before adding it keeps a single subscription when
                        // the template is applied again.
                        SecondaryPopup.Closed -= OnDropDownClosed;
                        SecondaryPopup.Closed += OnDropDownClosed;
                    }
                }

                plainTextBox = GetOrCreateTemplatePart<HsTextBox>("PART_EditableTextBox_ct");
                if (plainTextBox != null)
                {
                    plainTextBox.AddValidationResultChangedHandler(OnPlainTextValidationChanged);
                }
            }
            else
            {
                DropDownPopup = GetOrCreateTemplatePart<HsComboBoxPopup>("PART_Popup");
                if (!double.IsNaN(PopupMinWidth))
                {
                    DropDownPopup.MinWidth = PopupMinWidth;
                }
                DropDownPopup.Closed -= OnDropDownOpened;
                DropDownPopup.Closed += OnDropDownOpened;
                DropDownPopup.Opened -= OnPopupOpened;
                DropDownPopup.Opened += OnPopupOpened;
                DropDownPopup.OnOpenNotify += OnPopupOpenNotify;

                // In label mode the placement callback is assigned rather than added, so it
                // replaces any callback set before.
                DropDownPopup.CustomPopupPlacementCallback = ComputeDropDownPlacement;

                eToggleButton = GetOrCreateTemplatePart<ToggleButton>("PART_DropDownToggle");
                eToggleButton.Checked -= OnToggleButtonClick;
                eToggleButton.Checked += OnToggleButtonClick;
                eToggleButton.Unchecked -= OnToggleButtonClick;
                eToggleButton.Unchecked += OnToggleButtonClick;

                editableTextBox = GetOrCreateTemplatePart<HsTextBox>("PART_EditableTextBox_ct");
                // Mouse wheel input over the text box is copied into a new event and raised on the
                // popup, so the list scrolls while the pointer is over the text.
                editableTextBox.PreviewMouseWheel += (obj, evt) =>
                {
                    var eventArg = new MouseWheelEventArgs(evt.MouseDevice, evt.Timestamp, evt.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    DropDownPopup.RaiseEvent(eventArg);
                };
                editableTextBox.TextChanged -= OnEditableTextChanged;
                editableTextBox.TextChanged += OnEditableTextChanged;
                editableTextBox.GotFocus -= OnEditorGotFocus;
                editableTextBox.GotFocus += OnEditorGotFocus;
                editableTextBox.LostFocus -= OnEditableTextLostFocus;
                editableTextBox.LostFocus += OnEditableTextLostFocus;
                editableTextBox.PreviewMouseLeftButtonDown -= OnMouseDownSelectAll;
                editableTextBox.PreviewMouseLeftButtonDown += OnMouseDownSelectAll;


                // With everything selected and simplified display on, the text is filled at once
                // rather than after the next selection change.
                if (IsSelectAll != null && IsSelectAll == true && IsSimplifyShow)
                {
                    SetDisplayText(BuildDisplayText());
                }

                if (DropDownPopupSearchMode)
                {
                    SearchTextBox = GetOrCreateTemplatePart<HsTextBox>("PART_DropDownPopupSearchTb");
                    SearchTextBox.TextChanged -= OnSearchTextChanged;
                    SearchTextBox.TextChanged += OnSearchTextChanged;
                    SearchTextBox.GotFocus -= OnEditorKeyboardFocus;
                    SearchTextBox.GotFocus += OnEditorKeyboardFocus;
                    SearchTextBox.LostFocus -= OnTextFilterRequested;
                    SearchTextBox.LostFocus += OnTextFilterRequested;

                    // A search row with its own select-all is shown only in multiple selection
                    // mode; there the search box's lock button and validation border are hidden.
                    if (DropDownPopupSearchMode && SelectionModel == EnumSelectionModel.Multiple)
                    {
                        DropDownPopupSearchVisibility = Visibility.Visible;
                        SearchTextBox.LockButtonVisibility = Visibility.Collapsed;
                        SearchTextBox.ShowValidationBorder = false;
                    }
                }

                DropDownScroller = GetOrCreateTemplatePart<ScrollViewer>("DropDownScrollViewer");

                editableTextBox.AddValidationResultChangedHandler(OnEditableTextValidationChanged);

                // Text cached before the template existed is now pushed into the new text box, and
                // any InnerText overrides it next.
                if (ItemTextCache != null && ItemTextCache.Count > 0) SetDisplayText(BuildDisplayText());

                if (!string.IsNullOrEmpty(InnerText))
                {
                    SetEditText(InnerText);
                }

                if (SelectionModel == EnumSelectionModel.Multiple)
                {
                    // Which select-all check box is used depends on whether the search row is
                    // visible, since each layout has its own.
                    if (DropDownPopupSearchVisibility == Visibility.Visible)
                    {
                        selectAllCheckBox = this.GetTemplateChild("PART_DropDownPopupSearchTbSelectAllCb") as HsCheckBox;
                    }
                    else
                        selectAllCheckBox = GetTemplateChild("PART_AllowMultipleTbSelectAllCb") as HsCheckBox;
                    if (selectAllCheckBox != null)
                    {
                        // The check box reflects the current selection: none checked gives false,
                        // all checked gives true, and anything in between gives the indeterminate
                        // null.
                        if (CheckedItems == null || (CheckedItems != null && CheckedItems.Count == 0))
                        {
                            selectAllCheckBox.IsChecked = false;
                        }
                        else
                        {
                            if (allItems != null && allItems.Count.Equals(CheckedItems.Count))
                            {
                                selectAllCheckBox.IsChecked = true;
                            }
                            else
                            {
                                selectAllCheckBox.IsChecked = null;
                            }
                        }

                    }
                }

            }
        }
        #endregion
        #region 第三方事件
        /// <summary>
        /// PopupOpenNotify
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPopupOpenNotify(object sender, RoutedEventArgs e)
        {
            // The select-all check box is refreshed each time the popup reports it is opening, so
            // it matches checks made while it was closed.
            UpdateSelectAllCheckBox();
        }
        /// <summary>
        /// LabelContent_MouseLeftButtonDown
        /// </summary>
        private void OnLabelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnLabelContentMouseLeftButtonDown();
        }
        /// <summary>
        /// Popup_Opened
        /// </summary>
        private void OnPopupOpened(object sender, EventArgs e)
        {
        }


        #region OnPreviewMouseLeftButtonDown
        /// <summary>
        /// OnPreviewMouseLeftButtonDown
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // For a non-editable box, the HWND of the window hosting the active text box is passed
            // to SetActiveWindow before the normal mouse handling runs.
            if (!IsEditable)
            {
                if (!EnableCheckLabelModel)
                {

                    if (plainTextBox != null)
                    {
                        var source = PresentationSource.FromVisual(plainTextBox) as HwndSource;
                        if (source != null)
                        {
                            SetActiveWindow(source.Handle);
                        }
                    }

                }
                else
                {

                    if (editableTextBox != null)
                    {
                        var source = PresentationSource.FromVisual(editableTextBox) as HwndSource;
                        if (source != null)
                        {
                            SetActiveWindow(source.Handle);
                        }
                    }
                }
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }
        #endregion
        #endregion

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (newValue == null)
            {
                // A null source clears all items, checks, text and cached text. CheckedItem is
                // kept when the control sits in a data grid.
                if (allItems != null) allItems.Clear();
                if (CheckedItems != null) CheckedItems.Clear();
                if (CheckedItem != null && IsOnDatagrid == false) CheckedItem = null;
                if (editableTextBox != null) editableTextBox.Text = "";
                ItemTextCache.Clear();
                return;
            }

            // Nothing is done when the new source is the control's own item collection, so
            // reassigning it does not clear the selection.
            if (newValue.Equals(allItems)) return;

            if (newValue != null && oldValue != null && !newValue.Equals(oldValue))
            {
                // Switching from one source to another clears checks and text unless focus is
                // locked; the text cache is always cleared.
                if (CheckedItems != null && !isFocusLocked) CheckedItems.Clear();
                if (CheckedItem != null && IsOnDatagrid == false && !isFocusLocked)
                {
                    CheckedItem = null;
                }
                if (editableTextBox != null && !isFocusLocked) editableTextBox.Text = "";
                ItemTextCache.Clear();
            }

            // Sources that are already a CollectionView or a CheckableItem collection are used as
            // given. Any other source is wrapped by RefreshCheckableItems.
            if (newValue is System.Windows.Data.CollectionView) return;
            if (newValue is ObservableCollection<CheckableItem>) return;

            RefreshCheckableItems();
        }



        #endregion
        protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate)
        {
            base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);
        }
        #endregion
    }
}
