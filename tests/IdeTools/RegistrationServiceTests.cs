using System;
using System.Reflection;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Registration;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The IDE's registration service as the program builds it (its registry key handler, the licence
    /// system): a key the validator refuses is neither accepted nor saved.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class RegistrationServiceTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void AKeyTheValidatorRefusesIsNeitherAcceptedNorSaved()
        {
            ServiceContainerCF.Instance.Clear();
            // The IDE's paths keep the brand service they asked for first (in the process): this test's is the one they ask for.
            typeof(PeldevioApplicationDT).GetField("m_BrandService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServiceContainerCF.Instance.AddService(typeof(IBrandServiceIde), new ServiceDouble<IBrandServiceIde>()
                .On("get_RegistrationCodeSeed", a => "seed").On("get_ProductFeatureId", a => 7).Service);
            IRegistrationService service = new RegistrationService();

            service.RegisterProduct("0000-0000-0000-0001");

            Assert.Equal(string.Empty, service.RegistrationKey);
            Assert.False(service.IsProductRegistered);
        }
    }
}
