/*
 * A popup that shows a snapshot image of a DataGrid row while it is dragged, and keeps the grid,
 * the row and the pointer offset so drag code can read them back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace RowDragging
{
    /// <summary>
    /// 显示行图像的弹层。
    /// </summary>
    internal class RowDragPopup : Popup
    {
        internal DataGridRow Row { get; private set; }
        internal Point Offset { get; private set; }
        internal DataGrid Container { get; private set; }

        public RowDragPopup(DataGrid dataGrid, DataGridRow row, Point offset, ImageSource imageSource)
        {
            this.Container = dataGrid;
            this.Row = row;
            this.Offset = offset;
            // The image is drawn at 80% opacity so the grid stays partly visible beneath it.
            this.Child = new Image() { Source = imageSource, Opacity = 0.8 };
            this.PlacementTarget = dataGrid;
            // With Relative placement, HorizontalOffset and VerticalOffset are measured from the
            // grid's top-left corner, so the drag code positions the image in grid coordinates.
            this.Placement = PlacementMode.Relative;
            // Needed for the reduced opacity to show through instead of over an opaque popup
            // background.
            this.AllowsTransparency = true;
        }
    }
}
