using System.Collections.Generic;
using DataModels;
using Xunit;

namespace TORREBEX.Tests.Wpf
{
    public class ObservableBaseTests
    {
        [Fact]
        public void Setting_a_property_notifies_only_when_the_value_changes()
        {
            var model = new AgencyDataModel();
            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // A new model starts with AgencyData unset.
            Assert.Null(model.AgencyData);
            model.AgencyData = "总部";
            // Assigning an equal string raises no second notification.
            model.AgencyData = "总部";

            Assert.Equal("总部", model.AgencyData);
            Assert.Equal(new[] { "AgencyData" }, changed);
        }
    }
}
