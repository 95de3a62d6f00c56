// HsDataGrid here is the grid's filter-matching part compiled into the tests (it uses no WPF
// type), not the library's public class of the same name.
#pragma warning disable CS0436
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class HsDataGridFilterTests
    {
        [Fact]
        public void A_filter_condition_matches_an_equal_value_only()
        {
            Assert.True(HsDataGrid.MatchesFilterValue(42, 42));
            Assert.False(HsDataGrid.MatchesFilterValue(42, 43));
        }

        [Fact]
        public void Null_and_empty_text_are_one_blank_value_that_matches_no_other()
        {
            Assert.True(HsDataGrid.MatchesFilterValue(null, string.Empty));
            Assert.True(HsDataGrid.MatchesFilterValue(string.Empty, null));
            Assert.False(HsDataGrid.MatchesFilterValue(null, "北京"));
            Assert.False(HsDataGrid.MatchesFilterValue("北京", string.Empty));
        }
    }
}
