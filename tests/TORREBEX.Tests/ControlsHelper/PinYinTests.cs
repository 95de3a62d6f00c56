using System.Data;
using TORREBEX.Controls.Helper;
using Xunit;

namespace TORREBEX.Tests.ControlsHelper
{
    public class PinYinTests
    {
        private static DataTable Banks()
        {
            var dt = new DataTable();
            dt.Columns.Add("Code");
            dt.Columns.Add("Name");
            dt.Rows.Add("B1", "中国银行");
            dt.Rows.Add("B2", "重庆银行");
            dt.Rows.Add("B3", "招商银行");
            dt.Rows.Add("D1", "行政部");
            dt.Rows.Add("D2", "财务部");
            return dt;
        }

        [Fact]
        public void FilterDataSoruceByPiny_finds_rows_by_the_initials_of_their_readings()
        {
            // Lowercase input matches the initials anywhere in a name: each bank name holds 银行
            // (YH), while 行政部 and 财务部 have no Y.
            Assert.Equal(new[] { "B1", "B2", "B3" }, "yh".FilterDataSoruceByPiny(Banks(), "Code"));
            // 重 reads zhòng or chóng: both initials find 重庆银行.
            Assert.Equal(new[] { "B2" }, "cq".FilterDataSoruceByPiny(Banks(), "Code"));
        }

        // 单 reads dan, chan or shan; 行 reads xing or hang; letters and digits stay as typed.
        [Theory]
        [InlineData("单", new[] { "D", "C", "S" })]
        [InlineData("单行", new[] { "DX", "CX", "SX", "DH", "CH", "SH" })]
        [InlineData("a1行", new[] { "a1X", "a1H" })]
        public void GetFirstPinyin_gives_each_combination_of_readings_once(string text, string[] expected)
        {
            // The first character's readings change fastest: D, C, S with X, then D, C, S with H.
            Assert.Equal(expected, text.GetFirstPinyin());
        }

        [Fact]
        public void A_row_matching_any_reading_of_the_typed_text_is_kept()
        {
            var dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Rows.Add("X1");
            dt.Rows.Add("上海");
            dt.Rows.Add("财务");
            // 行 gives X or H: X1 holds an X, 上海 gives SH, and 财务 gives CW, which has neither.
            Assert.Equal(new[] { "X1", "上海" }, "行".FilterDataSoruceByPiny(dt, "Name"));
        }
    }
}
