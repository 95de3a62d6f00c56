/*
 * Extends WPF's TreeView so that each node has a check box and every item container is an
 * HsTreeViewItem, and it keeps the bindable CheckedItems list in step with those check boxes.
 * Check changes raised by items arrive through the CheckedStatusChanged routed event;
 * OnCheckedStatusChanged adds or removes the node's data item, and the data items below it when
 * the node's child containers are not generated yet. When CheckedItems or IsExpandAll is replaced
 * after initialization, the property callback applies the new value again to the containers that
 * already exist. The first Loaded, each change of the items source and each change to its
 * collection view apply the expansion again. Every walk over the tree visits only containers the
 * ItemContainerGenerator has already produced, so nodes that have none are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 树
    /// </summary>
    public class HsTreeView : TreeView
    {
        /// <summary>
        /// Binding path of the ItemsSource on the HierarchicalDataTemplate, captured in
        /// OnItemTemplateChanged. OnCheckedStatusChanged passes it to CollectNodesByGradeName to
        /// reach descendant data whose containers do not exist. It stays null until a hierarchical
        /// template with a path binding is set.
        /// </summary>
        private string itemsSourcePath;
        /// <summary>
        /// Guards HsTreeView_Loaded so the first expansion and the first check application run
        /// once, even though Loaded can fire again when the control re-enters the visual tree.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// Collection view over the current ItemsSource, on which ItemsSourceView_CollectionChanged
        /// is subscribed.
        /// </summary>
        private ICollectionView _itemsSourceView;

        public HsTreeView()
        {
            // Makes the control look up a theme style keyed by HsTreeView instead of the TreeView
            // style.
            DefaultStyleKey = typeof(HsTreeView);
            // The tree handles its own routed event, so a check change raised by an item reaches
            // OnCheckedStatusChanged and updates CheckedItems.
            CheckedStatusChanged += OnCheckedStatusChanged;
        }

        #region CheckedItems

        /// <summary>
        /// 选中项集合
        /// </summary>
        [Description("选中项集合")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IList CheckedItems
        {
            get { return (IList)GetValue(CheckedItemsProperty); }
            set { SetValue(CheckedItemsProperty, value); }
        }

        /// <summary>
        /// 选中项集合属性
        /// </summary>
        public static readonly DependencyProperty CheckedItemsProperty = DependencyProperty.Register(
            "CheckedItems", typeof(IList), typeof(HsTreeView), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnMyStatusChanged)));

        #endregion

        #region IsExpandAll

        /// <summary>
        /// 获取或设置是否展开所有节点。
        /// </summary>
        [Description("获取或设置是否展开所有节点。")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool? IsExpandAll
        {
            get { return (bool?)GetValue(IsExpandAllProperty); }
            set { SetValue(IsExpandAllProperty, value); }
        }

        /// <summary>
        /// 展开所有节点属性。
        /// </summary>
        public static readonly DependencyProperty IsExpandAllProperty = DependencyProperty.Register(
            "IsExpandAll", typeof(bool?), typeof(HsTreeView), new PropertyMetadata(true, OnMyStatusChanged));

        /// <summary>
        /// Shared change callback for CheckedItems and IsExpandAll, which dispatches on the changed
        /// property. It runs only when a property value is replaced, so adding to or removing from
        /// the existing CheckedItems list does not fire it.
        /// </summary>
        private static void OnMyStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsTreeView treeView = d as HsTreeView;
            if (treeView == null) return;
            // Before initialization no containers exist, so the change is ignored here;
            // HsTreeView_Loaded applies the current values later.
            if (!treeView.IsInitialized) return;

            if (e.Property.Equals(CheckedItemsProperty))
            {
                // A null list still unchecks the top-level nodes, because ApplyCheckedItems
                // unchecks first and SetCheckedStatus then does nothing for null.
                IList items = (IList)e.NewValue;
                treeView.ApplyCheckedItems(items);
            }
            else if (e.Property.Equals(IsExpandAllProperty))
            {
                // A null value means each node takes its expansion from its data item's IsExpand
                // property; see ApplyExpandAll.
                bool? isExpand = (bool?)e.NewValue;
                treeView.ApplyExpandAll(isExpand);
            }
        }

        #endregion

        #region EnableCheckLinkage

        /// <summary>
        /// 是否勾选联动
        /// </summary>
        [Description("是否勾选联动")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EnableCheckLinkage
        {
            get { return (bool)GetValue(EnableCheckLinkageProperty); }
            set { SetValue(EnableCheckLinkageProperty, value); }
        }

        /// <summary>
        ///  是否勾选联动属性
        /// </summary>
        public static readonly DependencyProperty EnableCheckLinkageProperty = HsTreeViewItem.EnableCheckLinkageProperty.AddOwner(
            typeof(HsTreeView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        #endregion

        #region CheckBoxVisibility

        /// <summary>
        /// 是否显示勾选框
        /// </summary>
        [Description("是否显示勾选框")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Visibility CheckBoxVisibility
        {
            get { return (Visibility)GetValue(CheckBoxVisibilityProperty); }
            set { SetValue(CheckBoxVisibilityProperty, value); }
        }

        /// <summary>
        ///  是否显示勾选框属性
        /// </summary>
        public static readonly DependencyProperty CheckBoxVisibilityProperty = HsTreeViewItem.CheckBoxVisibilityProperty.AddOwner(
            typeof(HsTreeView), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.Inherits));

        #endregion

        #region CheckBoxIsEnabled

        /// <summary>
        /// 获取或设置勾选框是否启用
        /// </summary>
        [Description("获取或设置勾选框是否启用")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CheckBoxIsEnabled
        {
            get { return (bool)GetValue(CheckBoxIsEnabledProperty); }
            set { SetValue(CheckBoxIsEnabledProperty, value); }
        }

        /// <summary>
        ///  获取或设置勾选框是否启用属性
        /// </summary>
        public static readonly DependencyProperty CheckBoxIsEnabledProperty = HsTreeViewItem.CheckBoxIsEnabledProperty.AddOwner(
            typeof(HsTreeView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        #endregion

        #region CheckBoxSize

        /// <summary>
        /// 勾选框尺寸
        /// </summary>
        [Description("勾选框尺寸")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Size CheckBoxSize
        {
            get { return (Size)GetValue(CheckBoxSizeProperty); }
            set { SetValue(CheckBoxSizeProperty, value); }
        }

        /// <summary>
        ///  勾选框尺寸属性
        /// </summary>
        public static readonly DependencyProperty CheckBoxSizeProperty = HsTreeViewItem.CheckBoxSizeProperty.AddOwner(
            typeof(HsTreeView), new FrameworkPropertyMetadata(new Size(18, 18), FrameworkPropertyMetadataOptions.Inherits));

        #endregion

        #region Styles

        /// <summary>
        /// 获取或设置复选框样式
        /// </summary>
        [Description("获取或设置复选框样式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style CheckBoxStyle
        {
            get { return (Style)GetValue(CheckBoxStyleProperty); }
            set { SetValue(CheckBoxStyleProperty, value); }
        }

        /// <summary>
        /// 复选框样式属性
        /// </summary>
        public static readonly DependencyProperty CheckBoxStyleProperty = DependencyProperty.Register(
            "CheckBoxStyle", typeof(Style), typeof(HsTreeView), new UIPropertyMetadata(new Style()));

        /// <summary>
        /// 获取或设置树开关样式
        /// </summary>
        [Description("获取或设置树开关样式")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Style ToggleButtonStyle
        {
            get { return (Style)GetValue(ToggleButtonStyleProperty); }
            set { SetValue(ToggleButtonStyleProperty, value); }
        }

        /// <summary>
        /// 树开关样式属性
        /// </summary>
        public static readonly DependencyProperty ToggleButtonStyleProperty = DependencyProperty.Register(
            "ToggleButtonStyle", typeof(Style), typeof(HsTreeView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits));
        #endregion

        #region IsUseLine
        /// <summary>
        /// 获取或设置是否使用带线的模板
        /// </summary>
        [Description("获取或设置是否使用带线的模板")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsUseLineTemplate
        {
            get { return (bool)GetValue(IsUseLineTemplateProperty); }
            set { SetValue(IsUseLineTemplateProperty, value); }
        }

        /// <summary>
        /// 是否使用带线的模板属性
        /// </summary>
        public static readonly DependencyProperty IsUseLineTemplateProperty = DependencyProperty.Register("IsUseLineTemplate", typeof(bool), typeof(HsTreeView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        #endregion

        #region ShowExpandMenu

        /// <summary>
        /// 获取或设置是否显示右键折叠菜单
        /// </summary>
        [Description("获取或设置是否显示右键折叠菜单")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool ShowExpandMenu
        {
            get { return (bool)GetValue(ShowExpandMenuProperty); }
            set { SetValue(ShowExpandMenuProperty, value); }
        }

        /// <summary>
        /// 是否显示右键折叠菜单属性
        /// </summary>
        public static readonly DependencyProperty ShowExpandMenuProperty = DependencyProperty.Register("ShowExpandMenu", typeof(bool), typeof(HsTreeView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        #endregion

        #region ShowSelectMenu

        /// <summary>
        /// 获取或设置是否显示右键选中菜单
        /// </summary>
        [Description("获取或设置是否显示右键选中菜单")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool ShowSelectMenu
        {
            get { return (bool)GetValue(ShowSelectMenuProperty); }
            set { SetValue(ShowSelectMenuProperty, value); }
        }

        /// <summary>
        /// 是否显示右键选中菜单属性
        /// </summary>
        public static readonly DependencyProperty ShowSelectMenuProperty = DependencyProperty.Register("ShowSelectMenu", typeof(bool), typeof(HsTreeView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        #endregion

        #region ShowPrimaryNodeExpandBtn

        /// <summary>
        /// 获取或设置是否显示一级节点的展开按钮
        /// </summary>
        [Description("获取或设置是否显示一级节点的展开按钮")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool ShowPrimaryNodeExpandBtn
        {
            get { return (bool)GetValue(ShowPrimaryNodeExpandBtnProperty); }
            set { SetValue(ShowPrimaryNodeExpandBtnProperty, value); }
        }

        /// <summary>
        /// 是否显示一级节点的展开按钮 属性
        /// </summary>
        public static readonly DependencyProperty ShowPrimaryNodeExpandBtnProperty = DependencyProperty.Register("ShowPrimaryNodeExpandBtn", typeof(bool), typeof(HsTreeView), new UIPropertyMetadata(true));
        #endregion

        #region SubExpandBtnMargin

        /// <summary>
        /// 子级展开按钮间距
        /// </summary>
        [Description("子级展开按钮间距")]
        [Browsable(true)]
        public Thickness SubExpandBtnMargin
        {
            get { return (Thickness)GetValue(SubExpandBtnMarginProperty); }
            set { SetValue(SubExpandBtnMarginProperty, value); }
        }

        /// <summary>
        /// 子级展开按钮间距属性
        /// </summary>
        public static readonly DependencyProperty SubExpandBtnMarginProperty = DependencyProperty.Register("SubExpandBtnMargin", typeof(Thickness), typeof(HsTreeView), new UIPropertyMetadata(new Thickness(0)));
        #endregion

        #region CheckedStatusChanged

        /// <summary>
        /// 节点选中状态改变时触发。
        /// </summary>
        [Description("节点选中状态改变时触发。")]
        public event HsCheckedStatusChangedEventHandler CheckedStatusChanged
        {
            // Handlers are stored through the routed event system under the event owned by
            // HsTreeViewItem, so the handler attached in the constructor receives the event with
            // the item as OriginalSource.
            add { this.AddHandler(CheckedStatusChangedEvent, value); }
            remove { this.RemoveHandler(CheckedStatusChangedEvent, value); }
        }

        /// <summary>
        /// 选择更改事件属性。
        /// </summary>
        public static readonly RoutedEvent CheckedStatusChangedEvent = HsTreeViewItem.CheckedStatusChangedEvent.AddOwner(typeof(HsTreeView));
        #endregion

        #region ContextMenuOption

        /// <summary>
        /// 菜单命令属性
        /// </summary>
        public ICommand ContextMenuCommand
        {
            get
            {
                // Each read of the property builds a new command. The parameter is a menu key
                // compared as a string; any key that matches no case is ignored.
                return new RelayCommand<object>(parameter =>
                {
                    string key = parameter.ToString();
                    if (string.IsNullOrEmpty(key)) return;

                    switch (key)
                    {
                        case "ExpandAll":
                            {
                                // Setting IsExpandAll to the value it already holds would not
                                // raise the change callback, so in that case the expansion is
                                // applied directly; otherwise the assignment goes through
                                // OnMyStatusChanged.
                                if (IsExpandAll == true)
                                    ApplyExpandAll(true);
                                else
                                    IsExpandAll = true;
                                break;
                            }
                        case "ExpandNull":
                            {
                                // This is the same pattern for collapsing. When IsExpandAll is
                                // currently null, assigning false applies it through the callback.
                                if (IsExpandAll == false)
                                    ApplyExpandAll(false);
                                else
                                    IsExpandAll = false;
                                break;
                            }
                        case "SelectAll":
                            {
                                // Checks or unchecks every generated node in the tree, one node at
                                // a time, with check linkage switched off; see SetTreeCheck.
                                SetTreeCheck(true);
                                break;
                            }
                        case "SelectNull":
                            {
                                SetTreeCheck(false);
                                break;
                            }
                    }
                });
            }
        }
        #endregion

        #region
        /// <summary>
        /// 设置树选中
        /// </summary>
        /// <param name="items"></param>
        internal void ApplyCheckedItems(IList items)
        {
            // Unchecks the top-level nodes and then checks the containers whose data appears in
            // the list, so the check boxes follow the list instead of being merged with it.
            UncheckAll();
            SetCheckedStatus(items, true);
        }

        /// <summary>
        /// 设置树展开
        /// </summary>
        /// <param name="isExpand"></param>
        internal void ApplyExpandAll(bool? isExpand, ItemsControl itemsControl = null)
        {
            // A top-level call starts at the tree itself, and each recursive call passes a node's
            // container as the next ItemsControl.
            if (itemsControl == null)
            {
                itemsControl = this;
            }
            for (int i = 0; i < itemsControl.Items.Count; i++)
            {
                // ContainerFromIndex returns null for items that have no container yet, such as
                // the children of a collapsed node, so those items and their subtrees are skipped
                // in this pass.
                HsTreeViewItem item = (HsTreeViewItem)itemsControl.ItemContainerGenerator.ContainerFromIndex(i);
                if (item == null)
                    continue;
                if (isExpand == null)
                {
                    // In the null mode, a data item with a property named IsExpand decides the
                    // node's state; a data item without one leaves the node as it is.
                    IList list = itemsControl.Items;
                    System.Reflection.PropertyInfo pinfo = null;
                    if (list != null)
                        pinfo = list[i].GetType().GetProperty("IsExpand");
                    if (pinfo != null)
                        item.IsExpanded = (bool)pinfo.GetValue(list[i], null);
                }
                else
                    item.IsExpanded = isExpand.Value;

                // Recursion into a node runs right after its IsExpanded is set, and the children
                // of a node that has just expanded may still have no containers, so they can be
                // skipped in this pass.
                ApplyExpandAll(isExpand, item);
            }
        }

        /// <summary>
        /// 取消选中
        /// </summary>
        private void UncheckAll()
        {
            // Visits only the top-level containers.
            foreach (object item in Items)
            {
                HsTreeViewItem tvItem = (HsTreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
                if (tvItem == null) continue;
                tvItem.SetCheckState(false, false, false);
            }
        }

        /// <summary>
        /// 设置树选中
        /// </summary>
        /// <param name="isChecked"></param>
        private void SetTreeCheck(bool isChecked)
        {
            // EnableCheckLinkage is inherited by the items, so it is switched off while this loop
            // sets every node itself, and the saved value is restored afterwards.
            bool enableCheckLinkage = EnableCheckLinkage;
            EnableCheckLinkage = false;

            foreach (object item in Items)
            {
                HsTreeViewItem tvItem = (HsTreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
                if (tvItem == null) continue;
                SetCheckedRecursion(tvItem, isChecked);
            }

            EnableCheckLinkage = enableCheckLinkage;
        }

        /// <summary>
        /// 递归子集设置选中
        /// </summary>
        /// <param name="hsTreeViewItem"></param>
        /// <param name="isChecked"></param>
        private void SetCheckedRecursion(HsTreeViewItem hsTreeViewItem, bool isChecked)
        {
            if (hsTreeViewItem == null) return;
            // Nodes that already hold the target state are left untouched.
            if (hsTreeViewItem.IsChecked != isChecked)
            {
                hsTreeViewItem.IsChecked = isChecked;
            }
            // Recurses into every child container returned by GetChildItems(false), so the whole
            // generated subtree gets the same state.
            List<HsTreeViewItem> childList = hsTreeViewItem.GetChildItems(false);
            if (childList == null) return;
            foreach (var child in childList)
            {
                SetCheckedRecursion(child, isChecked);
            }
        }

        /// <summary>
        /// 隐藏一级展开按钮
        /// </summary>
        private void HidePrimaryNodeExpandBtn()
        {
            // Acts only on top-level containers that exist. No change callback is registered for
            // ShowPrimaryNodeExpandBtn, so this runs only from the Loaded handler and from
            // OnItemsSourceChanged.
            for (int i = 0; i < Items.Count; i++)
            {
                HsTreeViewItem item = (HsTreeViewItem)ItemContainerGenerator.ContainerFromIndex(i);
                if (item == null)
                    continue;
                item.IsShowExpandBtn = false;
            }
        }

        /// <summary>
        /// 设置节点项的可见性
        /// </summary>
        /// <param name="items"></param>
        public void SetVisibility(IList items, bool isVisible)
        {
            // Sets the visibility of nodes whose data items are in the list, matched with Contains
            // (that is, Equals). A null or empty list changes nothing. For example, with
            // items=[B], where B is a child of the top-level node A: A is not in the list, so A's
            // GetChildItems(true) is searched, B is found there, and B is collapsed.
            Visibility visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            IList parameters = null;
            if (items != null)
            {
                parameters = new List<object>();
                foreach (var item in items)
                {
                    parameters.Add(item);
                }
            }

            if (parameters != null && parameters.Count > 0)
            {
                foreach (object item in Items)
                {
                    HsTreeViewItem tvItem = (HsTreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
                    if (tvItem == null) continue;

                    // When a top-level node matches, its own subtree is not searched; when
                    // visibility is Visible, ShowAllDescendants(true) is called on the node
                    // instead.
                    if (parameters.Contains(item))
                    {
                        tvItem.Visibility = visibility;
                        if (visibility == Visibility.Visible)
                            tvItem.ShowAllDescendants(true);
                    }
                    else
                    {
                        List<HsTreeViewItem> tvItems = tvItem.GetChildItems(true);

                        foreach (HsTreeViewItem childItem in tvItems)
                        {
                            if (parameters.Contains(childItem.GetDataItem()))
                            {
                                childItem.Visibility = visibility;
                                if (visibility == Visibility.Visible)
                                    childItem.ShowAllDescendants(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置节点项的选中状态
        /// </summary>
        /// <param name="items"></param>
        public IList SetCheckedStatus(IList items, bool isChecked)
        {
            // Returns the data items whose containers were actually set, so items with no
            // generated container are left out. The list passed in is copied before any IsChecked
            // is set, because setting it raises CheckedStatusChanged, and that handler edits
            // CheckedItems, which ApplyCheckedItems passes in as items. For example, with
            // items=[A, C], where A is top-level and C lies under B, both A and C are checked and
            // [A, C] is returned.
            IList result = new List<object>();
            IList parameters = null;
            if (items != null)
            {
                parameters = new List<object>();
                foreach (var item in items)
                {
                    parameters.Add(item);
                }
            }

            if (parameters != null && parameters.Count > 0)
            {
                foreach (object item in Items)
                {
                    HsTreeViewItem tvItem = (HsTreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
                    if (tvItem == null) continue;

                    if (parameters.Contains(item))
                    {
                        tvItem.IsChecked = isChecked;
                        result.Add(item);
                    }
                    else
                    {
                        List<HsTreeViewItem> tvItems = tvItem.GetChildItems(true);

                        foreach (HsTreeViewItem childItem in tvItems)
                        {
                            object data = childItem.GetDataItem();
                            if (parameters.Contains(data))
                            {
                                childItem.IsChecked = isChecked;
                                result.Add(data);
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// The Loaded handler is removed before it is added, so applying the template again does
        /// not attach it twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.Loaded -= HsTreeView_Loaded;
            this.Loaded += HsTreeView_Loaded;
        }

        private void HsTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // _isLoaded is set only after the expansion and check state have been applied, and it
            // is never cleared.
            if (_isLoaded) return;

            // Applies the values that OnMyStatusChanged ignored before the control was
            // initialized: expansion first, then the checks.
            ApplyExpandAll(IsExpandAll);
            ApplyCheckedItems(CheckedItems);

            _isLoaded = true;

            if (!ShowPrimaryNodeExpandBtn) HidePrimaryNodeExpandBtn();
        }

        /// <summary>
        /// Keeps the path only when the new template is a HierarchicalDataTemplate whose
        /// ItemsSource is a Binding with a path; in every other case itemsSourcePath keeps its
        /// earlier value. For example, ItemsSource="{Binding Children}" gives "Children".
        /// </summary>
        protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate)
        {
            base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);
            if (ItemTemplate == null) return;
            HierarchicalDataTemplate template = ItemTemplate as HierarchicalDataTemplate;
            if (template == null) return;
            Binding binding = template.ItemsSource as Binding;
            if (binding == null || binding.Path == null) return;
            itemsSourcePath = binding.Path.Path;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // A source that is already an ICollectionView is used as it is; any other source uses
            // its default view.
            if (newValue == null)
                _itemsSourceView = null;
            else if (newValue is ICollectionView)
                _itemsSourceView = newValue as ICollectionView;
            else
                _itemsSourceView = CollectionViewSource.GetDefaultView(newValue);

            if (_itemsSourceView != null)
            {
                // Removing before adding keeps a view that is set again from getting a second
                // subscription.
                _itemsSourceView.CollectionChanged -= ItemsSourceView_CollectionChanged;
                _itemsSourceView.CollectionChanged += ItemsSourceView_CollectionChanged;
            }

            // Creates a CheckedItems list only when none is bound. It uses the runtime type of the
            // items source when that type has a public parameterless constructor, otherwise a
            // List<object>; that type must implement IList, or the result of the cast is null.
            if (CheckedItems == null)
            {
                // Assigning CheckedItems here raises OnMyStatusChanged, which, once the control is
                // initialized, unchecks the top-level nodes and applies the new empty list.
                if (this.ItemsSource != null && this.ItemsSource.GetType().GetConstructor(Type.EmptyTypes) != null)
                    CheckedItems = Activator.CreateInstance(this.ItemsSource.GetType()) as IList;
                else
                    CheckedItems = new List<object>();
            }

            // Applies the expansion to the new source; containers for the new items may not exist
            // yet, and any that are missing are skipped.
            ApplyExpandAll(IsExpandAll);

            if (!ShowPrimaryNodeExpandBtn) HidePrimaryNodeExpandBtn();
        }

        private void ItemsSourceView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Every add, remove or reset in the view applies IsExpandAll again to all generated
            // nodes, so when it is true or false, nodes the user opened or closed by hand go back
            // to that value.
            ApplyExpandAll(IsExpandAll);
        }

        /// <summary>
        /// Lets HsTreeViewItem objects placed directly in Items serve as their own containers; the
        /// rest of the class casts every container to HsTreeViewItem.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is HsTreeViewItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new HsTreeViewItem();
        }

        /// <summary>
        /// Keeps CheckedItems in step with a single node. Checked adds the node's data, and false
        /// or null removes it. Descendant data is added or removed as well only when the node's
        /// child containers are not generated, since ungenerated children raise no events;
        /// otherwise descendants change the list only through their own events.
        /// </summary>
        private void OnCheckedStatusChanged(object sender, HsCheckedStatusChangedEventArgs e)
        {
            if (CheckedItems == null) return;

            HsTreeViewItem tvItem = e.OriginalSource as HsTreeViewItem;
            if (tvItem == null) return;

            bool? isCheck = tvItem.IsChecked;
            object itemData = tvItem.GetDataItem();
            // Membership uses Equals through Contains, which keeps the same data item from being
            // added twice.
            bool isContain = CheckedItems.Contains(itemData);

            if (isCheck == true)
            {
                if (!isContain)
                {
                    CheckedItems.Add(itemData);

                    // For example, checking a collapsed node P whose data has the children c1 and
                    // c2 under itemsSourcePath adds P, c1 and c2 and skips any already present.
                    if (tvItem.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        List<object> listChildItems = tvItem.CollectNodesByGradeName(tvItem.DataContext, itemsSourcePath);
                        foreach (var children in listChildItems)
                        {
                            if (!CheckedItems.Contains(children))
                                CheckedItems.Add(children);
                        }
                    }
                }
            }
            else
            {
                if (isContain)
                {
                    CheckedItems.Remove(itemData);

                    // The same gate applies when unchecking: descendants are removed from the list
                    // only when the node has no generated child containers.
                    if (tvItem.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        List<object> listChildItems = tvItem.CollectNodesByGradeName(tvItem.DataContext, itemsSourcePath);

                        foreach (var children in listChildItems)
                        {
                            if (CheckedItems.Contains(children))
                                CheckedItems.Remove(children);
                        }
                    }
                }
            }
        }
    }
}
