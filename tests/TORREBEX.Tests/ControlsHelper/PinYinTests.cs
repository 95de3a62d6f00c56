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
            Assert.Equal(new[] { "B1", "B2", "B3" }, "yh".FilterDataSoruceByPiny(Banks(), "Code"));
            // 重 reads zhòng or chóng: both initials find 重庆银行.
            Assert.Equal(new[] { "B2" }, "cq".FilterDataSoruceByPiny(Banks(), "Code"));
        }
    }
}
