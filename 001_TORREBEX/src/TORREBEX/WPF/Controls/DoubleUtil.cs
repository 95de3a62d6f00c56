using System;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 浮点数比较：与 0 相差在舍入误差以内即视为 0
    /// </summary>
    internal static class DoubleUtil
    {
        /// <summary>
        /// 双精度的机器精度
        /// </summary>
        private const double Epsilon = 2.2204460492503131e-016;

        public static bool IsZero(double value)
        {
            // The threshold is about 2.2e-15 (ten times the machine epsilon), so tiny rounding
            // leftovers count as zero.
            return Math.Abs(value) < 10.0 * Epsilon;
        }
    }
}
