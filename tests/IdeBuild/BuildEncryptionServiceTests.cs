using System;
using System.IO;
using System.Xml;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    // The build's encryption service: a project kept encrypted is given to the compiler in plain
    // form (BaseComposer.FinalizeAsync) and encrypted again once the build is over (BaseBuilder).
    [Collection(ServiceContainerCollection.Name)]
    public class BuildEncryptionServiceTests : IDisposable
    {
        private readonly string projectPath = Path.Combine(Path.GetTempPath(), "BuildEncryption" + Guid.NewGuid().ToString("N"));

        public BuildEncryptionServiceTests()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.CreateDirectory(projectPath);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(projectPath, true);
        }

        [Fact]
        public void TheProjectsXmlFilesArePlainDuringTheBuildAndEncryptedAgainAfterIt()
        {
            // The design-time XML cipher's key is not in the repository: the strategy here marks a
            // document as encrypted instead of ciphering it.
            var xmlStrategy = new ServiceDouble<IXmlEncryptionStrategyDesigntime>()
                .On("get_StrategyIsEncrypted", args => true)
                .On("EncryptDocument", args => Mark((XmlDocument)args[0], "encrypted"))
                .On("DecryptDocument", args => Mark((XmlDocument)args[0], "plain"))
                .Service;
            var factory = new EncryptionStrategyFactory();
            factory.RegisterEncryptionStrategy(xmlStrategy);
            factory.RegisterEncryptionStrategy(new ServiceDouble<ICSharpSerializationEncryptionStrategy>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionStrategyFactory), factory);
            var targetInfo = new ServiceDouble<ITargetInfo>().On("get_ProjectPath", args => projectPath).Service;
            ServiceContainerCF.Instance.AddService(typeof(ITargetService),
                new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", args => targetInfo).Service);
            var tags = new XmlDocument();
            tags.LoadXml("<Tags><Tag Name=\"Pump\" /></Tags>");
            string file = Path.Combine(projectPath, "Tags.XML");
            Mark(tags, "encrypted").Save(file);
            var serviceType = typeof(ScriptTagCrossReferenceFinder).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations.BuildEncryptionService", true);
            object service = Activator.CreateInstance(serviceType, true);

            serviceType.GetMethod("ProcessBuildFiles").Invoke(service, new object[] { projectPath });
            string duringBuild = File.ReadAllText(file);
            serviceType.GetMethod("DecryptProject").Invoke(service, null);
            string afterBuild = File.ReadAllText(file);

            Assert.Contains("<Tags state=\"plain\">", duringBuild);
            Assert.Contains("<Tags state=\"encrypted\">", afterBuild);
        }

        private static XmlDocument Mark(XmlDocument document, string state)
        {
            document.DocumentElement.SetAttribute("state", state);
            return document;
        }
    }
}
