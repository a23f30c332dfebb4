using System;
using System.IO;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The IDE's build check of GEN2 drivers over the runtime's data source containers: a GEN2
    /// controller whose cabinet file (its initialization string) is missing fails the build with an
    /// error naming the file; once the file is there the check passes.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class GEN2DriverValidationTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void GEN2ControllerWithoutItsCabinetFileFailsTheBuild()
        {
            ServiceContainerCF.Instance.Clear();
            string cabinet = Path.Combine(Path.GetTempPath(), "gen2-" + Guid.NewGuid().ToString("N") + ".cab");
            var controller = new DataSourceContainer
            {
                DataSourceType = DataSourceType.Controller,
                DriverFormat = DriverFormat.GEN2,
                DriverInitializationString = cabinet
            };
            var controllers = new ExtendedBindingList<IDataSourceContainer> { controller };
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceIde),
                new ServiceDouble<IOpcClientServiceIde>().On("get_Controllers", args => controllers).Service);
            var errors = new System.Collections.Generic.List<string>();
            ServiceContainerCF.Instance.AddService(typeof(IErrorListService),
                new ServiceDouble<IErrorListService>().On("AddNewCompilerError", args => { errors.Add((string)args[0]); return null; }).Service);

            var validatorType = typeof(Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels.OpcUaClientCommunicationSettingsPropertyPageViewModel).Assembly.GetType("Peldevio.ApplicationFramework.Tools.OpcClient.Validation.GEN2DriverValidator", true);
            var validator = (IProjectValidator)Activator.CreateInstance(validatorType);

            Assert.False(validator.Validate());
            Assert.Contains(cabinet, Assert.Single(errors));

            File.WriteAllText(cabinet, string.Empty);
            try
            {
                Assert.True(validator.Validate());
                Assert.Single(errors);
            }
            finally
            {
                File.Delete(cabinet);
            }
        }
    }
}
