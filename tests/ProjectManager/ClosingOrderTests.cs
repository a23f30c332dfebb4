using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.ProjectManager
{
    // When a project closes, its top level items close in reverse dependency order (the call the
    // project manager makes: by Name and DependentUpon, names compared ignoring case, reversed), so
    // an item closes before the item it depends on.
    public class ClosingOrderTests
    {
        [Fact]
        public void AnItemClosesBeforeTheItemItDependsOn()
        {
            var items = new[]
            {
                new Item("Trend", "screen1"),
                new Item("Screen1", "Tags"),
                new Item("Tags", null),
                new Item("Alarms", null),
            };

            IEnumerable<string> closing = items
                .OrderByDependency(item => item.Name, item => item.DependentUpon, StringComparer.CurrentCultureIgnoreCase)
                .Reverse()
                .Select(item => item.Name);

            Assert.Equal(new[] { "Alarms", "Trend", "Screen1", "Tags" }, closing);
        }

        private sealed class Item
        {
            public Item(string name, string dependentUpon)
            {
                Name = name;
                DependentUpon = dependentUpon;
            }

            public string Name { get; }

            public string DependentUpon { get; }
        }
    }
}
