/*
 * Builds a GraphicsPath outlining a rectangle shaped by a FilletStyle, and the caller owns and
 * disposes the path. The Rectangle overload converts to RectangleF and delegates. None, or a
 * radius below 1, gives a plain rectangle. The six ellipse styles round one or both opposite ends
 * into half-ellipses. Any other value is read as corner flags, and the corners are walked
 * clockwise from top-left, each becoming a quarter arc or a sharp point. The figure is closed at
 * the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WFC = System.Windows.Forms.Control;

namespace TORREBEX.Controls.Helper
{
    public class FilletStyleHelper
    {
        public static GraphicsPath GetPath(FilletStyle style, int rad, Rectangle rect)
        {
            return GetPath(style, rad, new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height));
        }

        public static GraphicsPath GetPath(FilletStyle style, int rad, RectangleF rect)
        {
            var path = new GraphicsPath();

            // Rectangles narrower or shorter than 2 units return an empty, unclosed path.
            if (rect == RectangleF.Empty || rect.Width < 2 || rect.Height < 2)
                return path;

            // Width and height shrink by 1 so Right and Bottom land on the last pixel column and
            // row of the original area rather than one past it.
            rect = new RectangleF(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);

            var d = rad * 2f;

            if (style == FilletStyle.None || rad < 1)
            {
                path.AddRectangle(rect);
            }
            else if (style == FilletStyle.EllipseHorizontal)
            {
                // The end width is capped at the height and at half the width. For the 88x46
                // preview, shrunk to 87x45, d = min(45, 43.5) = 43.5. The arcs run from bottom
                // through left to top, then from top through right to bottom.
                d = Math.Min(rect.Height, rect.Width / 2f);
                path.AddArc(rect.Left, rect.Top, d, rect.Height, 90, 180);
                path.AddArc(rect.Right - d, rect.Top, d, rect.Height, 270, 180);
            }
            else if (style == FilletStyle.EllipseLeft)
            {
                d = Math.Min(rect.Height, rect.Width / 2f);
                path.AddArc(rect.Left, rect.Top, d, rect.Height, 90, 180);
                // A two-point curve with tension 0 is a straight segment down the right edge. The
                // path joins it to the arc's top end, and closing links the bottom back to the
                // arc's start.
                path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Right, rect.Top),
                                       new PointF(rect.Right, rect.Bottom),
                                       
                                   }, 0);
            }
            else if (style == FilletStyle.EllipseRight)
            {
                d = Math.Min(rect.Height, rect.Width / 2f);
                path.AddArc(rect.Right - d, rect.Top, d, rect.Height, 270, 180);
                path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Left, rect.Bottom),
                                       new PointF(rect.Left, rect.Top),
                                       
                                   }, 0);
            }
            else if (style == FilletStyle.EllipseVertical)
            {
                // The same construction as the horizontal case, rotated: d is capped at the width
                // and at half the height, and the arcs span the full width.
                d = Math.Min(rect.Width, rect.Height / 2f);
                path.AddArc(rect.Left, rect.Top, rect.Width, d, 180, 180);
                path.AddArc(rect.Left, rect.Bottom - d, rect.Width, d, 0, 180);
            }
            else if (style == FilletStyle.EllipseTop)
            {
                d = Math.Min(rect.Width, rect.Height / 2f);
                path.AddArc(rect.Left, rect.Top, rect.Width, d, 180, 180);
                path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Right, rect.Bottom),
                                       new PointF(rect.Left, rect.Bottom),
                                       
                                   }, 0);
            }
            else if (style == FilletStyle.EllipseBottom)
            {
                d = Math.Min(rect.Width, rect.Height / 2f);
                path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Left, rect.Top),
                                       new PointF(rect.Right, rect.Top),
                                       
                                   }, 0);
                // The straight top segment comes first here, so the path runs top-left to
                // top-right and then around the bottom half-ellipse from right to left.
                path.AddArc(rect.Left, rect.Bottom - d, rect.Width, d, 0, 180);
            }
            else
            {
                // The corner diameter is twice the smallest of rad, half the height and half the
                // width. For example, rad 5 in 87x45 gives d = 10, while rad 30 gives min(30,
                // 22.5, 43.5) * 2 = 45.
                d = Math.Min(rad, Math.Min(rect.Height / 2f, rect.Width / 2f)) * 2;

                // An unflagged corner becomes a degenerate two-point curve at the corner point, so
                // the path's automatic joins draw straight edges into and out of a sharp corner.
                if ((style & FilletStyle.LeftTop) != 0)
                    path.AddArc(rect.Left, rect.Top, d, d, 180, 90);

                else
                    path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Left, rect.Top),
                                       new PointF(rect.Left, rect.Top), 
                                   }, 1);

                // The top-right corner is the next clockwise stop; its arc sweeps from the top
                // edge down to the right edge.
                if ((style & FilletStyle.RightTop) != 0)
                    path.AddArc(rect.Right - d, rect.Top, d, d, 270, 90);
                else
                    path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Right, rect.Top),
                                       new PointF(rect.Right, rect.Top), 
                                   }, 1);

                // The bottom-right arc starts at the right edge and sweeps toward the bottom edge.
                if ((style & FilletStyle.RightBottom) != 0)
                    path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
                else
                    path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Right, rect.Bottom),
                                       new PointF(rect.Right, rect.Bottom), 
                                   }, 1);

                // The bottom-left arc sweeps from the bottom edge up toward the left side, ready
                // for closing.
                if ((style & FilletStyle.LeftBottom) != 0)
                    path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90);
                else
                    path.AddCurve(new PointF[]
                                   {
                                       new PointF(rect.Left, rect.Bottom),
                                       new PointF(rect.Left, rect.Bottom), 
                                   }, 1);
            }

            // Closing joins the last point back to the first, completing the left edge or the
            // segment between the two ellipse ends.
            path.CloseAllFigures();
            return path;
        }
    }
}
