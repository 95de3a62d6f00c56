/*
 * Draws a rectangle in which each corner can have its own horizontal and vertical extent, with the
 * stroke inset taken per side from a Thickness. OnRender does the visible work: it insets the
 * render area by StrokeThickness, builds a closed StreamGeometry of four lines and up to four
 * elliptical arcs, and draws it with Fill and a pen built from the Shape stroke properties. It
 * then stores the geometry in RenderGeo, which RenderedGeometry returns. ArrangeOverride
 * separately keeps a rectangle adjusted for Stretch, and DefiningGeometry turns that rectangle
 * into a plain RectangleGeometry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 一个表示圆角矩形的元素
    /// </summary>
    public class HsRoundRectangle : Shape
    {
        /// <summary>
        /// Layout rectangle computed in ArrangeOverride and read by DefiningGeometry; it stays
        /// Rect.Empty until the first arrange pass.
        /// </summary>
        private Rect _RectangleRect = Rect.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HsRoundRectangle()
            : base()
        { }

        #region 依赖属性

        /// <summary>
        /// 最终用于呈示的Geometry的 只读依赖属性
        /// </summary>
        public static readonly DependencyPropertyKey RenderGeoProperty =
            DependencyProperty.RegisterReadOnly("RenderGeo", typeof(Geometry), typeof(HsRoundRectangle), new UIPropertyMetadata(null));

        /// <summary>
        /// 用以获取拐角上圆弧的角半径CornerRadius的 依赖属性
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(HsRoundRectangle), new UIPropertyMetadata(new CornerRadius()));

        /// <summary>
        /// 边框粗细的 依赖属性
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(Thickness), typeof(HsRoundRectangle), new UIPropertyMetadata(new Thickness(0)));
        #endregion

        static HsRoundRectangle()
        {
            // New instances use Stretch.Fill unless it is set otherwise, and ArrangeOverride
            // leaves its rectangle unchanged in that case.
            Shape.StretchProperty.OverrideMetadata(
                typeof(HsRoundRectangle),
                new FrameworkPropertyMetadata(Stretch.Fill));
        }

        /// <summary>
        /// 获取表示用于呈现矩形的几何图形
        /// </summary>
        [Description("获取 最终呈现的几何")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Geometry RenderGeo
        {
            // Reads through the key's DependencyProperty; the setter stays private, so within this
            // class only OnRender assigns the geometry.
            get { return (Geometry)GetValue(RenderGeoProperty.DependencyProperty); }
            private set { SetValue(RenderGeoProperty, value); }
        }

        /// <summary>
        /// 获取 矩形角的半径
        /// </summary>
        [Description("获取 矩形角的半径")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// 获取 边框粗细
        /// </summary>
        [Description("获取 边框粗细")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness StrokeThickness
        {
            get { return (Thickness)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// 获取最终呈现的几何图形
        /// </summary>
        public override Geometry RenderedGeometry
        {
            get
            {
                // Returns the geometry from the last OnRender, so it is null until the element has
                // rendered once.
                return RenderGeo;
            }
        }

        /// <summary>
        /// 获取对图形进行变换的Transform
        /// </summary>
        public override Transform GeometryTransform
        {
            get
            {
                // OnRender already lays the geometry out in element coordinates, so no further
                // transform is applied to it.
                return Transform.Identity;
            }
        }

        /// <summary>
        /// 获取用于呈现矩形的图形
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Uses the rectangle from ArrangeOverride, with CornerRadius.TopLeft as the X
                // radius and CornerRadius.BottomRight as the Y radius for all four corners.
                return new RectangleGeometry(this._RectangleRect, this.CornerRadius.TopLeft, this.CornerRadius.BottomRight);
            }
        }

        /// <summary>
        /// 应用时呈现时
        /// </summary>
        /// <param name="finalSize">应用程序为子项指定的最终大小</param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Only the left side of StrokeThickness, as an absolute value, sets the inset here:
            // the rectangle moves in by half of it and shrinks by all of it. For example,
            // finalSize 100×40 with Left 4 gives (2, 2, 96, 36).
            double strokeWidth = Math.Abs(this.StrokeThickness.Left);
            double halfStrokeW = strokeWidth / 2.0;
            double offsetValue = halfStrokeW;
            this._RectangleRect = new Rect(offsetValue, offsetValue, Math.Max(0.0, finalSize.Width - strokeWidth), Math.Max(0.0, finalSize.Height - strokeWidth));
            switch (this.Stretch)
            {
                case Stretch.None:
                    // None collapses the rectangle to zero size at the inset origin.
                    this._RectangleRect.Width = this._RectangleRect.Height = 0.0;
                    break;
                case Stretch.Uniform:
                    // Uniform trims the longer side down to the shorter one, so 96×36 becomes
                    // 36×36.
                    if (this._RectangleRect.Width > this._RectangleRect.Height)
                    {
                        this._RectangleRect.Width = this._RectangleRect.Height;
                    }
                    else
                    {
                        this._RectangleRect.Height = this._RectangleRect.Width;
                    }
                    break;
                case Stretch.UniformToFill:
                    // UniformToFill grows the shorter side up to the longer one, so 96×36 becomes
                    // 96×96. Fill keeps the rectangle as it was computed.
                    if (this._RectangleRect.Width < this._RectangleRect.Height)
                    {
                        this._RectangleRect.Width = this._RectangleRect.Height;
                    }
                    else
                    {
                        this._RectangleRect.Height = this._RectangleRect.Width;
                    }
                    break;
            }
            // The whole offered size is always returned, whatever Stretch did to the rectangle.
            return finalSize;
        }

        /// <summary>
        /// 呈现圆角矩形
        /// </summary>
        /// <param name="drawingContext">绘制指令，用于在呈现过程中指定图形的外观。</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen p = new Pen();
            // The pen width comes from the left StrokeThickness alone, as an absolute value, while
            // the outline path is inset on each side separately.
            p.Thickness = Math.Abs(this.StrokeThickness.Left);
            p.Brush = this.Stroke;
            p.StartLineCap = this.StrokeStartLineCap;
            p.EndLineCap = this.StrokeEndLineCap;
            p.DashCap = this.StrokeDashCap;
            p.LineJoin = this.StrokeLineJoin;
            p.MiterLimit = this.StrokeMiterLimit;

            StreamGeometry streamGeometry = new StreamGeometry();

            Rect renderSize = new Rect(this.RenderSize);
            Thickness renderSizeThickness = this.StrokeThickness;
            Rect rectRender = CalcRenderRect(renderSize, renderSizeThickness);
            // CornerLayout supplies the eight corner extents that DrawGeoCtxHelper reads, and it
            // is built from the corner radii and the stroke thickness.
            CornerLayout cornerRadiusTickness = new CornerLayout(this.CornerRadius, renderSizeThickness, false);

            // Disposing the context closes it, which finishes the StreamGeometry before it is
            // drawn and stored.
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                DrawGeoCtxHelper(ctx, rectRender, cornerRadiusTickness);
            }

            // Draw the outline based on the properties that are passed in
            drawingContext.DrawGeometry(this.Fill, p, streamGeometry);

            // Store the final geometry
            this.RenderGeo = streamGeometry;
        }

        /// <summary>
        /// 计算要呈现的矩形
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="strokeThickness"></param>
        /// <returns></returns>
        private Rect CalcRenderRect(Rect rect, Thickness strokeThickness)
        {
            // Moves the origin in by the left and top thickness and shrinks each axis by both of
            // its sides, with a floor of zero. For renderSize 100×40 and thickness (4, 2, 4, 2),
            // the result is (4, 2, 92, 36).
            return new Rect(
                    rect.Left + strokeThickness.Left,
                    rect.Top + strokeThickness.Top,
                    Math.Max(0.0, rect.Width - strokeThickness.Left - strokeThickness.Right),
                    Math.Max(0.0, rect.Height - strokeThickness.Top - strokeThickness.Bottom));
        }

        /// <summary>
        /// 绘制 辅助方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rect"></param>
        /// <param name="cr"></param>
        private void DrawGeoCtxHelper(StreamGeometryContext ctx, Rect rect, CornerLayout cr)
        {
            // 4 lines & 4 arcs

            // Calculate those positions
            Point pt1 = new Point(cr.LeftTop, 0);
            // The points are first computed in rect-local coordinates with the origin at (0, 0),
            // going clockwise from the top-left. Each point marks where a straight edge meets a
            // corner arc: the top edge uses the LeftTop and RightTop extents along X, the right
            // edge uses TopRight and BottomRight along Y, and so on, so each corner has separate
            // horizontal and vertical extents.
            Point pt2 = new Point(rect.Width - cr.RightTop, 0);
            Point pt3 = new Point(rect.Width, cr.TopRight);
            Point pt4 = new Point(rect.Width, rect.Height - cr.BottomRight);
            Point pt5 = new Point(rect.Width - cr.RightBottom, rect.Height);
            Point pt6 = new Point(cr.LeftBottom, rect.Height);
            Point pt7 = new Point(0, rect.Height - cr.BottomLeft);
            Point pt8 = new Point(0, cr.TopLeft);

            // Adjust the top corners
            if (pt1.X > pt2.X)
            {
                // When the two top corners together are wider than the rectangle, the width is
                // split between them in proportion to their extents, and the top line shrinks to a
                // point. For width 100, LeftTop 80 and RightTop 40, pt1 is at 80 and pt2 at 60, so
                // both move to 80 / 120 × 100 ≈ 66.7.
                var newValue = (cr.LeftTop / (cr.LeftTop + cr.RightTop)) * rect.Width;
                pt1.X = newValue;
                pt2.X = newValue;
            }

            // Adjust the Right corners
            if (pt3.Y > pt4.Y)
            {
                // The right side gets the same proportional split along the height when its two
                // corners overlap.
                var newValue = (cr.TopRight / (cr.TopRight + cr.BottomRight)) * rect.Height;
                pt3.Y = newValue;
                pt4.Y = newValue;
            }

            // Adjust the bottom corners
            if (pt5.X < pt6.X)
            {
                // The bottom edge is walked from right to left, so an overlap shows as pt5 lying
                // left of pt6; the split is measured from the left, using LeftBottom.
                var newValue = (cr.LeftBottom / (cr.LeftBottom + cr.RightBottom)) * rect.Width;
                pt5.X = newValue;
                pt6.X = newValue;
            }

            // Adjust the left corners
            if (pt7.Y < pt8.Y)
            {
                // The left side is split the same way, measured from the top, using TopLeft.
                var newValue = (cr.TopLeft / (cr.TopLeft + cr.BottomLeft)) * rect.Height;
                pt7.Y = newValue;
                pt8.Y = newValue;
            }

            // Moves all eight points from rect-local coordinates to the inset position of the
            // render rectangle.
            Vector v1 = new Vector(rect.TopLeft.X, rect.TopLeft.Y);
            pt1 += v1;
            pt2 += v1;
            pt3 += v1;
            pt4 += v1;
            pt5 += v1;
            pt6 += v1;
            pt7 += v1;
            pt8 += v1;

            // The figure starts where the top-left arc ends; it is filled and closed, so its last
            // segment returns to pt1.
            ctx.BeginFigure(pt1, true, true);

            ctx.LineTo(pt2, true, false); // line from upper-left to upper-right (top)

            double deltaX = rect.TopRight.X - pt2.X;
            double deltaY = pt3.Y - rect.TopRight.Y;
            // The radii of each corner arc are the horizontal and vertical distances from that
            // corner of the rectangle to the two points the arc joins. When DoubleUtil.IsZero
            // holds for both, the arc is skipped and the next line meets the previous one at a
            // sharp corner.
            if ((!DoubleUtil.IsZero(deltaX)) || !DoubleUtil.IsZero(deltaY))
                ctx.ArcTo(pt3, new Size(deltaX, deltaY), 0.0, false, SweepDirection.Clockwise, true, false); // top-right arc

            ctx.LineTo(pt4, true, false); // line from upper-right to lower-right (right)

            deltaX = rect.BottomRight.X - pt5.X;
            deltaY = rect.BottomRight.Y - pt4.Y;
            if ((!DoubleUtil.IsZero(deltaX)) || !DoubleUtil.IsZero(deltaY))
                ctx.ArcTo(pt5, new Size(deltaX, deltaY), 0.0, false, SweepDirection.Clockwise, true, false); // bottom-right arc

            // After an overlap adjustment, the two points on that edge coincide, so this line has
            // zero length and the neighbouring arcs meet directly.
            ctx.LineTo(pt6, true, false); // line from lower-right to lower-left (bottom)

            deltaX = pt6.X - rect.BottomLeft.X;
            deltaY = rect.BottomLeft.Y - pt7.Y;
            if ((!DoubleUtil.IsZero(deltaX)) || !DoubleUtil.IsZero(deltaY))
                ctx.ArcTo(pt7, new Size(deltaX, deltaY), 0.0, false, SweepDirection.Clockwise, true, false); // bottom-left arc

            ctx.LineTo(pt8, true, false); // line from lower-left to upper-left (left)

            // The last arc brings the outline back to pt1. If the top-left corner has no extent,
            // pt8 and pt1 are the same point, so the figure closes there without an arc.
            deltaX = pt1.X - rect.TopLeft.X;
            deltaY = pt8.Y - rect.TopLeft.Y;
            if ((!DoubleUtil.IsZero(deltaX)) || !DoubleUtil.IsZero(deltaY))
                ctx.ArcTo(pt1, new Size(deltaX, deltaY), 0.0, false, SweepDirection.Clockwise, true, false); // top-left arc

        }
    }
}
