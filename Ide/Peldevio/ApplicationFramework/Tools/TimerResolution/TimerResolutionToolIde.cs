/*
 * An IDE tool that, at build time, writes the text of an XML settings file embedded in this
 * assembly to TimerResolutionSettings.xml in the source path and reports that path as its only
 * build file. GetBuildFiles gets the text from GenerateXml and writes it into a temporary file
 * supplied by a write-on-diff handler. The constructors take a lazy feature security service,
 * either from GetServiceLazy or from the caller.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using Peldevio.ApplicationFramework.Tools.Build;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.TimerResolution
{
    [PeldevioTool]
    public class TimerResolutionToolIde : ToolBaseIde
    {
        #region Constants and Fields

        /// <summary>
        /// The name of the embedded resource holding the settings for the TimerResolution configuration.
        /// </summary>
        private const string ResourceName = "Peldevio.ApplicationFramework.Tools.TimerResolution.Configuration.TimerResolutionSettings.xml";

        /// <summary>
        /// The feature security service for license validation.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor gets the service from GetServiceLazy; the other
        /// constructor lets a caller, such as a test, supply it.
        /// </summary>
        public TimerResolutionToolIde()
            : this(GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public TimerResolutionToolIde(ILazy<IFeatureSecurityServiceIde> featureService)
        {
            featureSecurityService = featureService;
        }

        #endregion

        #region Methods

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            string outputFile = Path.Combine(sourcePath, "TimerResolutionSettings.xml");
            // The writer is disposed before the handler, so the temporary file is complete and
            // closed when the handler is disposed.
            using (var writeOnDiffHandler = Build.OutputGeneration.WriteOnDiffHandler.Create(outputFile))
            {
                using (StreamWriter writer = new StreamWriter(writeOnDiffHandler.TempFilePath))
                {
                    // WriteLine adds a line terminator after the resource text.
                    writer.WriteLine(GenerateXml());
                }
            }

            // The returned path is the target file, not the temporary file that was written.
            return new[] { outputFile };
        }

        private string GenerateXml()
        {
            string xmlContent;
            // GetManifestResourceStream returns null when no resource has this name, and the
            // StreamReader constructor then throws ArgumentNullException.
            using (Stream resourceStream =
                Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Peldevio.ApplicationFramework.Tools.TimerResolution.Configuration.TimerResolutionSettings.xml"))
            {
                using (StreamReader reader = new StreamReader(resourceStream))
                {
                    xmlContent = reader.ReadToEnd();
                }
            }

            return xmlContent;
        }

        #endregion
    }
}
