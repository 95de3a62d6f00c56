using System.Collections.Generic;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class ShuttleSourceItemTests
    {
        /// <summary>
        /// HsShuttleBox keeps TempSource and the select-all state from these notices, so only a
        /// setting of IsChecked that changes the value is announced.
        /// </summary>
        [Fact]
        public void Setting_IsChecked_announces_only_changes()
        {
            var item = new ShuttleSourceItem { Data = "甲" };
            var changed = new List<string>();
            item.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            item.IsChecked = true;
            item.IsChecked = true;
            item.IsChecked = false;

            Assert.False(item.IsChecked);
            Assert.Equal(new[] { "IsChecked", "IsChecked" }, changed);
        }
    }
}
