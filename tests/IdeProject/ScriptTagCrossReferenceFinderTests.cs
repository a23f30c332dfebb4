using System;
using System.Reflection;
using Core.Api.Utilities;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeProject
{
    // The cross reference's script search: the tags a script or expression names ("TAGS.<name>")
    // become its references to those tags.
    [Collection(ServiceContainerCollection.Name)]
    public class ScriptTagCrossReferenceFinderTests : IDisposable
    {
        public ScriptTagCrossReferenceFinderTests()
        {
            ServiceContainerCF.Instance.Clear();
            // The program's own factory, holding a stand-in script strategy.
            var encryptionStrategyFactory = new EncryptionStrategyFactory();
            encryptionStrategyFactory.RegisterEncryptionStrategy(new ServiceDouble<ICSharpSerializationEncryptionStrategy>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionStrategyFactory), encryptionStrategyFactory);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void EveryTagTheContentNamesIsFoundOnceWhereverItStands()
        {
            // Mono cannot proxy IProjectManager/IOpcClientServiceIde (WPF signatures); the content scan uses neither.
            var finder = (ScriptTagCrossReferenceFinder)typeof(ScriptTagCrossReferenceFinder)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IProjectManager), typeof(ILazy<IEncryptionStrategyFactory>), typeof(IOpcClientServiceIde) }, null)
                .Invoke(new object[] { null, ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(), null });

            var tags = finder.GetAllTagNamesFromContent("TAGS.Pump > 0 && (TAGS.Valve == 1 || TAGS.Pump < 9) ? TAGS.Tank1.Level : 0");

            Assert.Equal(new[] { "TAGS.Pump", "TAGS.Valve" }, tags);
        }
    }
}
