using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Tools.NuGetPackages;
using Xunit;

namespace Tests.IdeControls
{
    public class ObservableValueTests
    {
        [Fact]
        public void OnlyAChangedValueIsAnnouncedWithItsPreviousValue()
        {
            var value = new ObservableValue<string>("old");
            IReadOnlyObservableValue<string> observed = value;
            var changes = new List<(string NewValue, string OldValue, string Read)>();
            observed.ValueChanged += (sender, e) => changes.Add((e.NewValue, e.OldValue, observed.Value));

            value.Value = "old";
            value.Value = "new";

            Assert.Equal(new[] { ("new", "old", "new") }, changes);
        }
    }
}
