/*
 * Pairs two HsDataGrid instances taken from the template parts PART_View_Left and PART_View_Right
 * and keeps them in step. Once the template is applied, vertical scrolling, the selected item and
 * row-details expansion on one grid are copied to the other. Nothing is wired until
 * OnApplyTemplate finds an HsDataGrid as the Content of both parts, so every handler can assume
 * both grids exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 左右两个联动滚动和选择的列表。
    /// </summary>
    public class HsDataGridEx : Control
    {
        #region 变量

        ContentControl PART_View_Left;
        ContentControl PART_View_Right;
        HsDataGrid LeftGrid;
        HsDataGrid RightGrid;

        #endregion

        #region 构造函数

        public HsDataGridEx()
            : base()
        {
            PART_View_Left = null;
            PART_View_Right = null;
            LeftGrid = null;
            RightGrid = null;
            this.DefaultStyleKey = typeof(HsDataGridEx);
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// The grids come from the Content of the template parts, not from the Left and Right
        /// properties.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_View_Left = GetControl<ContentControl>("PART_View_Left");
            PART_View_Right = GetControl<ContentControl>("PART_View_Right");
            // The as cast yields null when a part holds something other than an HsDataGrid; then
            // the if below skips all the wiring.
            LeftGrid = PART_View_Left.Content as HsDataGrid;
            RightGrid = PART_View_Right.Content as HsDataGrid;
            if (RightGrid != null && LeftGrid != null)
            {
                // Thickness is left, top, right, bottom, so the right grid draws only its left and
                // top borders.
                RightGrid.BorderThickness = new System.Windows.Thickness(1, 1, 0, 0);
                RightGrid.EnableToolIcon = false;
                // The left grid hides its vertical scroll bar and follows the right one, which
                // drives the vertical position of both.
                LeftGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                // An Auto setting on the left becomes Visible on the right, for example so the
                // right grid always reserves room for the bar; any other setting is copied as is.
                if (LeftGrid.HorizontalScrollBarVisibility.Equals(ScrollBarVisibility.Auto))
                    RightGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                else
                    RightGrid.HorizontalScrollBarVisibility = LeftGrid.HorizontalScrollBarVisibility;
                RightGrid.HsDataGridScrollChanged += new RoutedEventHandler(RightGrid_HsDataGridScrollChanged);
                LeftGrid.HsDataGridScrollChanged += new RoutedEventHandler(LeftGrid_HsDataGridScrollChanged);
                // Each selection handler writes the other grid's SelectedItem. The echo then
                // assigns back the item that grid already holds.
                LeftGrid.SelectionChanged += new SelectionChangedEventHandler(LeftGrid_SelectionChanged);
                RightGrid.SelectionChanged += new SelectionChangedEventHandler(RightGrid_SelectionChanged);
                // Only expansion on the left grid is mirrored; the right grid hides its own expand
                // button.
                LeftGrid.RowDetailsExpanded += new RoutedEventHandler(LeftGrid_RowDetailsExpanded);
                RightGrid.ExpandBtnVisibility = false;
                LeftGrid.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(LeftGrid_PreviewMouseWheel);
            }
        }
        /// <summary>
        /// PreviewMouseWheel runs before the left grid handles the wheel, so this brings the right
        /// grid to the left grid's current offset, and the scroll-changed handlers carry the new
        /// position across afterwards.
        /// </summary>
        private void LeftGrid_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (!RightGrid.VerticalScrollBar.Value.Equals(LeftGrid.VerticalScrollBar.Value))
            {
                RightGrid.DataGridScrollViewer.ScrollToVerticalOffset(LeftGrid.VerticalScrollBar.Value);
            }
        }

        private void LeftGrid_RowDetailsExpanded(object sender, RoutedEventArgs e)
        {
            HsDataGrid senderGrid = sender as HsDataGrid;
            // Returns when there is no expanded row, since there is nothing to mirror.
            if (senderGrid == null || senderGrid.ExpandedRow == null)
                return;
            RightGrid.ExpandRowDetails(senderGrid.ExpandedRow);
        }

        private void RightGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HsDataGrid senderGrid = sender as HsDataGrid;
            LeftGrid.SelectedItem = senderGrid.SelectedItem;
        }

        private void LeftGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HsDataGrid senderGrid = sender as HsDataGrid;
            RightGrid.SelectedItem = senderGrid.SelectedItem;
        }

        private void LeftGrid_HsDataGridScrollChanged(object sender, RoutedEventArgs e)
        {
            // The scroll bar or scroll viewer may not exist yet before the grid's own template is
            // applied, so the sync is skipped until both are there.
            if (LeftGrid.VerticalScrollBar != null && RightGrid.DataGridScrollViewer != null)
                RightGrid.DataGridScrollViewer.ScrollToVerticalOffset(LeftGrid.VerticalScrollBar.Value);
        }

        private void RightGrid_HsDataGridScrollChanged(object sender, RoutedEventArgs e)
        {
            if (RightGrid.VerticalScrollBar != null && LeftGrid.DataGridScrollViewer != null)
                LeftGrid.DataGridScrollViewer.ScrollToVerticalOffset(RightGrid.VerticalScrollBar.Value);
        }

        /// <summary>
        /// Returns a fresh, unattached T when the named part is missing or of another type.
        /// OnApplyTemplate can then read Content without a null check; that Content is null, so the
        /// grids stay unwired.
        /// </summary>
        private T GetControl<T>(string name)
            where T : FrameworkElement, new()
        {
            T ctrl = GetTemplateChild(name) as T;
            if (ctrl == null)
            {
                ctrl = new T();
            }
            return ctrl;
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// Dependency properties with a null default.
        /// </summary>
        [Description("获取或设置左列表。"), Browsable(true)]
        public HsDataGrid Left
        {
            get
            {
                return (HsDataGrid)GetValue(LeftProperty);
            }
            set
            {
                SetValue(LeftProperty, value);
            }
        }

        [Description("获取或设置右列表。"), Browsable(true)]
        public HsDataGrid Right
        {
            get
            {
                return (HsDataGrid)GetValue(RightProperty);
            }
            set
            {
                SetValue(RightProperty, value);
            }
        }

        #endregion

        #region 依赖项

        /// <summary>
        /// 左列。
        /// </summary>
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register(
            "Left", typeof(HsDataGrid), typeof(HsDataGridEx),
            new UIPropertyMetadata(null));

        /// <summary>
        /// 右列。
        /// </summary>
        public static readonly DependencyProperty RightProperty = DependencyProperty.Register(
            "Right", typeof(HsDataGrid), typeof(HsDataGridEx),
            new UIPropertyMetadata(null));

        #endregion
    }
}
