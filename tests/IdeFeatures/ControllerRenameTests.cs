using System.Collections.Generic;
using System.Linq;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// Renaming a controller in the designer rewrites each tag's controller keys; at start the
    /// runtime connects a tag by those keys, so the tag reaches its data item under the new name.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ControllerRenameTests
    {
        [Fact]
        public void TheRuntimeConnectsTheTagUnderTheControllersNewName()
        {
            var tag = new GlobalDataItem("Level", BEDATATYPE.DT_REAL4, 1, 0, 1, 0, false, "", AccessRights.ReadWrite,
                "", false, false, BEDATATYPE.DT_REAL4, "", 0, "", "");
            tag.GlobalDataSubItems.Add(new GlobalDataSubItem(null, 0, new[] { "Controller1" }, new[] { "DataItem1" }, true));
            tag.AccessRights.Add("Controller1", AccessRights.ReadWrite);

            new DataItemLogic().ControllerRenamed(tag, "Controller1", "PLC");

            var dataItem = new DataItem("DataItem1", "40001", BEDATATYPE.DT_REAL4, 1, 0, 1);
            var controllers = new Dictionary<string, IDictionary<string, IDataItem>>
            {
                ["PLC"] = new Dictionary<string, IDataItem> { ["DataItem1"] = dataItem },
            };
            ((IConnectableTag)tag).ConnectToDataItems(controllers, null);

            Assert.Same(dataItem, tag.GlobalDataSubItems.Cast<GlobalDataSubItem>().Single().DataItems.Single());
            Assert.Equal(AccessRights.ReadWrite, tag.AccessRights["PLC"]);
        }
    }
}
