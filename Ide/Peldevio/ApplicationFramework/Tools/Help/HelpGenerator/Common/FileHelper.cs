using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    /// <summary>
    /// Finds help pages and images for a driver by name under the driver folder and, for program
    /// content, the common folder.
    /// </summary>
    internal sealed class FileHelper
    {
        private readonly SettingsDictionary mSettings;
        private readonly HtmlReplace mHtmlReplacement;
        private readonly List<string> m_HTMLExtensions = new List<string> { @".htm", @".html", @".shtml", @".dhtml", @".xhtml", @".def", @".class" };
        private readonly List<string> m_ImageExtensions = new List<string> { @".gif", @".png", @".jpeg", @".jpg", @".ico", @".bmp" };

        public FileHelper(SettingsDictionary settings, HtmlReplace htmlReplace)
        {
            mSettings = settings;
            mHtmlReplacement = htmlReplace;
        }

        /// <summary>
        /// Used to determine the file encoding before attempting a read of the file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static Encoding GetFileEncoding(string filePath)
        {
            // A null path throws here rather than returning the default; only the empty string is
            // caught.
            if (filePath.Equals(string.Empty))
            {
                return Encoding.Default;
            }

            // By using the BOM (ref: http://en.wikipedia.org/wiki/Byte_order_mark ),
            // attempt to figure out the correct encoding type to give back.
            var fileBOM = new byte[4];
            using (var file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // A file shorter than four bytes leaves the rest of the buffer zero, so those
                // bytes never match 0xEF, 0xFF or 0xFE.
                file.Read(fileBOM, 0, 4);
            }

            // Here is where the BOM is used, the following are considered detection of the endian.
            if (fileBOM[0] == 0x2B && fileBOM[1] == 0x2F && fileBOM[2] == 0x76)
            {
                // UTF-7
                return Encoding.UTF7;
            }

            if (fileBOM[0] == 0xEF && fileBOM[1] == 0xBB && fileBOM[2] == 0xBF)
            {
                // UTF-8 with BOM
                return Encoding.UTF8;
            }
            
            // This check runs before any four-byte test, so a UTF-32 little-endian mark, FF FE 00
            // 00, is reported as UTF-16 little-endian.
            if (fileBOM[0] == 0xFF && fileBOM[1] == 0xFE)
            {
                // Code Page 1201.
                // Unicode file. Note: this could also be UTF-32LE if the next 2 bytes are 00 00
                return Encoding.Unicode;
            }
            
            if (fileBOM[0] == 0xFE && fileBOM[1] == 0xFF)
            {
                // Code Page 1200.
                // Big Endian Unicode file.
                return Encoding.BigEndianUnicode;
            }
            
            // Only the big-endian UTF-32 mark 00 00 FE FF reaches this test, since it starts with
            // zeros and no earlier check matches it.
            if (fileBOM[0] == 0 && fileBOM[1] == 0 && fileBOM[2] == 0xFE && fileBOM[3] == 0xFF)
            {
                // Code Page 12000.
                return Encoding.UTF32;
            }
            
            // Default to the current Culture code page.
            return Encoding.Default;
        }

        /// <summary>
        /// Throws FileNotFoundException when no alternate name matches; never returns an empty
        /// path.
        /// </summary>
        public string DoFileCheck(string fileName, bool isHtmlCheck)
        {
            fileName = HandleFileName(fileName);
            // Program content means a brand name is set to something other than TRUE; without the
            // key, the common folder is skipped.
            var programContent = mSettings.ContainsKey(SettingsDictionary.BrandName)
                                 && !mSettings.IsTrueSetting(SettingsDictionary.BrandName);
            var foundFilePath = this.FindFileInDirectoryAsPerSupportedExtensions(fileName, isHtmlCheck, programContent);
            if (foundFilePath.Equals(string.Empty))
            {
                throw new FileNotFoundException(string.Format(HelpGeneratorStringTable.DIAGNOSTIC_FileNotFound, fileName));
            }
            return foundFilePath;
        }

        private string FindFileInDirectoryAsPerSupportedExtensions(string fileName, bool isHtmlCheck, bool programContent = true)
        {
            // Extensions are matched on the path end, ignoring case, so "page.HTML" counts as
            // HTML.
            var extensions = isHtmlCheck ? m_HTMLExtensions : m_ImageExtensions;

            // Scans the whole driver tree on every call; a missing folder key throws
            // KeyNotFoundException.
            var driverFiles = Directory.EnumerateFiles(mSettings[SettingsDictionary.DriverFolderKey], @"*.*", SearchOption.AllDirectories)
                                       .ToList()
                                       .Where(f => extensions.Any(e => f.EndsWith(e, StringComparison.InvariantCultureIgnoreCase)))
                                       .ToList();

            // Only check the common content when we have program content.
            var driverCommonFiles = new List<string>();
            if (programContent)
            {
                driverCommonFiles = Directory.EnumerateFiles(mSettings[SettingsDictionary.CommonFolderKey], @"*.*", SearchOption.AllDirectories)
                                             .ToList()
                                             .Where(f => extensions.Any(e => f.EndsWith(e, StringComparison.InvariantCultureIgnoreCase)))
                                             .ToList();
            }

            // Setup alternates to the file name
            var lookupValues = new List<string>();
            lookupValues.Add(fileName);
            // Alternates are tried in the order added, so the exact name always wins over a
            // stripped one.
            if (fileName.Contains(@"Content/"))
            {
                lookupValues.Add(fileName.Replace(@"Content/", @""));
            }
            if (fileName.Contains(@".htm"))
            {
                // For "Content/a.html" this adds "a.htm", which as a prefix also matches "a.html"
                // on disk.
                lookupValues.Add(Path.GetFileNameWithoutExtension(fileName) + @".htm");
            }
            if (fileName.Contains(@"../Images/"))
            {
                lookupValues.Add(fileName.Replace(@"../Images/", @""));
            }

            // Set the index and filename to empty string.
            var lookupIndex = 0;
            var foundFilePath = string.Empty;
            do
            {
                // For each alternate the driver files are searched before the common files, so a
                // driver copy shadows a common one.
                foundFilePath = LookForFile(lookupValues[lookupIndex], driverFiles);

                // If we have program content and didn't find the file, search the common files.
                if (foundFilePath.Equals(string.Empty) && programContent)
                {
                    foundFilePath = LookForFile(lookupValues[lookupIndex], driverCommonFiles);
                }

                lookupIndex = lookupIndex + 1;
            }
            // Stops at the first hit; lookupValues always holds at least the original name, so
            // index 0 is valid.
            while (foundFilePath.Equals(string.Empty)
                   && lookupIndex < lookupValues.Count);

            return foundFilePath;
        }

        /// <summary>
        /// Returns the first path whose file name starts with match, ignoring case; empty when none
        /// does.
        /// </summary>
        private static string LookForFile(string match, List<string> fileSearchSpace)
        {
            // Among the paths containing the match, take the first whose file name starts with it.
            var foundFilePath = fileSearchSpace.FindAll(item => item.ToLowerInvariant().Contains(match.ToLowerInvariant()))
                                               .FirstOrDefault(item => Path.GetFileName(item.ToLowerInvariant()).StartsWith(match.ToLowerInvariant()));

            if (foundFilePath == null)
            {
                // Nothing found, set the return to string.empty.
                foundFilePath = string.Empty;
            }

            return foundFilePath;
        }

        private string HandleFileName(string fileName)
        {
            var fileLinkArray = fileName;

            if (fileLinkArray.Contains(@"#"))
            {
                // Drops the anchor, so "page.htm#top" is looked up as "page.htm".
                fileName = fileLinkArray.Split('#')[0];
            }

            // Replacement runs after the anchor is removed, so it never sees the fragment.
            fileName = mHtmlReplacement.ReplaceWithContent(fileName, mSettings);

            return fileName;
        }
    }
}
