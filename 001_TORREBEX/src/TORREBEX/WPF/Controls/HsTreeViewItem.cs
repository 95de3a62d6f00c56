/*
 * A tree view item with a three-state check box whose check state is linked to its parent and
 * children. When IsChecked changes, the property callback raises the bubbling CheckedStatusChanged
 * event. If linkage is enabled, it then recomputes the parent's state from its direct children and
 * pushes the new value down to each child. SetCheckState sets the two skip flags just before it
 * assigns IsChecked, so the callback that follows knows which direction not to update. The
 * callback clears both flags when it finishes. Children are found through the
 * ItemContainerGenerator, so only items whose containers have been generated take part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
	public class HsTreeViewItem : TreeViewItem
	{
		/// <summary>
		/// When true, the next IsChecked callback does not recompute the parent from its children.
		/// </summary>
		private bool skipParentUpdate;

		/// <summary>
		/// When true, the next IsChecked callback does not push the new value down to the children.
		/// </summary>
		private bool skipChildUpdate;

		internal bool GetSkipParentUpdate()
		{
			return skipParentUpdate;
		}

		internal void SetSkipParentUpdate(bool value)
		{
			skipParentUpdate = value;
		}

		internal bool GetSkipChildUpdate()
		{
			return skipChildUpdate;
		}

		internal void SetSkipChildUpdate(bool value)
		{
			skipChildUpdate = value;
		}

		public static readonly RoutedEvent CheckedStatusChangedEvent = EventManager.RegisterRoutedEvent("CheckedStatusChanged", RoutingStrategy.Bubble, typeof(HsCheckedStatusChangedEventHandler), typeof(HsTreeViewItem));

		/// <summary>
		/// Nullable so that null can mean a partly checked (indeterminate) item; the default is
		/// false.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(HsTreeViewItem), new UIPropertyMetadata(false, IsChecked_ValueChanged_Call));

		/// <summary>
		/// Set with Inherits, so a value set on a tree or an ancestor item applies to every item
		/// below it unless the item overrides it.
		/// </summary>
		public static readonly DependencyProperty CheckBoxVisibilityProperty = DependencyProperty.RegisterAttached("CheckBoxVisibility", typeof(System.Windows.Visibility), typeof(HsTreeViewItem), new FrameworkPropertyMetadata(System.Windows.Visibility.Visible, FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty CheckBoxIsEnabledProperty = DependencyProperty.RegisterAttached("CheckBoxIsEnabled", typeof(bool), typeof(HsTreeViewItem), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty CheckBoxSizeProperty = HsCheckBox.CheckBoxSizeProperty.AddOwner(typeof(HsTreeViewItem), new FrameworkPropertyMetadata(new Size(18d, 18d), FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty EnableCheckLinkageProperty = DependencyProperty.RegisterAttached("EnableCheckLinkage", typeof(bool), typeof(HsTreeViewItem), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty IsShowExpandBtnProperty = DependencyProperty.Register("IsShowExpandBtn", typeof(bool), typeof(HsTreeViewItem), new UIPropertyMetadata(true, null));

		public HsTreeViewItem()
		{
			DefaultStyleKey = typeof(HsTreeViewItem);
		}

		private void _ExpandBtn_Click(object sender, RoutedEventArgs e)
		{
			// Toggles expansion and clears the selection, so clicking the expand button does not
			// leave the item selected.
			base.IsExpanded = !base.IsExpanded;
			base.IsSelected = false;
			// Marked handled so the click does not continue to bubble as an ordinary item click.
			e.Handled = true;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			DependencyObject parent = VisualTreeHelper.GetParent(this);
			// Walks the visual tree upward until it reaches the nearest enclosing HsTreeViewItem;
			// it returns early for a top-level item.
			while (parent != null && !(parent is HsTreeViewItem))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}
			if (parent == null)
			{
				return;
			}
			HsTreeViewItem hsTreeViewItem = parent as HsTreeViewItem;
			bool? isChecked = hsTreeViewItem.IsChecked;
			bool flag = true;
			// Only a fully checked parent (true) is copied down; a false or null parent leaves
			// this item's default state unchanged.
			if (isChecked.GetValueOrDefault() == flag && isChecked.HasValue)
			{
				// Both skip flags are true, so this late check neither recomputes the parent nor
				// cascades to children.
				SetCheckState(true, true, true);
			}
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is HsTreeViewItem;
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new HsTreeViewItem();
		}

		public event HsCheckedStatusChangedEventHandler CheckedStatusChanged
		{
			add
			{
				AddHandler(CheckedStatusChangedEvent, value);
			}
			remove
			{
				RemoveHandler(CheckedStatusChangedEvent, value);
			}
		}

		internal virtual void RaiseCheckedStatusChanged(HsCheckedStatusChangedEventArgs args)
		{
			RaiseEvent(args);
		}

		/// <summary>
		/// 是否选中
		/// </summary>
		[Description("是否选中")]
		[Browsable(true)]
		public bool? IsChecked
		{
			get
			{
				return (bool?)GetValue(IsCheckedProperty);
			}
			set
			{
				SetValue(IsCheckedProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置勾选框当前的可见性。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(true)]
		[Description("是否显示勾选框")]
		public System.Windows.Visibility CheckBoxVisibility
		{
			get
			{
				return (System.Windows.Visibility)GetValue(CheckBoxVisibilityProperty);
			}
			set
			{
				SetValue(CheckBoxVisibilityProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置勾选框是否启用
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(true)]
		[Description("获取或设置勾选框是否启用")]
		public bool CheckBoxIsEnabled
		{
			get
			{
				return (bool)GetValue(CheckBoxIsEnabledProperty);
			}
			set
			{
				SetValue(CheckBoxIsEnabledProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置勾选框尺寸。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(true)]
		[Description("勾选框尺寸")]
		public System.Windows.Size CheckBoxSize
		{
			get
			{
				return (System.Windows.Size)GetValue(CheckBoxSizeProperty);
			}
			set
			{
				SetValue(CheckBoxSizeProperty, value);
			}
		}

		/// <summary>
		/// 获取或设置是否启用联动效果
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(true)]
		[Description("是否勾选联动")]
		public bool EnableCheckLinkage
		{
			get
			{
				return (bool)GetValue(EnableCheckLinkageProperty);
			}
			set
			{
				SetValue(EnableCheckLinkageProperty, value);
			}
		}

		/// <summary>
		/// 是否显示展开按钮
		/// </summary>
		[Description("是否显示展开按钮")]
		[Browsable(true)]
		public bool IsShowExpandBtn
		{
			get
			{
				return (bool)GetValue(IsShowExpandBtnProperty);
			}
			set
			{
				SetValue(IsShowExpandBtnProperty, value);
			}
		}

		private static void IsChecked_ValueChanged_Call(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HsTreeViewItem hsTreeViewItem = d as HsTreeViewItem;
			if (hsTreeViewItem == null)
			{
				return;
			}
			// The event is raised before the linkage check, so it fires even when
			// EnableCheckLinkage is false.
			hsTreeViewItem.RaiseCheckedStatusChanged(new HsCheckedStatusChangedEventArgs
			{
				RoutedEvent = CheckedStatusChangedEvent,
				Source = hsTreeViewItem,
				IsChecked = hsTreeViewItem.IsChecked,
				Data = hsTreeViewItem.GetDataItem()
			});
			if (!e.Property.Equals(IsCheckedProperty))
			{
				return;
			}
			if (!hsTreeViewItem.EnableCheckLinkage)
			{
				return;
			}
			bool? flag = (bool?)e.NewValue;
			// For example, three siblings with two true and one false give num = 2 and num2 = 1;
			// neither equals 3, so the parent becomes null.
			if (!hsTreeViewItem.GetSkipParentUpdate())
			{
				HsTreeViewItem parentHsTreeViewItem = hsTreeViewItem.GetParentHsTreeViewItem();
				if (parentHsTreeViewItem != null)
				{
					List<HsTreeViewItem> list = parentHsTreeViewItem.GetChildItems(false);
					int num = list.Count((HsTreeViewItem s) => s.IsChecked == true);
					int num2 = list.Count((HsTreeViewItem s) => s.IsChecked == false);
					if (num == list.Count)
					{
						// The parent is updated with skip-child set, so its own callback moves on
						// to the grandparent without overwriting the mixed states of its children.
						parentHsTreeViewItem.SetCheckState(true, false, true);
					}
					else if (num2 == list.Count)
					{
						parentHsTreeViewItem.SetCheckState(false, false, true);
					}
					else
					{
						parentHsTreeViewItem.SetCheckState(null, false, true);
					}
				}
			}
			if (!hsTreeViewItem.GetSkipChildUpdate())
			{
				List<HsTreeViewItem> list2 = hsTreeViewItem.GetChildItems(false);
				foreach (HsTreeViewItem item in list2)
				{
					// Each child receives the same value, null included, with skip-parent set, so
					// it cascades further down without recomputing this item and looping back.
					item.SetCheckState(flag, true, false);
				}
			}
			// Clearing the flags here means each flag affects only the one callback that follows
			// its SetCheckState call.
			hsTreeViewItem.SetSkipChildUpdate(false);
			hsTreeViewItem.SetSkipParentUpdate(false);
		}

		private HsTreeViewItem GetParentHsTreeViewItem()
		{
			DependencyObject parent = VisualTreeHelper.GetParent(this);
			while (parent != null && !(parent is HsTreeViewItem))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}
			return (parent != null) ? (parent as HsTreeViewItem) : null;
		}

		internal List<HsTreeViewItem> GetChildItems(bool deep = false)
		{
			List<HsTreeViewItem> list = new List<HsTreeViewItem>();
			for (int i = 0; i < base.Items.Count; i++)
			{
				// ContainerFromIndex returns null for items whose containers are not generated
				// yet, such as those under a node never expanded, and those items are skipped.
				HsTreeViewItem hsTreeViewItem = (HsTreeViewItem)base.ItemContainerGenerator.ContainerFromIndex(i);
				if (hsTreeViewItem != null)
				{
					list.Add(hsTreeViewItem);
					// With deep set, the list is depth-first pre-order: each child is followed
					// directly by all of its own descendants.
					if (deep && hsTreeViewItem.HasItems)
					{
						List<HsTreeViewItem> list2 = hsTreeViewItem.GetChildItems(deep);
						foreach (HsTreeViewItem item in list2)
						{
							list.Add(item);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Flattens a data hierarchy by reflection, reading the property named gradeNodeName on
		/// each object. Given Children [A, B], where A has Children [C], it returns [A, C, B].
		/// </summary>
		internal List<object> CollectNodesByGradeName(object item, string gradeNodeName)
		{
			List<object> list = new List<object>();
			PropertyInfo propertyInfo = item.GetType().GetProperties().FirstOrDefault(s => s.Name == gradeNodeName);
			object value = propertyInfo.GetValue(item, null);
			if (value != null)
			{
				IEnumerable enumerable;
				// A null value or a value that is not IEnumerable ends the recursion for this
				// branch.
				if ((enumerable = (value as IEnumerable)) != null)
				{
					foreach (object item2 in enumerable)
					{
						list.Add(item2);
						List<object> list2 = CollectNodesByGradeName(item2, gradeNodeName);
						foreach (object item3 in list2)
						{
							list.Add(item3);
						}
					}
				}
			}
			return list;
		}

		internal void SetCheckState(bool? isChecked, bool tmpBindManLinkCheck, bool hsTreeViewItemManLinkCheck)
		{
			// Returning when the value is unchanged leaves the skip flags untouched, because WPF
			// would not call the change callback to clear them.
			if (IsChecked == isChecked)
			{
				return;
			}
			// With linkage off, both directions are forced to be skipped whatever the caller
			// passed.
			tmpBindManLinkCheck = (EnableCheckLinkage ? tmpBindManLinkCheck : true);
			hsTreeViewItemManLinkCheck = (EnableCheckLinkage ? hsTreeViewItemManLinkCheck : true);
			SetSkipParentUpdate(tmpBindManLinkCheck);
			SetSkipChildUpdate(hsTreeViewItemManLinkCheck);
			// The flags must be set before this assignment, because the change callback runs
			// synchronously inside it and reads them.
			IsChecked = isChecked;
		}

		internal object GetDataItem()
		{
			// Falls back to the item itself when no data context is set, so handlers always
			// receive a non-null Data.
			object dataContext = base.DataContext;
			if (dataContext == null)
			{
				dataContext = this;
			}
			return dataContext;
		}

		internal void ShowAllDescendants(bool visible)
		{
			// Only generated descendants are affected; items that have no containers yet keep
			// their default visibility once created.
			List<HsTreeViewItem> list = GetChildItems(true);
			foreach (HsTreeViewItem item in list)
			{
				item.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			}
		}
	}
}
