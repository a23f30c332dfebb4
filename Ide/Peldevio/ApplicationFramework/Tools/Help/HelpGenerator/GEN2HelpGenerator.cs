using System;
using System.IO;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;
using Peldevio.Compression;
using Peldevio.Compression.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator
{
    /// <summary>
    /// GEN 2 help generator
    /// </summary>
    internal sealed class GEN2HelpGenerator : Generator, IDriverHelpGenerator
    {
        // Fields

        private ICabinetHandler m_cabhandle;

        // The driver file's extension (a comment below shows "a.ddf"), the help file's extension
        // and the pattern picking the unpacked file (no code shows it: any file).
        private const string DDFExtension = ".ddf";
        private const string ChmExtension = ".chm";
        private const string SearchPattern = "*";

        // Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public GEN2HelpGenerator()
            : base()
        {
            m_cabhandle = new Tools.Cabinet.CabinetHandler();
        }

        /// <summary>
        /// This method start generating files for the driver help. 
        /// </summary>
        /// <param name="settingsDictionary">Information about driver.</param>
        /// <param name="useCache">If true use cache.</param>
        /// <returns>Path to the driver help.</returns>
        public async Task<string> GenerateHelpFileAsync(Common.SettingsDictionary settingsDictionary, bool useCache)
        {
            this.m_Settings = settingsDictionary;

            // With the cache in use, nothing is unpacked and the path of the existing start page
            // is returned.
            if (useCache)
            {
                return this.HelpFilePath;
            }

            try
            {
                // The packed file sits next to the driver file with the same name but the
                // compressed extension, e.g. "a.ddf" becomes "a.zip.chm".
                string zFile = this.m_Settings[SettingsDictionary.DDFPath].Replace(DDFExtension, CompressedFileExtension);
                bool unpackRepress = await this.m_cabhandle.UnpackCabinetFileAsync(zFile);
                if (unpackRepress)
                {
                    // Only the first file matching the search pattern in the temporary folder is
                    // used; an empty folder throws here and the default help page is returned.
                    this.m_Settings[SettingsDictionary.DDFPath] = Directory.GetFiles(Cabinet.CabinetHandler.TemporaryCabinetUnpackingSubdirectory, SearchPattern)[0];
                    
                    this.m_FilePathCache.Clear();
                    // The help folder is extracted only when the unpacked file has the help
                    // extension; otherwise the temporary folder is still deleted.
                    if (this.m_Settings[SettingsDictionary.DDFPath].EndsWith(ChmExtension))
                    {
                        this.GenerateHelpFolder();
                    }
                    // The temporary folder is removed only after a successful unpack; if a step
                    // fails, it is left behind.
                    Directory.Delete(Cabinet.CabinetHandler.TemporaryCabinetUnpackingSubdirectory, true);
                }
                else
                {
                    throw new Exception(@"Cannot unpack the cabinet file");
                }
            }
            catch (Exception ex)
            {
                s_logger.Error("Unable to create MPD help zip file.", ex);
                // Any failure, including a failed unpack, returns the default help page instead of
                // throwing.
                return this.m_Settings[SettingsDictionary.DefaultHelpFilePath];
            }
            return this.HelpFilePath; 
        }

        /// <summary>
        /// Extract the zip file for the driver help
        /// </summary>
        public void GenerateHelpFolder()
        {
            string folderpath = this.m_Settings[SettingsDictionary.HelpFilesFolderPath];
            // Old content is removed first so files from an earlier driver do not stay in the
            // folder.
            if (Directory.Exists(folderpath))
            {
                Directory.Delete(folderpath, true);
            }

            using (IZipArchive zip = this.GetDriverHelpZip())
            {
                zip.ExtractAll(folderpath);
            }
        }
    }
}
