/*
 * Shows a drag preview as a popup holding the given image at 80% opacity, placed relative to a
 * target element. It keeps the dragged row and the start point given at construction, plus a
 * dragging flag that callers set and read.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DragPreview
{
	internal class DragPreviewPopup : System.Windows.Controls.Primitives.Popup
	{
        private FrameworkElement row;
        private Point startPoint;
        private bool isDragging;

        internal FrameworkElement Row
        {
            get { return this.row; }
            private set { this.row = value; }
        }

        internal Point GetStartPoint() => this.startPoint;

        private void SetStartPoint(Point value) => this.startPoint = value;

        internal bool GetIsDragging() => this.isDragging;

        internal void SetIsDragging(bool value) => this.isDragging = value;

		public DragPreviewPopup(FrameworkElement target, FrameworkElement row, Point position, ImageSource bmp)
		{
			this.Row = row;
			this.SetStartPoint(position);
			base.Child = new System.Windows.Controls.Image
			{
				Source = bmp,
				Opacity = 0.8
			};
			base.PlacementTarget = target;
			// With Relative placement, the popup's offsets are measured from the target's top-left
			// corner.
			this.Placement = PlacementMode.Relative;
			// Without transparency on the popup window, the image's 0.8 opacity would not let the
			// content underneath show through.
			base.AllowsTransparency = true;
		}
    }
}
