using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The IDE's build check of the tags' synch ids (the node ids the runtime's OPC UA server
    /// publishes): with the server on, tags sharing an id, or holding none (0), fail the build with
    /// an error naming them; with unique ids it passes.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class SynchIdValidationTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        private static GlobalDataItem Tag(string name, int synchId) => new GlobalDataItem { Name = name, SynchId = synchId };

        [Fact]
        public void SharedOrMissingSynchIdsFailTheBuildNamingTheTags()
        {
            ServiceContainerCF.Instance.Clear();
            IGlobalDataItem[] tags = { Tag("Pump", 7), Tag("Valve", 7), Tag("Level", 0), Tag("Speed", 9) };
            var controller = new ServiceDouble<IGlobalController>().On("GetAllTags", args => tags.AsEnumerable()).Service;
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceIde),
                new ServiceDouble<IOpcClientServiceIde>().On("get_GlobalController", args => controller).Service);
            ServiceContainerCF.Instance.AddService(typeof(IOpcUaServerServiceIde),
                new ServiceDouble<IOpcUaServerServiceIde>().On("IsOpcUaServerEnabledInProject", args => true).Service);
            var errors = new List<string>();
            ServiceContainerCF.Instance.AddService(typeof(IErrorListService),
                new ServiceDouble<IErrorListService>().On("AddNewCompilerError", args => { errors.Add((string)args[0]); return null; }).Service);

            var validatorType = typeof(IOpcClientServiceIde).Assembly.GetType("Peldevio.ApplicationFramework.Tools.OpcClient.Validation.AllTagsHaveUniqueSynchIdProjectValidator", true);
            var validator = (IProjectValidator)Activator.CreateInstance(validatorType);

            Assert.False(validator.Validate());
            Assert.Equal(2, errors.Count);
            Assert.Contains("Pump, Valve", errors[0]);
            Assert.Contains("Level", errors[1]);

            tags[1].SynchId = 8;
            tags[2].SynchId = 10;
            errors.Clear();
            Assert.True(validator.Validate());
            Assert.Empty(errors);
        }
    }
}
