namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    using System;
    using System.IO;
    using System.Xml;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

    /// <summary>
    /// Gives the build the plain form of a project whose scripts and XML files are kept encrypted,
    /// and puts the project back in its encrypted form afterwards (what the older build tool did
    /// around its compile step).
    /// </summary>
    internal class BuildEncryptionService : IBuildEncryptionService
    {
        private const string DeployDirectoryName = "Deploy";

        private const string XmlFilePattern = "*.XML";

        private ICSharpSerializationEncryptionStrategy ScriptStrategy =>
            ServiceContainerCF.GetService<IEncryptionStrategyFactory>().GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true);

        private IXmlEncryptionStrategyDesigntime XmlStrategy =>
            ServiceContainerCF.GetService<IEncryptionStrategyFactory>().GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true);

        public void ProcessOutputAssemblies(string[] paths)
        {
            ScriptStrategy.DecryptFilesForBuild(paths);
        }

        public void ProcessBuildFiles(string projectPath)
        {
            var encryptionStrategy = XmlStrategy;
            if (!encryptionStrategy.StrategyIsEncrypted)
            {
                return;
            }

            foreach (var file in Directory.GetFiles(projectPath, XmlFilePattern))
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(file);
                encryptionStrategy.DecryptDocument(doc).Save(file);
            }
        }

        public void DecryptProject()
        {
            ScriptStrategy.DeleteUnencryptedBuildFiles();

            var encryptionStrategy = XmlStrategy;
            if (!encryptionStrategy.StrategyIsEncrypted)
            {
                return;
            }

            foreach (var file in Directory.GetFiles(ServiceContainerCF.GetService<ITargetService>().CurrentTargetInfo.ProjectPath, XmlFilePattern))
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(file);
                encryptionStrategy.EncryptDocument(doc).Save(file);
            }
        }

        public void DeleteDeployDirectory(string name)
        {
            string deployDirectory = Path.Combine(name, DeployDirectoryName);
            if (Directory.Exists(deployDirectory))
            {
                Directory.Delete(deployDirectory, true);
            }
        }

        // The signature members belong to another version of this service: no build step calls them
        // and no file of the repository reads a signature file, so its form is unknown.
        public void SignTarget(string targetName) => throw new NotSupportedException();

        public void SignDataSource(string dataSourceName) => throw new NotSupportedException();

        public void SignFiles(params string[] files) => throw new NotSupportedException();

        public void VerifyFiles() => throw new NotSupportedException();
    }
}
