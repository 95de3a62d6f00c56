using System.Collections.Generic;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class CheckableItemTests
    {
        [Fact]
        public void Checking_notifies_once_per_change_and_the_item_then_no_longer_allows_adding()
        {
            var item = new CheckableItem();
            var changed = new List<string>();
            item.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.True(item.AllowAdd());
            item.IsChecked = true;
            // Setting the same value again raises nothing.
            item.IsChecked = true;

            // A checked item no longer allows adding.
            Assert.False(item.AllowAdd());
            Assert.Equal(new[] { "IsChecked" }, changed);
        }

        [Fact]
        public void A_handler_changes_the_item_it_handles_only_after_releasing_it()
        {
            var item = new CheckableItem();
            bool release = false;
            item.PropertyChanged += (s, e) =>
            {
                if (!item.IsChecked)
                    return;
                if (release)
                    item.DoNotEditIsCheckedDirctly(false);
                // Inside the handler this set is ignored unless DoNotEditIsCheckedDirctly(false)
                // ran first.
                item.IsChecked = false;
            };

            item.IsChecked = true;
            // The handler's set to false was dropped, so the item stays checked.
            Assert.True(item.IsChecked);

            // Outside the handler the item takes changes again.
            item.IsChecked = false;
            release = true;
            item.IsChecked = true;
            // Once released inside the handler, its set to false takes effect.
            Assert.False(item.IsChecked);
        }

        [Fact]
        public void A_suppressed_item_changes_without_notifying()
        {
            var item = new CheckableItem();
            int notified = 0;
            item.PropertyChanged += (s, e) => notified++;

            // While suppressed the value still changes but raises nothing, so only the later
            // change to false counts.
            item.SetSuppressNotify(true);
            item.IsChecked = true;
            item.SetSuppressNotify(false);
            item.IsChecked = false;

            Assert.False(item.IsChecked);
            Assert.Equal(1, notified);
        }
    }
}
