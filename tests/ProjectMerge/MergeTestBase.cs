using System;
using System.IO;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.Extensions;

namespace Tests.ProjectMerge
{
    // What the merge's tests share: a temporary folder, the plain XML encryption the merge reads its
    // files with, and the merge's GUID identifier.
    public abstract class MergeTestBase : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "merge-" + Guid.NewGuid().ToString("N"));
        protected readonly Guid templateGuid = Guid.NewGuid();
        protected readonly Guid extensionGuid = Guid.NewGuid();

        protected MergeTestBase()
        {
            Directory.CreateDirectory(root);
            ServiceContainerCF.Instance.Clear();
            var encryption = new EncryptionStrategyFactory();
            encryption.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlNonEncryptionStrategyDesigntime());
            encryption.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlNonEncryptionStrategyRuntime());
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionStrategyFactory), encryption);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(root, true);
        }

        // The merge's GUID identifier, told the extension project's GUID by the project file reader.
        protected IXmlExtensionIdentifierProvider Identifier()
        {
            var projectFile = new ServiceDouble<IProjectFileExtractor>().On("GetProjectGuid", a => extensionGuid).Service;
            var identifier = new XmlExtensionIdentifierGuid(projectFile);
            identifier.SetExtensionGuid(new XmlFileInfo(Path.Combine(root, "Extension.x4proj")));
            return (IXmlExtensionIdentifierProvider)Activator.CreateInstance(typeof(IXmlExtensionIdentifier).Assembly.GetType("XmlExtensionIdentifierProvider"), new object[] { new IXmlExtensionIdentifier[] { identifier } });
        }
    }
}
