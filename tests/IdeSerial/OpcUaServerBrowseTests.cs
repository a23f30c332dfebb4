using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUa.Validators;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Misc;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeSerial
{
    /// <summary>
    /// The OPC UA server browse after the pick (the pick itself is a WPF dialog, followed through
    /// the code): a picked variable becomes a tag reference named by its display name, addressed by
    /// its namespace prefix and node id as the controller's tag address reads it, and is handed to
    /// the tag import for the controller; a cancelled pick (the selector's null) imports nothing.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class OpcUaServerBrowseTests : IDisposable
    {
        private readonly List<Tuple<ITagImportReference[], string>> imported = new List<Tuple<ITagImportReference[], string>>();
        private readonly List<IStructuredTypeInfo> createdTypes = new List<IStructuredTypeInfo>();

        public OpcUaServerBrowseTests()
        {
            ServiceContainerCF.Instance.Clear();
            var globalController = new ServiceDouble<IGlobalController>().On("get_GlobalStructuredTags", args => new OwnedListDouble()).Service;
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceIde),
                new ServiceDouble<IOpcClientServiceIde>().On("get_GlobalController", args => globalController).Service);
            ServiceContainerCF.Instance.AddService(typeof(ITagImportService),
                new ServiceDouble<ITagImportService>().On("CreateTags", args => { imported.Add(Tuple.Create((ITagImportReference[])args[0], (string)args[1])); return null; }).Service);
            ServiceContainerCF.Instance.AddService(typeof(IStructuredTagService),
                new ServiceDouble<IStructuredTagService>().On("GetConflictingTagNames", args => new IConflict[0]).Service);
            ServiceContainerCF.Instance.AddService(typeof(IStructuredTypeService),
                new ServiceDouble<IStructuredTypeService>()
                    .On("GetConflictingTypeNames", args => new IConflict[0])
                    .On("ResolveToValidTypeNames", args => new AddressToTypeNameMapping())
                    .On("CreateType", args => { createdTypes.Add((IStructuredTypeInfo)args[1]); return null; }).Service);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public async Task APickedVariableIsImportedAsATagOfTheControllerWithItsNodeAddress()
        {
            var controller = new DataSourceContainer { Name = "Line", DataSourceType = DataSourceType.OpcUa };
            var speed = new OpcUaNode
            {
                NodeInfo = new OpcUaNodeInfo
                {
                    BrowseName = "Speed", DisplayName = "Speed", Identifier = "Line1.Speed", IdType = OpcUaNodeUtility.StringIdType,
                    NamespaceIndex = 2, NamespacePrefix = "Plant", Type = typeof(int), ValueRank = -1, UserAccessLevel = AccessLevel.ReadWrite
                }
            };
            var browser = CreateBrowser(controller, new PickedNodes(speed));

            var references = (await browser.BrowseAsync(true)).ToArray();
            browser.Import(references);

            var import = Assert.Single(imported);
            Assert.Equal("Line", import.Item2);
            var tag = Assert.IsAssignableFrom<IPrimitiveReference>(Assert.Single(import.Item1));
            Assert.Equal("Speed", tag.Name);
            Assert.Equal("Plant.String.Line1.Speed", tag.AddressDescriptor.GetIxControlAddress('.'));
        }

        // A picked object whose type adds nothing to its own base type: each member was placed on
        // the wrong level of the type chain (the base's own member on the base's base, and the
        // inherited one on the type itself).
        [Fact]
        public async Task APickedObjectsTypeHoldsItsOwnMembersAndItsBaseTypeTheInheritedOnes()
        {
            var controller = new DataSourceContainer { Name = "Line", DataSourceType = DataSourceType.OpcUa };
            var deviceType = Node("DeviceType", null, Node("Name", typeof(string)));
            var motorType = Node("MotorType", null, Node("Speed", typeof(int)));
            motorType.BaseType = deviceType;
            var motor = Node("Motor1", null, Node("Speed", typeof(int)), Node("Name", typeof(string)));
            motor.BaseType = motorType;
            var browser = CreateBrowser(controller, new PickedNodes(motor));

            await browser.BrowseAsync(true);

            var type = Assert.Single(createdTypes);
            Assert.Equal("MotorType", type.TypeName);
            Assert.Equal("Speed", Assert.Single(type.Members).Name);
            Assert.Equal("DeviceType", type.BaseType.TypeName);
            Assert.Equal("Name", Assert.Single(type.BaseType.Members).Name);
        }

        [Fact]
        public async Task ACancelledPickImportsNothing()
        {
            var browser = CreateBrowser(new DataSourceContainer { Name = "Line" }, new PickedNodes(null));

            Assert.Empty(await browser.BrowseAsync(true));
        }

        private static OpcUaNode Node(string name, Type type, params OpcUaNode[] children)
        {
            var node = new OpcUaNode
            {
                NodeInfo = new OpcUaNodeInfo
                {
                    BrowseName = name, DisplayName = name, Identifier = name, IdType = OpcUaNodeUtility.StringIdType,
                    NamespaceIndex = 2, NamespacePrefix = "Plant", Type = type, ValueRank = -1, UserAccessLevel = AccessLevel.ReadWrite
                }
            };
            foreach (var child in children)
            {
                node.Children.Add(child);
            }

            return node;
        }

        private static ServerBrowserOpcUa CreateBrowser(IDataSourceContainer controller, OpcUaNodeSelector selector)
        {
            return new ServerBrowserOpcUa(controller, new OpcUaNodeToStructuredTypeConverter(),
                new IOpcUaValidator[] { new OpcUaNodeValidator(), new LeafNodeValidator() }, selector);
        }

        /// <summary>
        /// The nodes the user picked (null: the dialog was cancelled), as the UI selector hands them on.
        /// </summary>
        private sealed class PickedNodes : OpcUaNodeSelector
        {
            private readonly IOpcUaNode[] nodes;

            public PickedNodes(params IOpcUaNode[] nodes)
                : base(null, null)
            {
                this.nodes = nodes;
            }

            public override Task<IList<IOpcUaNode>> NodeSelectionAsync(bool multiSelect)
            {
                return Task.FromResult<IList<IOpcUaNode>>(nodes);
            }

            public override IEnumerable<IStructuredTagInstance> GetTagInstancesToBeDeleted()
            {
                return Enumerable.Empty<IStructuredTagInstance>();
            }
        }

        private sealed class OwnedListDouble : List<ITag>, IOwnedList<ITag>
        {
        }
    }
}
