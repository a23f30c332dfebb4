using System;
using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Sntp;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    /// <summary>
    /// The build's validation recommends an SNTP time synchronization for the cloud; it only warns
    /// and never stops the build.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class TimeSynchronizationProjectValidatorTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void AProjectWithoutSntpClientGetsTheWarningAndTheBuildGoesOn()
        {
            var warnings = new List<string>();
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IErrorListService), new ServiceDouble<IErrorListService>()
                .On("AddNewCompilerError", args => { warnings.Add((string)args[0]); return null; }).Service);
            var finder = new ServiceDouble<IProjectItemFinder>().On("GetProjectItems", _ => new List<IDesignerProjectItem>()).Service;
            var validatorType = typeof(TimeSynchronizationHelper).Assembly.GetType("Peldevio.ApplicationFramework.Tools.DateTimeEdit.TimeSynchronizationProjectValidator", true);
            var validator = (Core.Api.ProjectValidation.IProjectValidator)Activator.CreateInstance(validatorType, new LazyWrapper<IProjectItemFinder>(() => finder));

            Assert.True(validator.Validate());
            Assert.Single(warnings);
        }
    }
}
