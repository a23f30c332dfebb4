using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core.Api.CrossReference;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    // The cross reference's query of the tags a controller exposes to the data exchange (DDX):
    // a tag is referenced once when any of its controller addresses has an access right.
    public class DataExchangeCrossReferenceTests
    {
        [Fact]
        public void EachTagWithAnAccessibleAddressIsReferencedOnce()
        {
            var pump = Tag("Pump", AccessRights.Read, AccessRights.None);
            var level = Tag("Level", AccessRights.ReadWrite, AccessRights.Write);
            var controller = new ServiceDouble<IGlobalController>()
                .On("get_DataItemBases", args => new ReadOnlyCollection<IDataItemBase>(new IDataItemBase[] { pump, level }))
                .Service;
            var found = new Container();

            new DDXCrossReferenceFinder().FindReferences<object, object>(found, controller, null);

            Assert.Equal(new[] { "Pump", "Level" }, found.Items.ConvertAll(item => item.SourceFullName));
            Assert.All(found.Items, item => Assert.Equal(item.SourceFullName, item.TargetFullName));
        }

        private static IGlobalDataItem Tag(string name, params AccessRights[] addressRights)
        {
            var addresses = new List<IDataItem>();
            foreach (var right in addressRights)
            {
                addresses.Add(new ServiceDouble<IDataItem>().Service);
            }

            return new ServiceDouble<IGlobalDataItem>()
                .On("get_FullName", args => name)
                .On("get_DataItems", args => addresses)
                .On("GetAccessRight", args => addressRights[addresses.FindIndex(address => ReferenceEquals(address, args[0]))])
                .Service;
        }

        private sealed class Container : ICrossReferenceContainerSignature
        {
            public List<ICrossReferenceItem> Items { get; } = new List<ICrossReferenceItem>();

            public void AddReference(ICrossReferenceItem item) => Items.Add(item);
        }
    }
}
