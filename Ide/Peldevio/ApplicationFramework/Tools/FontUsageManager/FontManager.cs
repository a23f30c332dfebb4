/*
 * Builds, once at construction, a map from each font family name to the files in the fonts folder
 * that contain it, and answers which file holds a requested font. The constructor reads every
 * file's typefaces, names each by its Win32 family name in the current UI culture, then the
 * current culture, then any culture, and records the file path. Families whose typefaces throw
 * while being read are dropped after the scan. Style-specific lookups choose a file by bold and
 * italic and cache the answer under a hash of the request, while lookups by name are not cached.
 * The scan and both lookups share one lock.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Font;
using IFontManager = Peldevio.ApplicationFramework.Tools.Font.IFontManager;
using Peldevio.ApplicationFramework.Tools.Font;
using System.Linq;
using System.IO;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.FontUsageManager
{
   
    public class FontManager : Peldevio.ApplicationFramework.Tools.Font.IFontManager
    {
        #region Constructor

        public FontManager()
        {
            _init();
        }

        #endregion

        #region Member Variables

        private static readonly ILog _log = LogManager.GetLogger(typeof(FontManager));
        /// <summary>
        /// Held for the whole constructor scan and for both GetFontFile lookups, so a lookup waits
        /// until the scan has finished.
        /// </summary>
        private readonly object _SyncRoot = new object();

        /// <summary>
        /// Stores name/file mapping for Fonts found in Fonts directory.
        /// </summary>
        /// <remarks>
        /// The key is the name of the font.
        /// The value is a list of file that contains that particular font face.
        /// </remarks>
        private readonly Dictionary<string, List<string>> _FontNameToFileMapping = new Dictionary<string, List<string>>();
        /// <summary>
        /// Mapping that stores the cached file for a specific font.
        /// </summary>
        /// <remarks>
        /// The key is a unique identifier to a specific font
        /// The value cooresponds to the file that contains that specific font
        /// </remarks>
        private readonly Dictionary<int, string> _FontInfoHashCodeToFontFile = new Dictionary<int, string>();
	    /// <summary>
	    /// Family names collected during the scan; RemoveInvalidFonts deletes their entries after
	    /// every file has been read.
	    /// </summary>
	    private readonly List<string> fontsToRemove = new List<string>();

        private readonly FontConverterHelper _fontConverter = new FontConverterHelper();

        #endregion

        #region Private Implementation

        private void _init()
        {
            lock (_SyncRoot)
            {
                string[] fontFiles = Directory.GetFiles(EnvironmentFolders.Fonts);

                for (int i = 0; i < fontFiles.Length; ++i)
                    _InitFontsFromFile(fontFiles[i]);

                // Runs after the loop, so a family flagged by any file is removed even when other
                // files of that family were mapped after it.
                RemoveInvalidFonts();
            }
        }

       

        private void _InitFontsFromFile(string filePath)
        {
            string existingFontName = string.Empty;
	        ICollection<Typeface> typefaces;
            try
            {
                typefaces = Fonts.GetTypefaces(filePath);
            }
            catch (Exception ex)
            {
                // A file whose typefaces cannot be enumerated is logged and skipped; nothing is
                // mapped or marked for removal.
                _log.Error(string.Format("Failed to load font file: {0}", filePath), ex);
                return;
            }
            
            foreach (Typeface typeface in typefaces)
            {
                try
                {
                    GlyphTypeface glyphTypeFace;
                    // Typefaces without a glyph typeface are skipped without logging.
                    if (typeface.TryGetGlyphTypeface(out glyphTypeFace))
                    {
                        existingFontName = GetFontNameForCurrentLanguage(glyphTypeFace);

                        // Only an empty name is skipped here; GetFontNameForCurrentLanguage
                        // returns null, not empty, when the face has no family names.
                        if (existingFontName == string.Empty)
                            continue;

                        _MapNameToFile(existingFontName, glyphTypeFace.FontUri.LocalPath);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("Failed to load font file: {0} with font: {1}", filePath, existingFontName), ex);

                    // The first failing typeface flags the whole family for removal and stops
                    // reading the rest of this file; the log shows the name computed last, or the
                    // empty starting value.
                    _AddFileToRemove(filePath);
                    return;
                }
            }
        }

        private string GetFontNameForCurrentLanguage(GlyphTypeface glyphTypeFace)
        {
            CultureInfo currentUiCulture = CultureInfo.CurrentUICulture;
            CultureInfo currentCulture = CultureInfo.CurrentCulture;

            IDictionary<CultureInfo, string> familyNames = glyphTypeFace.Win32FamilyNames;
            string existingFontName;

            if (familyNames.TryGetValue(currentUiCulture, out existingFontName)) return existingFontName;
            if (familyNames.TryGetValue(currentCulture, out existingFontName)) return existingFontName;
            // Falls back to whichever name the dictionary enumerates first.
            if (familyNames.Values.Count > 0) return familyNames.Values.First();
            // Reached only when the face has no family names, where the failed TryGetValue left
            // the value null.
            return existingFontName;
        }

        private void _MapNameToFile(string fontName, string filePath)
        {
            // One family can span several files, for example separate regular and bold files; each
            // path is stored once per family.
            if (!_FontNameToFileMapping.ContainsKey(fontName))
                _FontNameToFileMapping.Add(fontName, null);

            List<string> filesList = _FontNameToFileMapping[fontName];

            if (filesList == null)
                filesList = new List<string>();

            if (!filesList.Contains(filePath))
                filesList.Add(filePath);

            _FontNameToFileMapping[fontName] = filesList;
        }

        private void _AddFileToRemove(string filePath)
        {
            // Reads the file again to find its family name, taken as the last comma-separated part
            // of the family's string form, so A,B yields B.
            var typeface = Fonts.GetTypefaces(filePath).FirstOrDefault();
            if (typeface == null) return;
            string fontName = typeface.FontFamily.ToString();
            string[] tempStringsArray = fontName.Split(',');
            if (tempStringsArray == null) return;
            // Each family name is listed once.
            if (fontsToRemove.Contains(tempStringsArray.Last())) return;
            fontsToRemove.Add(tempStringsArray.Last());
        }

        private void RemoveInvalidFonts()
        {
            foreach (var fontName in fontsToRemove)
            {
                // Removes the whole family, including its files that loaded without error.
                _FontNameToFileMapping.Remove(fontName);
            }
        }


        private string FindFontFile(IFontManagerInfo fontInfo)
        {
            string familyName = fontInfo.Font.Source;
            // The indexer throws for an unknown family; GetFontFile checks the key before calling.
            List<string> fontFiles = _FontNameToFileMapping[familyName];
            // With one file no style check runs. With several, for Bold true and Italic false
            // among a regular and a bold file, the regular face fails weight >= Bold and the bold
            // face passes, so the bold file is returned.
            if (fontFiles.Count == 1)
            {
                return fontFiles[0];
            }
            // Prefers the file whose typeface matches the requested weight and style. Otherwise
            // this returns the first file when the conversion succeeds and null when it does not.
            return fontFiles.FirstOrDefault(element => Fonts.GetTypefaces(element).Any(t => (t.Weight >= FontWeights.Bold) == fontInfo.Bold && (t.Style != FontStyles.Normal) == fontInfo.Italic))
                ?? fontFiles.FirstOrDefault(element => _fontConverter.ConvertFromWPFFamily(fontInfo.Font) != null);
            
        }

        /// <summary>
        /// Also the cache key of CachedFontManager.
        /// </summary>
        internal static int _GetUniqueFontIdentifier(IFontManagerInfo fontInfo)
        {
            // bool.GetHashCode gives 1 for true and 0 for false, so the shifts put Bold, Italic
            // and Underline on separate low bits before mixing with the font's hash; Bold and
            // Italic true with Underline false gives fontHash ^ 1 ^ 2. Underline changes the key
            // but not the file FindFontFile picks.
            return fontInfo.Bold.GetHashCode() ^ fontInfo.Font.GetHashCode() ^ (fontInfo.Italic.GetHashCode() << 1) ^ (fontInfo.Underline.GetHashCode() << 2);
        }

        #endregion

        #region IFontManager Members

        // service implementation
        protected virtual string GetFontFile(IFontManagerInfo fontInfo)
        {
            lock (_SyncRoot)
            {
                int fontIdentifier = _GetUniqueFontIdentifier(fontInfo);
                // A cached null counts as a hit, so a style that resolved to no file is not
                // searched again.
                if (_FontInfoHashCodeToFontFile.ContainsKey(fontIdentifier))
                {
                    return _FontInfoHashCodeToFontFile[fontIdentifier];
                }

                if (fontInfo.Font.Source == null)
                {
                    return null;
                }
                // Unknown families are not cached and are checked again on each call.
                if (!_FontNameToFileMapping.ContainsKey(fontInfo.Font.Source)) return null;
                
                string fileName = FindFontFile(fontInfo);
                // The ContainsKey check above, under the same lock, keeps this Add from meeting an
                // existing key; a null from FindFontFile is cached too.
                _FontInfoHashCodeToFontFile.Add(fontIdentifier, fileName);
                return fileName; 
            }
        }

        public virtual string GetFontFile(string name)
        {
            string fileName = null;
            lock (_SyncRoot)
            {
                if (string.IsNullOrEmpty(name)) return null;
                if (!_FontNameToFileMapping.ContainsKey(name )) return null;

                List<string> fonts = _FontNameToFileMapping[name];

                if (fonts.Count == 1)
                {
                    fileName = fonts[0];
                }
                else
                {
                    // The converter call depends only on the name, not on the file, so this yields
                    // the first file when conversion succeeds and null otherwise.
                    fileName = fonts.FirstOrDefault(element => _fontConverter.ConvertFromWPFFamily(new FontFamily(name)) != null);
                }
            }
            return fileName;
        }

        protected virtual IList<string> GetValidFontNames()
        {
            // Returns a new list, so callers that change it do not alter the mapping; the keys are
            // read without taking the lock.
            return _FontNameToFileMapping.Keys.ToList();
        }

        #endregion

        #region Explicit Interface Implementations

        [DebuggerStepThrough]
        string IFontManager.GetFontFile(IFontManagerInfo fontInfo)
        {
            return GetFontFile(fontInfo);
        }

        [DebuggerStepThrough]
        string IFontManager.GetFontFile(string name)
        {
            return GetFontFile(name);
        }

        [DebuggerStepThrough]
        IList<string> IFontManager.GetValidFontNames()
        {
            return GetValidFontNames();
        }

	#endregion
    }


}
