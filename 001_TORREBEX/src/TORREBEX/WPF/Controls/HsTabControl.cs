/*
 * Adds two features to a WPF tab control: an overflow split button that lists the tabs that do not
 * fit in the header, and drag reordering of tabs. OnApplyTemplate finds the template parts and
 * fills _nodes with the visible TabItems. It also makes _nodes the split button's ItemsSource, so
 * the two share one list. OnItemsChanged and the header size handler keep _nodes in step with
 * Items. Size and selection changes run CalculateLengthIsTooLength, which hides each tab past the
 * header's extent. During a drag, a borderless window follows the cursor with an image of the tab,
 * and DragOver reorders Items and _nodes together.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// HsTabControl.
	/// </summary>
	[TemplatePart(Name ="PART_SplitButton",Type = typeof(HsSplitButton))]
	[TemplatePart(Name = HeaderPanel, Type = typeof(Panel))]
	[TemplatePart(Name = Header, Type = typeof(Grid))]
	public class HsTabControl : BaseHsTabControl
	{
		#region 字段
		/// <summary>
		/// Names of the template parts. DisplayMemberPath makes the split button show each
		/// TabItem's Header property.
		/// </summary>
		private const string Header = "PART_Header";
		private const string HeaderPanel = "HeaderPanel";
		private const string DisplayMemberPath = "Header";
		/// <summary>
		/// 窗体类。
		/// </summary>
		private Window _window;
		/// <summary>
		/// Tab控件标题外部网格。
		/// </summary>
		private Grid _header;
		/// <summary>
		/// 更多按钮。
		/// </summary>
		private HsSplitButton _moreButton;
		/// <summary>
		/// 标题容器
		/// </summary>
		private Panel _headerPanel;
		/// <summary>
		/// 所有显示的TabItem集合。
		/// </summary>
		private ObservableCollection<object> _nodes;
		/// <summary>
		/// 指示是否需要异常Items集合变更事件。
		/// </summary>
		private bool _isExceptItemsChange;
		/// <summary>
		/// AllowDragTabItem依赖属性。
		/// </summary>
		public static readonly DependencyProperty AllowDragTabItemProperty = DependencyProperty.Register("AllowDragTabItem", typeof(bool), typeof(HsTabControl), new PropertyMetadata(false));
		/// <summary>
		/// HeaderBorderBrush依赖属性。
		/// </summary>
		public static readonly DependencyProperty HeaderBorderBrushProperty = DependencyProperty.Register("HeaderBorderBrush", typeof(SolidColorBrush), typeof(HsTabControl), new UIPropertyMetadata(new SolidColorBrush()));
        /// <summary>
        /// HeaderLeftMargin依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderLeftMarginProperty = DependencyProperty.Register("HeaderLeftMargin", typeof(double), typeof(HsTabControl), new PropertyMetadata(10.0, null, Coercion.CoercionCallbacks.OnValidateHeaderMargin));
        /// <summary>
        /// IsHiddenSplitButton依赖属性。
        /// </summary>
        public static readonly DependencyProperty IsHiddenSplitButtonProperty = DependencyProperty.Register("IsHiddenSplitButton", typeof(bool), typeof(HsTabControl), new PropertyMetadata(false));
		#endregion

		#region 构造函数
		static HsTabControl()
		{
			// Makes the control take the theme style keyed to HsTabControl rather than the
			// TabControl style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HsTabControl), new FrameworkPropertyMetadata(typeof(HsTabControl)));
		}
		/// <summary>
		/// 初始化HsTabControl的新实例。
		/// </summary>
		public HsTabControl()
		{
			_window = null;
			// Created here so that OnItemsChanged can add to it before any template has been
			// applied.
			_nodes = new ObservableCollection<object>();
			_isExceptItemsChange = false;
		} 
		#endregion

		#region 属性
		/// <summary>
		/// 获取或设置标题边框颜色。
		/// </summary>
		[Description("获取或设置标题边框颜色。")]
		public SolidColorBrush HeaderBorderBrush
		{
			get { return (SolidColorBrush)GetValue(HeaderBorderBrushProperty); }
			set { SetValue(HeaderBorderBrushProperty, value); }
		}
		/// <summary>
		/// 获取或设置标题左边外边距。
		/// </summary>
		[Browsable(true)]
		[Description("获取或设置标题左边外边距。")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public double HeaderLeftMargin
		{
			get { return (double)GetValue(HeaderLeftMarginProperty); }
			set { SetValue(HeaderLeftMarginProperty, value); }
		}
		/// <summary>
		/// 获取或设置是否允许拖拽TabItem。
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Description("是否启动拖动TabItem。")]
		public bool AllowDragTabItem
		{
			get { return (bool)GetValue(AllowDragTabItemProperty); }
			set { SetValue(AllowDragTabItemProperty, value); }
		}
		/// <summary>
		/// 获取或设置是否显示SplitButton。
		/// </summary>
		[Description("获取或设置是否显示SplitButton。")]
		public bool IsHiddenSplitButton
		{
			get { return (bool)GetValue(IsHiddenSplitButtonProperty); }
			set { SetValue(IsHiddenSplitButtonProperty, value); }
		}
		#endregion

		#region 方法
		/// <summary>
		/// <see cref="E:System.Windows.FrameworkElement.IFrameworkInputElement.ApplyTemplate" />。
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Each part is null if the template does not define it under that name and type.
			_header = GetTemplateChild(Header) as Grid;
			_moreButton = GetTemplateChild("PART_SplitButton") as HsSplitButton;
			_headerPanel = GetTemplateChild(HeaderPanel) as Panel;
			if (Items != null)
			{
				// The list is rebuilt from scratch. Only TabItems whose Visibility is Visible are
				// listed, and only TabItems get the drag handlers; other kinds of item are passed
				// over.
				_nodes.Clear();
				foreach (object item in Items)
				{
					if (item is TabItem)
					{
						TabItem ti = item as TabItem;
						EnableTabDrag(ti);
						if (ti.Visibility.Equals(Visibility.Visible))
							_nodes.Add(item);
					}
				}
			}
			// The overflow wiring needs all three parts; without them only the control's own size
			// handler is attached.
			if (_moreButton != null && _headerPanel != null&&_header!=null)
			{
				_moreButton.ItemsSource = _nodes;
				_moreButton.DisplayMemberPath = DisplayMemberPath;
				_moreButton.SelectionChanged += new SelectionChangedEventHandler(MoreButton_SelectionChanged);
				_headerPanel.SizeChanged += new SizeChangedEventHandler(HeaderPanel_SizeChanged);
				SelectionChanged += new SelectionChangedEventHandler(HsTabControl_SelectionChanged);
			}
			SizeChanged += new SizeChangedEventHandler(HsTabControl_SizeChanged);
		}
		/// <summary>
		/// Lets the tab be dragged and dropped on; removing first keeps a tab met twice (in the
		/// template pass and when added) from holding each handler twice.
		/// </summary>
		private void EnableTabDrag(TabItem ti)
		{
			ti.AllowDrop = true;
			ti.PreviewMouseMove -= new MouseEventHandler(BaseTabItem_MouseMove);
			ti.PreviewMouseMove += new MouseEventHandler(BaseTabItem_MouseMove);
			ti.DragOver -= new DragEventHandler(BaseTabItem_DragOver);
			ti.DragOver += new DragEventHandler(BaseTabItem_DragOver);
		}
		/// <summary>
		/// 整体控件大小变更时触发。
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="SizeChangedEventArgs"/> 包含事件数据。</param>
		private void HsTabControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			CalculateLengthIsTooLength();
		}
		/// <summary>
		/// <see cref="E:System.Windows.Controls.ItemsControl.ItemsChanged" /> 当Items属性发生变更时。
		/// </summary>
		/// <param name="e"><see cref="NotifyCollectionChangedEventArgs"/> 包含事件数据。</param>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			// While a drag reorder is running, only the _nodes sync is skipped.
			base.OnItemsChanged(e);
			if (_isExceptItemsChange)
				return;
			switch (e.Action)
			{
				// Reset only empties the list; items still in Items are not added back.
				case NotifyCollectionChangedAction.Reset:
					{
						_nodes.Clear();
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					{
						foreach (object item in e.OldItems)
						{
							if (_nodes.Contains(item))
								_nodes.Remove(item);
						}
					}
					break;
				case NotifyCollectionChangedAction.Add:
					{
						foreach (object item in e.NewItems)
						{
							if (item is TabItem)
								EnableTabDrag(item as TabItem);
							if (item is TabItem && !(item as TabItem).Visibility.Equals(Visibility.Collapsed))
							{
								// The new tab's place in _nodes is the number of non-collapsed
								// TabItems before it in Items. For example, with Items [A, B
								// collapsed, C] and D added at index 3, j counts A and C, so D
								// goes to _nodes[2].
								int index = Items.IndexOf(item);
								int j = 0;
								for (int i = 0; i < index; i++)
								{
									if (Items[i] is TabItem && !(Items[i] as TabItem).Visibility.Equals(Visibility.Collapsed))
										j++;
								}
								_nodes.Insert(j, item);
							}
						}
					}
					break;
			}
		}
		/// <summary>
		/// 标题尺寸变更时触发。
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="SizeChangedEventArgs"/>包含事件数据。</param>
		private void HeaderPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// With no items the button is hidden and no overflow check is run.
			if (!HasItems)
			{
				_moreButton.Visibility = Visibility.Hidden;
				return;
			}
			// Read back from the split button so that this handler edits the same list the button
			// shows.
			_nodes = _moreButton.ItemsSource as ObservableCollection<object>;
			foreach (object item in Items)
			{
				if (item is TabItem)
				{
					TabItem ti = item as TabItem;
					// A listed tab that is now Collapsed is dropped. An unlisted tab that is
					// Visible is added, while an unlisted Hidden tab stays out.
					if (_nodes.Contains(ti))
					{
						if (ti.Visibility.Equals(Visibility.Collapsed))
							_nodes.Remove(ti);
					}
					else if (ti.Visibility.Equals(Visibility.Visible))
					{
						int index = Items.IndexOf(ti);
						TabItem previous = null;
						if (index > 0)
						{
							// Walks back to the nearest earlier TabItem that is Visible or Hidden;
							// Collapsed ones reset previous and the walk goes on. With Items [A, B
							// collapsed, C] and C unlisted, B is skipped, A is found, and C goes
							// right after A in _nodes.
							for (int i = index - 1; i >= 0; i--)
							{
								if (Items[i] is TabItem)
								{
									previous = Items[i] as TabItem;
									if (previous.Visibility.Equals(Visibility.Visible) || previous.Visibility.Equals(Visibility.Hidden))
										break;
									previous = null;
								}
							}
						}
						if (previous == null)
						{
							_nodes.Insert(0, ti);
						}
						else
						{
							// If previous is not in the list, IndexOf gives -1, so the tab is
							// inserted at 0.
							int previousIndex = _nodes.IndexOf(previous);
							_nodes.Insert(previousIndex + 1, ti);
						}
					}
				}
			}
			CalculateLengthIsTooLength();
			e.Handled = true;
		}
		/// <summary>
		/// <see cref="E:System.Windows.Controls.TabControl.SelectionChanged" /> in derived classes。
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="SelectionChangedEventArgs"/> 包含事件数据。</param>
		private void HsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged also bubbles up from selectors inside tab content. Those events are
			// marked handled here and do not touch the split button.
			if (!(e.Source is HsTabControl))
			{
				e.Handled = true;
				return;
			}
			if (SelectedItem != null && SelectedItem is TabItem)
			{
				// The split button's selection is only set when it differs, so the two selections
				// do not keep resetting each other.
				if (_moreButton.SelectedItem == null || (_moreButton.SelectedItem != null && !_moreButton.SelectedItem.Equals(SelectedItem)))
					_moreButton.SelectedItem = SelectedItem;
			}
		}
		/// <summary>
		///  <see cref="E:System.Windows.Controls.TabControl.SelectionChanged" /> in derived classes。
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="SelectionChangedEventArgs"/>包含事件数据。</param>
		private void MoreButton_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			HsSplitButton moreButton = sender as HsSplitButton;
			if ((moreButton.SelectedItem is TabItem))
			{
				TabItem ti = moreButton.SelectedItem as TabItem;
				if (!SelectedItem.Equals(moreButton.SelectedItem))
				{
					// A Hidden tab is one that overflow pushed out of the header. It is moved to
					// the front, selected and shown, while a tab already shown is only selected.
					// The recount afterwards hides whatever no longer fits.
					if (ti.Visibility.Equals(Visibility.Hidden))
					{
						ItemsMoveToFirst(ti);
						ti.Visibility = Visibility.Visible;
					}
					else
					{
						SelectedItem = ti;
					}
					CalculateLengthIsTooLength();
				}
			}
			e.Handled = true;
		}
		/// <summary>
		/// 当鼠标移动时发生。这是路由事件。
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="MouseEventArgs"/>包含事件数据。</param>
		private void BaseTabItem_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only when dragging is enabled, the left button is down, and the
			// event's source is a TabItem itself.
			if (!AllowDragTabItem)
				return;
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				if ((e.Source is TabItem))
				{
					TabItem item = sender as TabItem;
					// The feedback handlers are attached only for this drag. DoDragDrop blocks
					// until the drop or cancel, and then the preview window is closed and both
					// handlers are removed.
					QueryContinueDragEventHandler handlerQueryContinue = new QueryContinueDragEventHandler(Item_QueryContinueDrag);
					item.QueryContinueDrag += handlerQueryContinue;
					GiveFeedbackEventHandler handlerFeedback = new GiveFeedbackEventHandler(Item_GiveFeedback);
					item.GiveFeedback += handlerFeedback;
					DrapWindow(item);
					// The tab is keyed by its type so that BaseTabItem_DragOver can recognise it.
					DataObject data = new DataObject(typeof(TabItem), item);
					_window.Show();
					DragDrop.DoDragDrop(item, data, DragDropEffects.Move);
					_window.Close();
					_window = null;
					item.GiveFeedback -= handlerFeedback;
					item.QueryContinueDrag -= handlerQueryContinue;
				}
			}
		}
		/// <summary>
		/// <see cref="QueryContinueDragEventHandler"/>
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="QueryContinueDragEventArgs"/>包含事件数据。</param>
		void Item_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			// Runs repeatedly while the drag lasts, keeping the preview window at the cursor.
			DragWindowFire();
		}
		/// <summary>
		/// <see cref="GiveFeedbackEventHandler"/>
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="GiveFeedbackEventArgs"/>包含事件数据。</param>
		void Item_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// Shows the plain arrow cursor instead of the system drag cursors.
			Mouse.SetCursor(Cursors.Arrow);
			e.UseDefaultCursors = false;
			e.Handled = true;
		}
		/// <summary>
		/// <see cref="DragEventHandler"/>
		/// </summary>
		/// <param name="sender">事件源。</param>
		/// <param name="e"><see cref="DragEventArgs"/>包含事件数据。</param>
		private void BaseTabItem_DragOver(object sender, DragEventArgs e)
		{
			if (!AllowDragTabItem)
				return;
			TabItem ti = sender as TabItem;
			IDataObject idataObj = e.Data;
			if (idataObj.GetDataPresent(typeof(TabItem)))
			{
				TabItem tiSource = idataObj.GetData(typeof(TabItem)) as TabItem;
				// Hovering over the dragged tab itself, or dragging a tab from another control,
				// changes nothing.
				if (ti.Equals(tiSource))
					return;
				if (!Items.Contains(tiSource))
					return;
				// The source takes the target's index. With Items [A, B, C], dragging A over C
				// gives remove [B, C] then insert at 2 to [B, C, A]. Dragging C over A gives [C,
				// A, B].
				int targetIndex = Items.IndexOf(ti);
				bool wasSelected = tiSource.IsSelected;
				// The flag makes OnItemsChanged skip this remove and insert, so the tab is not
				// dropped from _nodes and added back. _nodes is moved in one step below instead.
				_isExceptItemsChange = true;
				Items.Remove(tiSource);
				Items.Insert(targetIndex, tiSource);
				_isExceptItemsChange = false;
				// Removing the selected tab moves the selection away, so it is given back.
				if (wasSelected)
					SelectedItem = tiSource;
				if (_moreButton != null)
				{
					// The split button's list is reordered the same way, so the overflow order
					// matches the header order.
					_nodes = _moreButton.ItemsSource as ObservableCollection<object>;
					int index = _nodes.IndexOf(ti);
					int sourceIndex = _nodes.IndexOf(tiSource);
					_nodes.Move(sourceIndex, index);
				}
			}
			e.Handled = true;
		}
		/// <summary>
		/// 检测TabItem长度是否超过容器。
		/// </summary>
		/// <param name="ti">要检测的TabItem。</param>
		private bool IsTooLength(TabItem ti)
		{
			// Sums the extent, with margins, of the listed tabs from the first up to ti: widths
			// when the strip is at the top or bottom, heights otherwise. Index - i runs 0..index.
			// With tab widths 80, 90 and 100 and 250 usable, the sums are 80, 170 and 270, so only
			// the third tab is too long.
			bool isTooLength = false;
			_nodes = _moreButton.ItemsSource as ObservableCollection<object>;
			int index = _nodes.IndexOf(ti);
			double length = 0;
			if (TabStripPlacement.Equals(Dock.Top) || TabStripPlacement.Equals(Dock.Bottom))
			{
				for (int i = index; i >= 0; i--)
				{
					TabItem itemTI = _nodes[index - i] as TabItem;
					length += (itemTI.ActualWidth + itemTI.Margin.Left + itemTI.Margin.Right);
				}
				// The space available is the header grid's size less the panel's margins on that
				// axis.
				if (length > _header.ActualWidth - _headerPanel.Margin.Left - _headerPanel.Margin.Right)
				{
					isTooLength = true;
				}
			}
			else
			{
				for (int i = index; i >= 0; i--)
				{
					TabItem itemTI = _nodes[index - i] as TabItem;
					length += (itemTI.ActualHeight + itemTI.Margin.Top + itemTI.Margin.Bottom);
				}
				if (length > _header.ActualHeight - _headerPanel.Margin.Top - _headerPanel.Margin.Bottom)
				{
					isTooLength = true;
				}
			}
			return isTooLength;
		}
		/// <summary>
		/// 将选择项并添加在Items首位。
		/// </summary>
		/// <param name="item">要移动的TabItem。</param>
		private void ItemsMoveToFirst(TabItem item)
		{
			// This remove and insert is not flagged, so OnItemsChanged also takes the tab out of
			// _nodes and puts it back at index 0, because no tabs come before it.
			Items.Remove(item);
			Items.Insert(0, item);
			SelectedItem = item;
		}
		/// <summary>
		/// 计算长度是否加载，并将不在范围内的TabItem放到Menu中。
		/// </summary>
		private void CalculateLengthIsTooLength()
		{
			// Tabs are checked in list order. Each tab that fits is shown, and each tab that
			// overflows is hidden, or kept visible when IsHiddenSplitButton is set. The button's
			// visibility is rewritten on every pass, so the last tab decides whether it shows.
			if (_moreButton == null)
				return;
			_nodes = _moreButton.ItemsSource as ObservableCollection<object>;
			if (_nodes != null && _nodes.Count > 0)
			{
				foreach (object item in _nodes)
				{
					TabItem ti = item as TabItem;
					if (IsTooLength(ti))
					{
						if (SelectedItem!=null&&SelectedItem.Equals(ti))
						{
							// A selected tab that overflows even at the front cannot be moved
							// further, so only the button is shown.
							if (SelectedIndex == 0)
							{
								_moreButton.Visibility = Visibility.Visible;
								return;
							}
							// The selected tab is moved to the front and the count starts again.
							// This changes _nodes, so the loop must stop at once after the
							// recursive call.
							ItemsMoveToFirst(ti);
							ti.Visibility = Visibility.Visible;
							CalculateLengthIsTooLength();
							break;
						}
						else
						{
							ti.Visibility = IsHiddenSplitButton? Visibility.Visible:Visibility.Hidden;
							_moreButton.Visibility =IsHiddenSplitButton? Visibility.Collapsed:Visibility.Visible;
						}
					}
					else
					{
						ti.Visibility = Visibility.Visible;
						_moreButton.Visibility = IsHiddenSplitButton?Visibility.Collapsed:Visibility.Hidden;
					}
				}
			}
		}
		/// <summary>
		/// 将窗体放入方法。
		/// </summary>
		/// <param name="visual">指定的对象。</param>
		private void DrapWindow(Visual visual)
		{
			// The preview is a borderless, transparent, topmost window that cannot be hit-tested
			// or dropped on. It is owned by the control's window and kept off the taskbar.
			_window = new Window();
			_window.WindowStyle = WindowStyle.None;
			_window.AllowsTransparency = true;
			_window.AllowDrop = false;
			_window.Background = null;
			_window.IsHitTestVisible = false;
			_window.SizeToContent = SizeToContent.WidthAndHeight;
			_window.Topmost = true;
			_window.Owner = Window.GetWindow(this);
			_window.ShowInTaskbar = false;
			Rectangle r = new Rectangle();
			// The rectangle takes the tab's current size and paints it with a VisualBrush of the
			// tab, so the preview mirrors how the tab looks.
			r.Width = (visual as FrameworkElement).ActualWidth;
			r.Height = (visual as FrameworkElement).ActualHeight;
			r.Fill = new VisualBrush(visual);
			_window.Content = r;
			DragWindowFire();
		}
		/// <summary>
		/// 触发窗体拖动。
		/// </summary>
		private void DragWindowFire()
		{
			// Places the window's top-left corner at the cursor position given by the native call.
			// If that call fails, the window stays where it was.
			if (_window != null)
			{
				CursorInterop.NativeCursor.CursorPosition p;
				if (!CursorInterop.NativeCursor.GetCursorPos(out p))
				{
					return;
				}
				_window.Left = p.X;
				_window.Top = p.Y;
			}
		}
		#endregion
	}
}
