using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using TORREBEX.Controls.Helper;
using Xunit;
using static TORREBEX.Controls.Helper.ControlsHelper;

namespace TORREBEX.Tests.ControlsHelper
{
    public class ControlsHelperTests
    {
        #region Dates

        [Fact]
        public void Date_and_time_ints_become_a_DateTime_and_strings()
        {
            // The date int is yyyyMMdd and the time int is HHmmss, so 93005 is 09:30:05 without a
            // leading zero.
            Assert.Equal(new DateTime(2024, 3, 15, 9, 30, 5), IntToDate(20240315, 93005));
            Assert.Equal("2024-03-15", IntToDateStr(20240315));
            Assert.Equal("09:30:05", IntToTimeStr(93005));
            Assert.Equal("2024-03-15 09:30:05", IntToDateStr(20240315, 93005));
            Assert.Equal("15.03.2024 0930", IntToDateStr(20240315, "dd.MM.yyyy", 93005, "HHmm"));
        }

        /// <summary>
        /// Only the valid parts are rendered. When both parts are invalid the result is empty.
        /// </summary>
        [Theory]
        [InlineData(20240230, 93005, "09:30:05")]                       // no 30 February: the date is left out
        [InlineData(-20240315, 93005, "09:30:05")]
        [InlineData(20240315, 240000, "2024-03-15")]                    // no hour 24: the time is left out
        [InlineData(20240315, 0, "2024-03-15 00:00:00")]
        [InlineData(0, 999999, "")]
        public void IntToDateStr_leaves_out_an_invalid_part(int date, int time, string expected)
        {
            Assert.Equal(expected, IntToDateStr(date, time));
        }

        [Fact]
        public void Invalid_ints_give_the_minimum_date()
        {
            // Unlike the two-part string form, these give the minimum value for an invalid int
            // instead of leaving it out. So 20240230 alone renders as "0001-01-01".
            Assert.Equal(DateTime.MinValue, IntToDate(20240230, 0));
            Assert.Equal(DateTime.MinValue, IntToDate(-1, 93005));
            Assert.Equal("0001-01-01", IntToDateStr(20240230));
            Assert.Equal("00:00:00", IntToTimeStr(240000));
        }

        #endregion

        #region Lists and attributes

        [Fact]
        public void Separated_lists_are_split_compared_and_searched_and_attributes_read()
        {
            // Entries are trimmed and empty ones dropped, so " a,,b " gives a and b.
            Assert.Equal(new[] { "a", "b" }, GetStrList(" a,,b "));
            Assert.True(ListEquals("a,b", "b,a"));
            Assert.True(StringListContainsSub("a,b", " b"));
            Assert.True(StringListContains("a,b,c", "c,a"));

            var leftTop = typeof(FilletStyle).GetField("LeftTop");
            // Enum members are public static fields, so GetField finds LeftTop and its attributes.
            Assert.Equal("左上角圆角，可与其他三个角的圆角同时设置", AttributeGet<DescriptionAttribute>(leftTop).Description);
            Assert.Single(AttributeListGet<DescriptionAttribute>(leftTop));
            Assert.Null(AttributeGet<BrowsableAttribute>(leftTop));
            // A null member gives an empty list instead of throwing.
            Assert.Empty(AttributeListGet<DescriptionAttribute>(null));
        }

        /// <summary>
        /// Order and surrounding spaces are ignored. Two nulls count as equal, but one null does
        /// not.
        /// </summary>
        [Theory]
        [InlineData(null, null, true)]
        [InlineData(null, "a", false)]
        [InlineData(" a,b ", "a,b", true)]
        [InlineData("a,b", "a,c", false)]
        [InlineData("a,b", "a,b,c", false)]
        [InlineData("a,a,b", "a,b,c", false)]
        public void ListEquals_compares_entries_in_any_order(string s1, string s2, bool equal)
        {
            Assert.Equal(equal, ListEquals(s1, s2));
        }

        [Fact]
        public void List_searches_match_whole_entries_and_need_every_sub_entry()
        {
            // Matching is by whole entry, so "a" is not found in "ab,c".
            Assert.False(StringListContainsSub("ab,c", "a"));
            Assert.False(StringListContainsSub(null, "a"));
            Assert.True(StringListContainsSub(new[] { "a", "b" }, "b "));
            Assert.False(StringListContainsSub(new string[0], "a"));
            Assert.False(StringListContains("a,b", "a,c"));
            Assert.True(StringListContains("a,b", ","));                 // nothing to miss
            Assert.False(StringListContains(null, "a"));
            Assert.True(StringListContains(new[] { "a", "b" }, new[] { "b" }));
            Assert.False(StringListContains(new[] { "a" }, new[] { "a", "b" }));
            Assert.False(StringListContains(null, new[] { "a" }));
        }

        #endregion

        // Mono's WinForms context posts to the thread that first made one, so a queueing context
        // stands for the UI thread here.
        [Fact]
        public void UIInvoker_posts_to_the_callers_context()
        {
            // The previous context is restored in finally, so later code on this thread keeps its
            // own context.
            var previous = SynchronizationContext.Current;
            var context = new QueueContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                string got = null;
                UIInvoker((a, b) => got = a + b, "a", 1);
                UIInvoker(() => got += "!");
                // UIInvoker posts rather than running the call, so nothing has happened yet. The
                // queued calls then run in posting order, giving "a1!".
                Assert.Null(got);
                context.Posted.ForEach(run => run());
                Assert.Equal("a1!", got);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void Host_helpers_describe_this_machine_and_round_trip_xml()
        {
            // A test run does not count as design mode.
            Assert.False(IsDesignMode());

            // The test expects the directory to exist once ProgramDataPath returns.
            // ProgramDataDirectory should give the same full path.
            string path = ProgramDataPath(7);
            Assert.True(Directory.Exists(path));
            Assert.Equal(path, ProgramDataDirectory(7).FullName);

            var list = new List<string> { "甲", "b" };
            // The round trip through XML has to keep the non-ASCII entry.
            Assert.Equal(list, XmlDeserializeObject<List<string>>(ObjectSerializeXml(list)));

            var ip = IPv4();
            Assert.Equal(AddressFamily.InterNetwork, ip.AddressFamily);
            // IPAddress() returns the same address as IPv4(), in text form.
            Assert.Equal(ip.ToString(), IPAddress());
            Assert.NotEmpty(GetHostName());

            // Mac is checked only when a network is up. It is expected as 12 uppercase hex digits
            // with no separators.
            if (NetworkInterface.GetIsNetworkAvailable())
                Assert.Matches("^[0-9A-F]{12}$", Mac());
            // The ids come from WMI, which Mono lacks: the helpers then give an empty string.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Assert.Equal(string.Empty, CpuID());
                Assert.Equal(string.Empty, HardDiskID());
            }
        }

        /// <summary>
        /// Post queues the callback instead of running it, so the test decides when posted calls
        /// run.
        /// </summary>
        private class QueueContext : SynchronizationContext
        {
            public readonly List<Action> Posted = new List<Action>();
            public override void Post(SendOrPostCallback d, object state) => Posted.Add(() => d(state));
        }
    }
}
