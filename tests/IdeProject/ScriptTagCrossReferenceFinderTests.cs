using System;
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
            ServiceContainerCF.Instance.AddService(typeof(IProjectManager), new ServiceDouble<IProjectManager>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionStrategyFactory), new ServiceDouble<IEncryptionStrategyFactory>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceIde), new ServiceDouble<IOpcClientServiceIde>().Service);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void EveryTagTheContentNamesIsFoundOnceWhereverItStands()
        {
            var finder = new ScriptTagCrossReferenceFinder();

            var tags = finder.GetAllTagNamesFromContent("TAGS.Pump > 0 && (TAGS.Valve == 1 || TAGS.Pump < 9) ? TAGS.Tank1.Level : 0");

            Assert.Equal(new[] { "TAGS.Pump", "TAGS.Valve" }, tags);
        }
    }
}
