using System;
using System.Globalization;
using System.Threading;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class DecimalHelperTests
    {
        [Fact]
        public void CutDecimalWithN_cuts_the_extra_decimals_without_rounding()
        {
            // 1.23956 with n = 2 gives 1.23, not 1.24.
            Assert.Equal("1.23", InInvariantCulture(() => DecimalHelper.CutDecimalWithN(1.23956m, 2)));
        }

        [Fact]
        public void CutDecimalWithN_with_no_decimals_keeps_the_integer_part()
        {
            // With n = 0 the fraction is dropped: 7.9 gives 7, not 8.
            Assert.Equal("7", InInvariantCulture(() => DecimalHelper.CutDecimalWithN(7.9m, 0)));
        }

        [Fact]
        public void CutDecimalWithN_pads_a_shorter_fraction_to_n_digits()
        {
            // The result keeps three decimal places, so 1.5 prints as 1.500.
            Assert.Equal("1.500", InInvariantCulture(() => DecimalHelper.CutDecimalWithN(1.5m, 3)));
        }

        [Fact]
        public void CutDecimalWithN_refuses_a_missing_value()
        {
            // A null input throws instead of turning into zero.
            Assert.Throws<InvalidOperationException>(() => InInvariantCulture(() => DecimalHelper.CutDecimalWithN(null, 2)));
        }

        // The helper formats and parses with the current culture; the invariant one has '.' as
        // its decimal separator.
        private static string InInvariantCulture(Func<decimal> cut)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                return cut().ToString(CultureInfo.InvariantCulture);
            }
            finally
            {
                // Restored so later tests on this thread keep their own culture.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
