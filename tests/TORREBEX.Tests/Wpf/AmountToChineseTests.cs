using ChineseNumerals;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class AmountToChineseTests
    {
        [Fact]
        public void ConvertToChinese_spells_an_amount_in_capital_numerals()
        {
            Assert.Equal("壹亿贰仟叁佰肆拾伍万陆仟柒佰捌拾玖元壹角贰分", AmountToChinese.ConvertToChinese(123456789.12m));
        }

        [Theory]
        [InlineData("1", "壹元整")]                       // a whole amount ends in 整
        [InlineData("0", "零")]
        [InlineData("1001", "壹仟零壹元整")]              // a run of zeros is read as one 零
        [InlineData("100010000", "壹亿零壹万元整")]
        [InlineData("20000.02", "贰万元零贰分")]
        [InlineData("0.5", "伍角")]                       // no integer part: the fraction stands alone
        [InlineData("0.101", "壹角零壹厘")]
        [InlineData("100.10", "壹佰元壹角")]              // trailing fraction zeros are dropped
        [InlineData("-3.2", "负叁元贰角")]
        [InlineData("1234.5678", "壹仟贰佰叁拾肆元伍陆柒捌")] // four fraction digits have no units
        [InlineData("1.23456", "1.23456")]                // too long to spell: the plain number
        [InlineData("1000000000000", "1000000000000")]
        public void ConvertToChinese_follows_the_rules_of_written_amounts(string amount, string expected)
        {
            Assert.Equal(expected, AmountToChinese.ConvertToChinese(decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
