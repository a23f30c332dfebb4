using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Core.Api.DataSource;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The tag grid's controller column: an address typed into a tag's cell goes through the
    /// column's property descriptor to the OPC client service, which gives the tag a data item on
    /// that controller. The designer writes the tag's controller links into the project's code; the
    /// runtime connects the tag by them. A second address on the same controller replaces the first.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class TagAddressTests : IDisposable
    {
        /// <summary>
        /// The controller's designer adds the data item under a name made from its address. The
        /// designer host cannot run under Mono (its failure path shows a WPF message box), so this
        /// plays that one step. The service's constructor subscribes to the project manager, which
        /// Mono cannot stand in for (WPF signatures): the service is made without it, with its
        /// controller list. What the service and the tag do with the item is asserted, not its address.
        /// </summary>
        private sealed class ControllerDesigner : OpcClientServiceIde
        {
            private ControllerDesigner()
                : base(null)
            {
            }

            public static ControllerDesigner Create()
            {
                var service = (ControllerDesigner)FormatterServices.GetUninitializedObject(typeof(ControllerDesigner));
                typeof(OpcClientServiceCF).GetField("controllers", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(service, new ExtendedBindingList<IDataSourceContainer>());
                return service;
            }

            protected override IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller)
            {
                var dataItem = new DataItem("Address_" + id, id, BEDATATYPE.DT_REAL4, 4, 0, 1);
                controller.AddDataItem(dataItem);
                return dataItem;
            }
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void TheRuntimeConnectsTheTagToTheAddressLastTypedIntoItsControllerCell()
        {
            ServiceContainerCF.Instance.Clear();
            var service = ControllerDesigner.Create();
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceCF), service);
            var controller = new DataSourceContainer { Name = "PLC" };
            service.Controllers.Add(controller);
            var tag = new GlobalDataItem("Level", BEDATATYPE.DT_REAL4, 4, 0, 1, 0, false, "", AccessRights.ReadWrite,
                "", false, false, BEDATATYPE.DT_REAL4, "", 0, "", "");
            tag.GlobalDataSubItems.Add(new GlobalDataSubItem());

            var plcCell = new GlobalDataItemPropertyDescriptor("PLC");
            plcCell.SetValue(tag, "40001");
            var first = Assert.Single(controller.DataItems);
            plcCell.SetValue(tag, "40002");

            var kept = Assert.Single(controller.DataItems);
            Assert.NotSame(first, kept);
            var written = (InstanceDescriptor)new GlobalDataSubItemTypeConverter().ConvertTo(null, null, tag.GlobalDataSubItems[0], typeof(InstanceDescriptor));
            var runtimeTag = new GlobalDataItem("Level", BEDATATYPE.DT_REAL4, 4, 0, 1, 0, false, "", AccessRights.ReadWrite,
                "", false, false, BEDATATYPE.DT_REAL4, "", 0, "", "");
            runtimeTag.GlobalDataSubItems.Add((GlobalDataSubItem)written.Invoke());
            var plc = new Dictionary<string, IDictionary<string, IDataItem>>
            {
                ["PLC"] = controller.DataItems.ToDictionary(item => item.Name, item => (IDataItem)item),
            };
            ((IConnectableTag)runtimeTag).ConnectToDataItems(plc, null);

            Assert.Same(kept, runtimeTag.GlobalDataSubItems.Cast<GlobalDataSubItem>().Single().DataItems.Single());
        }
    }
}
