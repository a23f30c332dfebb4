/*
 * Rewrites DataSourceContainer paths in a project's driver files that point under AppData\Roaming
 * so they point under the machine-wide application data folder. Convert takes the project folder
 * from the context's file path. TryConvertDrivers then visits each file directly in that folder
 * that carries the brand service's file extension, and TryConvertDriver edits and saves each file.
 * A failure in one file is logged and skipped. The total number of changed attributes decides
 * whether a success message is logged. Exceptions that escape the loop are logged and rethrown to
 * the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>Converts driver file's DataSourceContainer paths that includes AppData\Roaming to \ProgramData\. The driver file's in this path is created in 3.1 and the path is not in the project's directory.</summary>
    /// <comments>Elements with attributes DataSourceContainer="&lt;path&gt;" and DriverInitializationString="&lt;path&gt;" should be edited to use &lt;path&gt; under C:\ProgramData\Weldera Electronics AB\.</comments>
    /// <seealso cref="IConverter" />
    /// <seealso cref="IProjectConverter" />
    internal class Driver31To32PathConverter : IProjectConverter
    {
        #region Private Fields

        private const string AppDataRoamingPath    = @"AppData\Roaming";
        private const string CommonBrandPath       = @"Weldera Electronics AB\";
        private const string ToolsCf               = "ToolsCF";
        private const string OpcClientName         = "Peldevio.ApplicationFramework.Tools.OpcClient";
        private const string DataSourceContainerAttributeName = "DataSourceContainer";
        /// <summary>
        /// This name only helps select elements; attributes with this name are not rewritten.
        /// </summary>
        private const string DriverInitializationString = "DriverInitializationString";

        // ReSharper disable once InconsistentNaming
        private static readonly ILog s_log = LogManager.GetLogger(typeof(Driver31To32PathConverter));
        private readonly ILazy<IBrandService> m_brandService;

        #endregion

        #region Constructors

        public Driver31To32PathConverter() : this(ServiceContainerCF.GetServiceLazy<IBrandService>())
        {
        }

        private Driver31To32PathConverter(ILazy<IBrandService> brandService)
        {
            m_brandService = brandService;
        }

        #endregion

        #region Methods

        /// <summary>Converts the path in opc drivers.</summary>
        /// <inheritdoc />
        public void Convert(ProjectConversionContext context)
        {
            var projectFolder = Path.GetDirectoryName(context.FilePath);
            // A bare file name yields an empty folder and a root path yields null, and in both
            // cases nothing is converted or logged.
            if (string.IsNullOrEmpty(projectFolder))
            {
                return;
            }

            try
            {
                if (TryConvertDrivers(projectFolder))
                {
                    s_log.Info(Texts.DriverOpcPathConversionSuccessful);
                }
            }
            catch (Exception ex)
            {
                s_log.Error(Texts.ConverterErrorGenericMessage31To32, ex);
                // The rethrow keeps the original stack trace after logging.
                throw;
            }
        }

        private bool TryConvertDrivers(string projectFolder)
        {
            var affectedAmount = 0;
            // Directory.GetFiles without a search option looks only at the top level of the
            // project folder.
            var fileNames = Directory.GetFiles(projectFolder, "*" + m_brandService.Value.FileExtension);
            for (var i = 0; i < fileNames.Length; i++)
            {
                var path = fileNames[i];
                try
                {
                    var convertedCount = TryConvertDriver(path);
                    affectedAmount = affectedAmount + convertedCount;
                }
                catch (Exception ex)
                {
                    // The error is not rethrown, so the remaining files are still processed, and
                    // the failed file adds nothing to the count.
                    s_log.Error(Texts.DriverOpcPathConversionFailed + Path.GetFileName(path), ex);
                }
            }
            // Success is reported only if at least one attribute matched across all files.
            return affectedAmount > 0;
        }

        private int TryConvertDriver(string driverPath)
        {
            var driverDoc = XDocument.Load(driverPath, LoadOptions.PreserveWhitespace);
            var elements = XmlTraverserHelper.GetElementsByAttributes(driverDoc, OpcClientName, DataSourceContainerAttributeName, DriverInitializationString);
            // When no element matches, the file is neither changed nor saved.
            if (elements == null || !elements.Any())
            {
                return 0;
            }

            // The name is compared ignoring case, and only non-empty values containing
            // AppData\Roaming, ignoring case, are kept.
            var attributes = elements.SelectMany(element => element.Attributes())
                                      .Where(attribute => attribute.Name.LocalName.Equals(DataSourceContainerAttributeName, StringComparison.OrdinalIgnoreCase))
                                      .Where(attribute => !string.IsNullOrEmpty(attribute.Value) && attribute.Value.ContainsIgnoreCase(AppDataRoamingPath)).ToList();
            if (!attributes.Any())
            {
                return 0;
            }

            foreach (var attribute in attributes)
            {
                // The path is cut at the brand folder and rooted under the common application data folder, so
                // "C:\Users\x\AppData\Roaming\Weldera Electronics AB\d" becomes
                // "C:\ProgramData\Weldera Electronics AB\d".
                var index = attribute.Value.IndexOf(CommonBrandPath, StringComparison.OrdinalIgnoreCase);
                // A Roaming path without the brand folder is left as it is, yet it still counts
                // toward the returned total.
                if (index < 0)
                {
                    continue;
                }

                var newPath = attribute.Value.Substring(index);
                // Path.Combine appends the relative brand-folder tail to the common application
                // data folder.
                attribute.Value = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), newPath);
            }
            // The file is saved whenever at least one attribute matched, even if every match was
            // skipped above.
            driverDoc.Save(driverPath);
            return attributes.Count;
        }

        #endregion
    }
}
