/*
 * Builds the project's manifest XML for three areas: development, run and pdf. It loads
 * Manifest.xml from the executing assembly's folder, sets the name attribute of its first child to
 * the project name, and appends the nodes of three template parts. Each area then takes a copy of
 * that shared manifest, adds each driver's area manifest, keeps one Document element per file, and
 * writes it to a Manifest<area> folder under the runtime data folder. The name service is lazy and
 * is first used in CreateManifest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.IO;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using DirectoryHelper = Peldevio.ApplicationFramework.Common.Utilities.DirectoryHelper;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Utilities
{
    public class ManifestHelper
    {
        #region Fields

        private const string ManifestExtension = ".manifest";
        private readonly ILazy<INameService> _nameService;
        private readonly IDirectoryWrapper _directoryWrapper;
        private readonly IFileWrapper _fileWrapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Takes the name service lazily from ServiceContainerCF and uses the concrete directory
        /// and file wrappers; the other constructor accepts substitutes.
        /// </summary>
        public ManifestHelper() : this(
            ServiceContainerCF.GetServiceLazy<INameService>(),
            new DirectoryWrapper(),
            new FileWrapper())
        {}

        public ManifestHelper(ILazy<INameService> nameService, IDirectoryWrapper directoryWrapper, IFileWrapper fileWrapper)
        {
            Assert.IsNotNull(nameService, "Argument can not be null");
            Assert.IsNotNull(directoryWrapper, "Argument can not be null");
            Assert.IsNotNull(fileWrapper, "Argument can not be null");

            _nameService = nameService;
            _directoryWrapper = directoryWrapper;
            _fileWrapper = fileWrapper;
        }

        #endregion

        #region Public methods

        public void CreateManifest(string sourcePath, IReadOnlyCollection<string> drivers)
        {
            var filename = _nameService.Value.GetProjectName();
            var templatePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // This gives sourcePath/<UserlandFolderName>/<RuntimeDataFolderName>.
            var targetPath = Path.Combine(Path.Combine(sourcePath, DirectoryHelper.UserlandFolderName), DirectoryHelper.RuntimeDataFolderName);
            var manifest = ReadManifestFromFile(Path.Combine(templatePath, "Manifest.xml"));

            CreateDirectory(targetPath);
            // The name and template parts go into the shared manifest once, before any area is
            // written, so every area starts from the same base.
            SetManifestName(manifest, filename);
            AddManifestTemplates(manifest, templatePath);
            WriteManifestToArea(targetPath, filename, manifest, drivers, ".development");
            WriteManifestToArea(targetPath, filename, manifest, drivers, ".run");
            WriteManifestToArea(targetPath, filename, manifest, drivers, ".pdf");
        }

        #endregion

        #region Private methods

        private void SetManifestName(XElement manifest, string name)
        {
            // This throws if the manifest root has no child element or if its first child has no
            // name attribute.
            manifest.Elements().First().Attribute("name").Value = name;
        }

        private void AddManifestTemplates(XElement manifest, string templatePath)
        {
            var templateFiles = new[] { "ManifestPart1.xml", "ManifestPart2.xml", "ManifestPart3.xml" };
            // Only the child nodes of each part's root are appended, and the part's own root
            // element is dropped.
            templateFiles.Each(templateFile => manifest.Add(ReadManifestFromFile(Path.Combine(templatePath, templateFile)).Nodes()));
        }

        private void CreateDirectory(string path)
        {
            _directoryWrapper.CreateDirectory(path);
        }

        private XElement ReadManifestFromFile(string file)
        {
            using (var stream = _fileWrapper.OpenRead(file))
            {
                return XElement.Load(stream);
            }
        }

        private void WriteManifestToArea(string destinationPath, string filename, XElement manifest,
            IReadOnlyCollection<string> drivers, string area)
        {
            // The deep copy keeps driver nodes from one area out of the shared manifest and so out
            // of the next area.
            var areaManifest = new XElement(manifest);

            foreach (var driver in drivers)
            {
                if (string.IsNullOrEmpty(driver))
                    continue;
                // For a driver "Drv", area ".pdf" reads "Drv.pdf.manifest", while ".run" reads
                // "Drv.manifest". The driver path is used exactly as given.
                var suffix = area != ".run" ? area : string.Empty;
                areaManifest.Add(ReadManifestFromFile(driver + suffix + ManifestExtension).Nodes());
            }

            var documentChildelements = areaManifest.Elements().Where(a => a.Name == "Document").ToList();
            // GroupBy keeps groups in first-seen order, and First keeps the earliest element.
            // Template Documents therefore win over a driver Document with the same file value. A
            // Document without a file attribute throws here.
            var documentGroups = documentChildelements.GroupBy(a => a.Attribute("file").Value).Select(a => a.First()).ToList();

            // All direct Document children are removed and the kept ones are re-added, so they end
            // up after every other child.
            documentChildelements.Remove();

            areaManifest.Add(documentGroups);

            var manifestDestinationPath = Path.Combine(destinationPath, "Manifest" + area);
            CreateDirectory(manifestDestinationPath);
            // The XML is saved to the handler's TempFilePath, not to the final path, and the write
            // stream is closed before the handler is disposed.
            using (var file = Build.OutputGeneration.WriteOnDiffHandler.Create(Path.Combine(manifestDestinationPath, filename + ManifestExtension)))
            {
                using (var stream = _fileWrapper.OpenWrite(file.TempFilePath))
                {
                    areaManifest.Save(stream);
                }
            }
        }
        #endregion

    }
}
