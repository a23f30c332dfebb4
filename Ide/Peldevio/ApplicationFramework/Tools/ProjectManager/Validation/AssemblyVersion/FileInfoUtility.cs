/*
 * Reads an assembly's identity from a file's metadata without loading the assembly, and pairs it
 * with the file version from the file's version resource. Get calls TryGetAssemblyName, which
 * opens the file with a PEReader; TryGetMetaData turns away files with no metadata (such as native
 * DLLs) or with no assembly manifest, and CreateAssemblyName fills an AssemblyName with name,
 * version and culture. Every failure ends as a trace message and a null result, so callers get
 * null both for non-assemblies and for files that cannot be read.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Reflection.Metadata;
    using System.Reflection.PortableExecutable;
    using System.Text;

    using global::Core.Utilities.Assertion;

    /// <summary>
    /// File info utility for MSIL assemblies
    /// </summary>
    internal sealed class FileInfoUtility : IFileInfoUtility
    {
        #region Methods

        /// <summary>
        /// Returns the AssemblyFileInformation for the specified file
        /// </summary>
        /// <param name="filePath">Path to the file</param>
        /// <returns>Returns the AssemblyFileInformation for the specified file</returns>
        public AssemblyFileInformation Get(string filePath)
        {
            try
            {
                // The file version comes from the version resource and is read separately, so it
                // can differ from the assembly version; it may be null when the file has no such
                // resource.
                if (this.TryGetAssemblyName(filePath, out var an))
                    return new AssemblyFileInformation(filePath, an.FullName, an.Version.ToString(), FileVersionInfo.GetVersionInfo(filePath).FileVersion);

                return null;
            }
            catch (IOException e)
            {
                // IOException, such as a locked or missing file, is logged only as a warning.
                Trace.TraceWarning(LogMessage(filePath, e));
                return null;
            }
            catch (Exception e)
            {
                // Any other failure, for example a BadImageFormatException from a damaged PE
                // image, is logged as an error.
                Trace.TraceError(LogMessage(filePath, e));
                return null;
            }
        }

        private bool TryGetAssemblyName(string filePath, out AssemblyName an)
        {
            // FileShare.Read lets other readers keep the file open, and both usings release the
            // handle before Get returns.
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var peReader = new PEReader(fileStream))
            {
                if (!this.TryGetMetaData(peReader, out var mr))
                {
                    an = null;
                    return false;
                }

                // GetAssemblyDefinition is only valid here because TryGetMetaData has already
                // checked IsAssembly.
                an = CreateAssemblyName(mr, mr.GetAssemblyDefinition());
                return true;
            }
        }

        private bool TryGetMetaData(PEReader peReader, out MetadataReader mr)
        {
            if (!peReader.HasMetadata)
            {
                mr = null;
                return false;
            }

            mr = peReader.GetMetadataReader();
            if (!mr.IsAssembly)
            {
                mr = null;
                return false;
            }

            return true;
        }

        private AssemblyName CreateAssemblyName(MetadataReader mr, AssemblyDefinition ad)
        {
            var assemblyName = new AssemblyName
            {
                Name = mr.GetString(ad.Name),
                Version = ad.Version,
                CultureName = this.GetCultureName(mr, ad),
            };
            return assemblyName;
        }

        private string GetCultureName(MetadataReader mr, AssemblyDefinition ad)
        {
            // The metadata culture is empty for culture-neutral assemblies; a literal "neutral" in
            // any casing is also mapped to empty, so both give the invariant culture.
            var culture = mr.GetString(ad.Culture);
            if (!string.Equals(culture, "neutral", StringComparison.OrdinalIgnoreCase))
                return culture;

            return string.Empty;
        }

        /// <summary>
        /// Only FileLoadException gets a header and message line; for FileNotFoundException only a
        /// non-empty fusion log is added, and for other types the outer exception adds nothing,
        /// leaving just the inner chain.
        /// </summary>
        private static string LogMessage(string filePath, Exception e)
        {
            var log = new StringBuilder();
            var fileLoadException = e as FileLoadException;
            if (fileLoadException != null)
            {
                log.AppendLine("File Load Exception for file " + filePath + " occurred.");
                log.AppendLine("A " + e.GetType().FullName + " occurred with the following message: " + e.Message);
                if (!string.IsNullOrEmpty(fileLoadException.FusionLog))
                    log.AppendLine("Fusion Log: " + fileLoadException.FusionLog);
            }

            var fileNotfoundException = e as FileNotFoundException;
            if (fileNotfoundException != null)
            {
                if (!string.IsNullOrEmpty(fileNotfoundException.FusionLog))
                    log.AppendLine("Fusion Log: " + fileNotfoundException.FusionLog);
            }

            var innerE = e.InnerException;
            // At most 16 inner exceptions are written, numbered from #0, each with its type,
            // message and any non-empty fusion log.
            for (var i = 0; i < 16 && innerE != null; ++i)
            {
                log.AppendLine(string.Format(@"#{0} : A {1} occurred with the following message: {2}", i, innerE.GetType().FullName, innerE.Message));
                var fileLoadExceptionInner = innerE as FileLoadException;
                if (fileLoadExceptionInner != null)
                {
                    if (!string.IsNullOrEmpty(fileLoadExceptionInner.FusionLog))
                    {
                        log.AppendLine(string.Format(@"#{0} : Fusion Log: {1}", i, fileLoadExceptionInner.FusionLog));
                    }
                }

                var fileNotFoundExceptionInner = innerE as FileNotFoundException;
                if (fileNotFoundExceptionInner != null)
                {
                    if (!string.IsNullOrEmpty(fileNotFoundExceptionInner.FusionLog))
                    {
                        log.AppendLine(string.Format(@"#{0} : Fusion Log: {1}", i, fileNotFoundExceptionInner.FusionLog));
                    }
                }

                innerE = innerE.InnerException;
            }

            return log.ToString();
        }
        #endregion
    }
}
