/*
 * Runs an ordered list of converters over a project or designer XML document, starting just after
 * the converter index that the provider returns for the document's detected version. Each of the
 * three entry points uses TraverseConverters to get the remaining converters lazily. Project runs
 * apply project converters to the project document and pass every other converter to each designer
 * file the project references. Designer-file runs send only designer or XAML converters to the
 * designer conversion service, and in-memory runs invoke only XAML converters. Each entry point
 * returns whether any converter reported work.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline
{
    using Core.Api.Service;
    using Core.Api.Utilities;
    using global::Peldevio.ApplicationFramework.Interfaces;
    using global::Peldevio.ApplicationFramework.Tools.Extensions.Project;
    using global::Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
    using global::Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
    using global::Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;


    internal sealed class ConversionPipeline : IConversionPipeline
    {
        private readonly ILazy<IConvertersProvider> convertersProvider;
        private readonly ILazy<IProjectConversionReferenceHelper> referenceHelper;
        private readonly ILazy<IDesignerConversionService> designerConversionService;
        private readonly ILazy<IDocumentIoHelper> documentLoader;

        /// <summary>
        /// Gets each dependency from the service container as a lazy handle, so no service is
        /// created until its Value is first read.
        /// </summary>
        public ConversionPipeline()
            : this(
                ServiceContainerCF.GetServiceLazy<IConvertersProvider>(),
                ServiceContainerCF.GetServiceLazy<IProjectConversionReferenceHelper>(),
                ServiceContainerCF.GetServiceLazy<IDesignerConversionService>(),
                ServiceContainerCF.GetServiceLazy<IDocumentIoHelper>()
            )
        {
        }

        public ConversionPipeline(
            ILazy<IConvertersProvider> convertersProvider,
            ILazy<IProjectConversionReferenceHelper> referenceHelper,
            ILazy<IDesignerConversionService> designerConversionService,
            ILazy<IDocumentIoHelper> documentLoader)
        {
            this.convertersProvider = convertersProvider;
            this.referenceHelper = referenceHelper;
            this.designerConversionService = designerConversionService;
            this.documentLoader = documentLoader;
        }

        /// <summary>
        /// Converters run in order on the same document, so each one sees the previous one's
        /// changes; the loop does not stop early, and the result is true if any converter returned
        /// true.
        /// </summary>
        bool IConversionPipeline.RunFromProjectDocument(IProjectDocument projectDocument)
        {
            string projectFolder = Path.GetDirectoryName(projectDocument.FilePath);
            bool anyConverted = false;

            foreach (IConverter converter in this.TraverseConverters(projectDocument.Document))
            {
                if (this.ConvertFromProjectDocument(projectDocument, projectFolder, converter))
                {
                    anyConverted = true;
                }
            }

            return anyConverted;
        }

        bool IConversionPipeline.RunFromDesignerFile(string designerFilePath)
        {
            // The loaded copy is used only to pick the starting converter; the converters
            // themselves work on the file path through the designer conversion service.
            XDocument designerDocument = this.documentLoader.Value.LoadDocument(designerFilePath);

            bool anyConverted = false;

            foreach (IConverter converter in this.TraverseConverters(designerDocument))
            {
                if (this.ConvertDesignerFile(designerFilePath, converter))
                {
                    anyConverted = true;
                }
            }

            return anyConverted;
        }

        bool IConversionPipeline.RunWithXamlContent(XDocument designerDocument)
        {
            bool anyConverted = false;

            IEnumerable<IConverter> converters = this.TraverseConverters(designerDocument);
            foreach (IConverter converter in converters)
            {
                if (converter is IXamlConverter xamlConverter)
                {
                    // Any XAML converter counts as a conversion, whatever it changed, and
                    // converters of other kinds are skipped.
                    xamlConverter.Convert(new XamlConversionContext(designerDocument));
                    anyConverted = true;
                }
            }

            return anyConverted;
        }

        /// <summary>
        /// Evaluated lazily and called once per converter, so references are read again from the
        /// current project document each time. Path.Combine returns a rooted reference unchanged.
        /// </summary>
        private IEnumerable<string> FetchDesignerFilePaths(string projectFolder, XDocument document)
        {
            foreach (string relativePath in this.referenceHelper.Value.GetDesignerReferences(document))
            {
                yield return Path.Combine(projectFolder, relativePath);
            }
        }

        /// <summary>
        /// The starting version is computed once, when enumeration begins. Example: if the provider
        /// returns index 3 and there are 6 converters, only converters 4 and 5 are yielded.
        /// </summary>
        private IEnumerable<IConverter> TraverseConverters(XDocument document)
        {
            int startingVersion = this.ComputeStartingProjectVersion(document);
            int startingIndex = this.convertersProvider.Value.SmallestApplicationFrameworkVersion(startingVersion);

            for (int i = startingIndex + 1; i < this.convertersProvider.Value.Converters.Count; ++i)
            {
                yield return this.convertersProvider.Value.Converters[i].Value;
            }
        }

        private int ComputeStartingProjectVersion(XDocument document)
        {
            // A converter key recorded in the document takes priority over any version inference.
            int? explicitVersion = document.GetLastConverterKey();
            if (explicitVersion.HasValue)
            {
                return explicitVersion.Value;
            }

            int? projectFileVersion = this.ReadRuntimeVersion(document);
            const int VersioningIntroducedIn = 46;
            var major = document.GetVersion().Major;
            // A null attribute value fails the pattern. Example: Os="46" or a document major
            // version of 46 gives the versioning start; Os="45" with major 45 falls back to
            // Beginning.
            if (projectFileVersion is >= VersioningIntroducedIn || major >= VersioningIntroducedIn)
            {
                return (int)ProjectDocumentVersions.Desktop_ProjectVersioning_46;
            }

            return (int)ProjectDocumentVersions.Beginning;
        }

        private int? ReadRuntimeVersion(XDocument document)
        {
            // Only the root's first child element is inspected. A missing element, a missing Os
            // attribute or non-integer text all give null.
            XElement targetApplicationNode = document.Root.Elements().FirstOrDefault();
            string versionAttributeValue = targetApplicationNode?.Attribute("Os")?.Value;
            if (!int.TryParse(versionAttributeValue, out int projectFileVersion))
            {
                return null;
            }

            return projectFileVersion;
        }

        private bool TryExecuteConverter(IConverter converter, IEnumerable<string> designerFiles)
        {
            bool anyRun = false;
            // Every designer file is converted even after one succeeds, so that one converter is
            // applied to all referenced files.
            foreach (string designerPath in designerFiles)
            {
                if (this.designerConversionService.Value.ConvertDocument(designerPath, converter))
                {
                    anyRun = true;
                }
            }

            return anyRun;
        }

        private bool ConvertFromProjectDocument(IProjectDocument projectDocument, string projectFolder, IConverter converter)
        {
            // Project converters always count as a success and are not also applied to designer
            // files.
            if (converter is IProjectConverter projectConverter)
            {
                projectConverter.Convert(new ProjectConversionContext(projectDocument.Document, projectDocument.FilePath));
                return true;
            }

            if (this.TryExecuteConverter(converter, this.FetchDesignerFilePaths(projectFolder, projectDocument.Document)))
            {
                return true;
            }

            return false;
        }

        private bool ConvertDesignerFile(string designerFilePath, IConverter converter)
        {
            // Project converters are rejected here because a lone designer file has no project
            // document for them to work on.
            if (converter is not (IDesignerConverter or IXamlConverter))
            {
                return false;
            }

            var converted = this.designerConversionService.Value.ConvertDocument(designerFilePath, converter);
            return converted;
        }
    }
}
