using System;
using System.Windows;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 圆角矩形每个角的水平和垂直半径，按边框粗细的一半向外放大或向内缩小。
    /// 命名：LeftTop 是左上角沿上边的水平半径，TopLeft 是左上角沿左边的垂直半径，其余类推。
    /// </summary>
    internal struct CornerLayout
    {
        internal double LeftTop;
        internal double TopLeft;
        internal double TopRight;
        internal double RightTop;
        internal double RightBottom;
        internal double BottomRight;
        internal double BottomLeft;
        internal double LeftBottom;

        /// <param name="radii">圆角半径</param>
        /// <param name="borders">边框粗细</param>
        /// <param name="outer">true 为边框外沿（半径加半个边框），false 为内沿（半径减半个边框，不小于 0）</param>
        internal CornerLayout(CornerRadius radii, Thickness borders, bool outer)
        {
            // Each corner grows or shrinks by half the border on its side. With radius 4 and
            // border 2, the outer radius is 5 and the inner radius is 3.
            double left = 0.5 * borders.Left;
            double top = 0.5 * borders.Top;
            double right = 0.5 * borders.Right;
            double bottom = 0.5 * borders.Bottom;

            if (outer)
            {
                // 半径为 0 的角仍是直角
                LeftTop = Grow(radii.TopLeft, left);
                TopLeft = Grow(radii.TopLeft, top);
                TopRight = Grow(radii.TopRight, top);
                RightTop = Grow(radii.TopRight, right);
                RightBottom = Grow(radii.BottomRight, right);
                BottomRight = Grow(radii.BottomRight, bottom);
                BottomLeft = Grow(radii.BottomLeft, bottom);
                LeftBottom = Grow(radii.BottomLeft, left);
            }
            else
            {
                // The inner radius never goes below 0. With radius 0.5 and border 2, it is 0, not
                // -0.5.
                LeftTop = Math.Max(0.0, radii.TopLeft - left);
                TopLeft = Math.Max(0.0, radii.TopLeft - top);
                TopRight = Math.Max(0.0, radii.TopRight - top);
                RightTop = Math.Max(0.0, radii.TopRight - right);
                RightBottom = Math.Max(0.0, radii.BottomRight - right);
                BottomRight = Math.Max(0.0, radii.BottomRight - bottom);
                BottomLeft = Math.Max(0.0, radii.BottomLeft - bottom);
                LeftBottom = Math.Max(0.0, radii.BottomLeft - left);
            }
        }

        private static double Grow(double radius, double halfBorder)
        {
            // A zero radius stays 0, so a square corner is not rounded by the half border.
            return DoubleUtil.IsZero(radius) ? 0.0 : radius + halfBorder;
        }
    }
}
