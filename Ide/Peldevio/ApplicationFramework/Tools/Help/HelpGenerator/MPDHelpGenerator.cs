using System;
using System.IO;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;
using Peldevio.Compression;
using Peldevio.Compression.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator
{
    /// <summary>
    /// MPD help generator 
    /// </summary>
    internal sealed class MPDHelpGenerator : Generator, IDriverHelpGenerator
    {
        // Constructors

        public MPDHelpGenerator()
            : base()
        {
        }

        /// <summary>
        /// Generate html help files asynchronously
        /// </summary>
        /// <param name="settingsDictionary">Information about driver.</param>
        /// <param name="useCache">If true use cache.</param>
        /// <returns>Path to the driver help.</returns>
        public async Task<string> GenerateHelpFileAsync(Common.SettingsDictionary settingsDictionary, bool useCache)
        {
            // Set new settings
            this.m_Settings = settingsDictionary;

            if (useCache)
            {
                // Don't regenerate help.
                return await Task.FromResult(this.HelpFilePath);
            }

            Exception exception = null;
            string extractedHelpFolder = null;
            try
            {
                /** Initialize cached files */
                this.m_FilePathCache.Clear();

                // Only compressed driver help is extracted to a new folder; other driver files go
                // straight to the parser and writer.
                if (this.m_Settings[SettingsDictionary.DDFPath].EndsWith(CompressedFileExtension))
                {
                    this.GenerateHelpFolder();
                    extractedHelpFolder = this.m_Settings[SettingsDictionary.HelpFilesFolderPath];
                }
                    
                // The parser and writer must run after extraction, because extraction replaces the
                // help folder setting they read.
                this.m_htmlParser.Process(this.m_Settings);
                this.m_htmlWriter.Write(this.m_Settings);
            }
            catch (Exception ex)
            {
                // The exception is kept rather than returned at once, so a temporary folder the help
                // was extracted to is still deleted below.
                exception = ex;
            }

            // Cleanup runs whether or not generation failed, and runs before the error is
            // reported. Only the temporary folder the help was extracted to is deleted; the driver
            // file and a help folder that was not extracted here stay.
            if (this.m_Settings.ContainsKey(SettingsDictionary.DeleteTempFiles) && extractedHelpFolder != null)
            {
                FileHandler.Delete(extractedHelpFolder);
            }

            if (exception != null)
            {
                s_logger.Error("Unable to create MPD help files.", exception);
                return await Task.FromResult(this.m_Settings[SettingsDictionary.DefaultHelpFilePath]);
            }

            return await Task.FromResult(this.HelpFilePath);
        }

        /// <summary>
        /// Extract the zip file for the driver help
        /// </summary>
        public void GenerateHelpFolder()
        {
            ////Driver Pack DT does not contain a HelpFiles so generate it by unzipping Driverhelp.zip and then createing the new help files
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);

            using (IZipArchive zip = this.GetDriverHelpZip())
            {
                zip.ExtractAll(path);
            }

            this.UnzipRTFPages(path);

            // The folder setting is replaced so later steps read help from the new folder.
            this.m_Settings.Update(SettingsDictionary.HelpFilesFolderPath, path);
        }
    }
}
