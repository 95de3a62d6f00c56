using System;
using System.Collections.Generic;
using System.Linq;
using TORREBEX.WPF.Controls;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class ControlsStatBootstrapperTests
    {
        /// <summary>
        /// What the statistics component found beside the application was handed, read from the
        /// copy of it that ControlsStatBootstrapper loaded.
        /// </summary>
        private static List<Dictionary<string, string>> Gathered()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name == "AssetsInfoGather")
                .SelectMany(a => (List<Dictionary<string, string>>)a.GetType("AssetsInfoGather.StatBootstrapper")
                    .GetProperty("Gathered").GetValue(null))
                .ToList();
        }

        [Fact]
        public void Statistics_reach_the_component_with_the_gathering_host()
        {
            ControlsStatBootstrapper bootstrapper = ControlsStatBootstrapper.Bootstrapper;

            bootstrapper.GatherAsync(new Dictionary<string, string> { { "Control", "HsComboBox" } });
            bootstrapper.GatherAsync(null);

            var gathered = Gathered();
            Assert.Equal(2, gathered.Count);
            Assert.Equal("HsComboBox", gathered[0]["Control"]);
            Assert.Equal("127.0.0.1", gathered[0]["AssetsIP"]);
            Assert.True(gathered[0].ContainsKey("AssetsTime") && gathered[0].ContainsKey("AssetsPort"));
            // A null batch is still sent, with the three gathering entries alone.
            Assert.Equal(new[] { "AssetsIP", "AssetsPort", "AssetsTime" }, gathered[1].Keys.OrderBy(k => k));
        }
    }
}
