using System.Collections.ObjectModel;
using System.Linq;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Xunit;

namespace Tests.IdeControls
{
    public class DataItemBrowseTests
    {
        [Fact]
        public void TheDataItemsListHoldsTheItemsOfAllSourcesWhoseNameHoldsTheTypedTextInNameOrder()
        {
            var tags = new Tags("Motor1", "Pump", "motorSpeed");
            var locals = new Tags("Width", "MotorText");

            Assert.Equal(new[] { "Motor1", "motorSpeed", "MotorText" }, DataSourcesObserverBase.FilterDataItems(new IDataSource[] { tags, locals }, "MOTOR").Select(i => i.Name));
            Assert.Equal(5, DataSourcesObserverBase.FilterDataItems(new IDataSource[] { tags, locals }, "").Count());
        }

        private class Tags : IDataSource
        {
            public Tags(params string[] names) => Items = new ObservableCollection<BindingSourceDescription>(names.Select(Item));
            public string Name => "Tags";
            public bool IsDefault => true;
            public bool IsAddSupported => true;
            public ObservableCollection<BindingSourceDescription> Items { get; }
            public BindingSourceDescription AddNew(string name = null)
            {
                var item = Item(name);
                Items.Add(item);
                return item;
            }
            private static BindingSourceDescription Item(string name) => new BindingSourceDescription(name, name, "Tags." + name, true);
        }

    }
}
