using System.Collections.Generic;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class PageItemTests
    {
        [Fact]
        public void Clicking_a_page_item_reports_its_page_number_without_selecting_it()
        {
            var item = new PageItem(7, GridPosition.Middle);
            var reported = new List<int>();
            item.AddSelectIndexChanged((s, e) => reported.Add(e.SelectIndex));

            // The reported number is the one given to the constructor, and IsSelected stays false,
            // so selecting is left to the event's handlers.
            item.ClickCommand.Execute(null);

            Assert.Equal(new[] { 7 }, reported);
            Assert.False(item.IsSelected);
        }
    }
}
