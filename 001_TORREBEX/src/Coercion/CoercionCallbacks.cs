using System;
using System.Windows;

namespace Coercion
{
    /// <summary>
    /// 依赖属性的强制值回调：把不能用于布局的取值改为可用的值
    /// </summary>
    internal static class CoercionCallbacks
    {
        /// <summary>
        /// 尺寸只取正数或 NaN（自动大小），其它取值改为 NaN
        /// </summary>
        public static object CoerceGreaterThanZeroOrIsNaN(DependencyObject d, object baseValue)
        {
            double value = (double)baseValue;
            // NaN is kept for automatic size. Zero, negative values and infinities become NaN, so
            // -5 and 0 both give NaN.
            return double.IsNaN(value) || (value > 0 && !double.IsInfinity(value)) ? value : double.NaN;
        }

        /// <summary>
        /// 宽度只取非负的有限值或 NaN（自动大小），其它取值改为 NaN
        /// </summary>
        public static object CoerceWidth(DependencyObject d, object baseValue)
        {
            double value = (double)baseValue;
            // Zero is allowed here. NaN fails the comparison, so it falls through to NaN again.
            return value >= 0 && !double.IsInfinity(value) ? value : double.NaN;
        }

        /// <summary>
        /// 与宽度相同：非负的有限值或 NaN
        /// </summary>
        public static object CoerceDoubleValue(DependencyObject d, object baseValue)
        {
            return CoerceWidth(d, baseValue);
        }

        /// <summary>
        /// 字号须为正的有限值，否则取系统消息字号
        /// </summary>
        public static object CoerceMessageFontSize(DependencyObject d, object baseValue)
        {
            double value = (double)baseValue;
            // Zero, negative values, NaN and infinities all fall back to the system message font
            // size.
            return value > 0 && !double.IsInfinity(value) ? value : SystemFonts.MessageFontSize;
        }

        /// <summary>
        /// 圆角的四个半径不能为负，也不能是 NaN 或无穷大
        /// </summary>
        public static object CoerceCornerRadius(DependencyObject d, object baseValue)
        {
            CornerRadius radius = (CornerRadius)baseValue;
            // CornerRadius takes its corners in the order TopLeft, TopRight, BottomRight,
            // BottomLeft.
            return new CornerRadius(NonNegative(radius.TopLeft), NonNegative(radius.TopRight),
                NonNegative(radius.BottomRight), NonNegative(radius.BottomLeft));
        }

        /// <summary>
        /// 普通尺寸不能为负，也不能是 NaN 或无穷大
        /// </summary>
        public static object CoerceCommonSize(DependencyObject d, object baseValue)
        {
            return NonNegative((double)baseValue);
        }

        /// <summary>
        /// 整数不能为负
        /// </summary>
        public static object CoerceNonNegativeInt(DependencyObject d, object baseValue)
        {
            // For example, -3 becomes 0.
            return Math.Max(0, (int)baseValue);
        }

        /// <summary>
        /// 选项卡头的边距不能为负，也不能是 NaN 或无穷大
        /// </summary>
        public static object OnValidateHeaderMargin(DependencyObject d, object baseValue)
        {
            return NonNegative((double)baseValue);
        }

        private static double NonNegative(double value)
        {
            // NaN fails "> 0", so NaN, negative values and both infinities all give 0.
            return value > 0 && !double.IsInfinity(value) ? value : 0d;
        }
    }
}
