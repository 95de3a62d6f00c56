using System.IO;
using System.Xml.Serialization;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class WicketLayoutTests
    {
        [Fact]
        public void A_saved_layout_reads_back_with_every_wicket_its_place_and_its_glue()
        {
            var layout = new HsWicketLayoutSerializer();
            layout.Wickets.Add(new WicketLayoutItem { WicketID = "行情", DllName = "Wickets.dll", ClassFullName = "Wickets.Quote", ShowLocationMode = ShowLocationMode.LeftTop, Left = 0, Top = 0 });
            // A DllName without ".dll" and a fractional Left both have to read back exactly as
            // written.
            layout.Wickets.Add(new WicketLayoutItem { WicketID = "委托", DllName = "Wickets", ClassFullName = "Wickets.Order", ShowLocationMode = ShowLocationMode.RelativeWicket, SorptionID = "行情", SorptionDirection = SorptionDirection.Right, Left = 320.5, Top = 0 });

            // The panel writes and reads its layout files with this serializer.
            var xs = new XmlSerializer(typeof(HsWicketLayoutSerializer));
            var file = new StringWriter();
            xs.Serialize(file, layout);
            // Serialising to a string takes the same path as a layout file without touching the
            // disk.
            var read = (HsWicketLayoutSerializer)xs.Deserialize(new StringReader(file.ToString()));

            Assert.Equal(2, read.Wickets.Count);
            // Wickets read back in the order they were added.
            Assert.Equal(new[] { "行情", "委托" }, new[] { read.Wickets[0].WicketID, read.Wickets[1].WicketID });
            WicketLayoutItem glued = read.Wickets[1];
            Assert.Equal(("Wickets", "Wickets.Order"), (glued.DllName, glued.ClassFullName));
            Assert.Equal((ShowLocationMode.RelativeWicket, "行情", SorptionDirection.Right), (glued.ShowLocationMode, glued.SorptionID, glued.SorptionDirection));
            Assert.Equal((320.5, 0d), (glued.Left, glued.Top));
            // A wicket placed at LeftTop has no SorptionID, and an unset string reads back as
            // null, not empty.
            Assert.Null(read.Wickets[0].SorptionID);
        }
    }
}
