/*
 * Wraps another IFontManager and remembers, per font identifier, the file that the wrapped manager
 * returned for a font-and-style request, so repeat requests skip the inner lookup. The identifier
 * comes from FontManager._GetUniqueFontIdentifier, the same value FontManager uses as its own
 * cache key. Lookups by plain name and the list of valid names go straight to the wrapped manager
 * without caching. Interface calls are routed to protected virtual methods, so subclasses can
 * change each step.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Peldevio.ApplicationFramework.Interfaces;
using IFontManager = Peldevio.ApplicationFramework.Tools.Font.IFontManager;
using Peldevio.ApplicationFramework.Tools.Font;

namespace Peldevio.ApplicationFramework.Tools.FontUsageManager
{
    public class CachedFontManager : IFontManager
    {
        #region Constructor

        public CachedFontManager(IFontManager fontManager)
        {
            _FontManager = fontManager;
        }

        #endregion

        #region Member Variables

        private readonly IFontManager _FontManager;

        /// <summary>
        /// Backing store for the property below, which creates the dictionary on first read; until
        /// the first style-specific lookup no dictionary exists.
        /// </summary>
        private Dictionary<int, string> _FontInfoHashCodeToFontFile;
        private Dictionary<int, string> _fontInfoHashCodeToFontFile
        {
            get
            {
                if (_FontInfoHashCodeToFontFile == null)
                    _FontInfoHashCodeToFontFile = new Dictionary<int, string>();

                return _FontInfoHashCodeToFontFile;
            }
        }

        #endregion

        #region Private Implementation

        private void _MapFontToFile(IFontManagerInfo fontInfo, string fileName)
        {
            int fontIdentifier = FontManager._GetUniqueFontIdentifier(fontInfo);

            // Keeps the first file stored for an identifier, since a second Add with the same key
            // would throw; null file names are stored as well.
            if (!_fontInfoHashCodeToFontFile.ContainsKey(fontIdentifier))
                _fontInfoHashCodeToFontFile.Add(fontIdentifier, fileName);
        }

        private string _GetFontFile(IFontManagerInfo fontInfo)
        {
            int fontIdentifier = FontManager._GetUniqueFontIdentifier(fontInfo);

            // A stored null and a missing key both come back as null, so callers cannot tell the
            // two apart.
            if (_fontInfoHashCodeToFontFile.ContainsKey(fontIdentifier))
                return _fontInfoHashCodeToFontFile[fontIdentifier];

            return null;
        }

        #endregion

        #region IFontManager Members

        // service implementation
        protected virtual string GetFontFile(IFontManagerInfo fontInfo)
        {
            string fontFile = _GetFontFile(fontInfo);

            // A null here also covers a cached null, so a font the wrapped manager could not
            // resolve is asked for again on every call.
            if (fontFile == null)
            {
                fontFile = _FontManager.GetFontFile(fontInfo);
                _MapFontToFile(fontInfo, fontFile);
            }
            return fontFile;
        }

        /// <summary>
        /// Not cached: each call goes to the wrapped manager.
        /// </summary>
        protected virtual string GetFontFile(string name)
        {
            return _FontManager.GetFontFile(name);
        }

        protected virtual IList<string> GetValidFontNames()
        {
            return _FontManager.GetValidFontNames();
        }

        #endregion

        #region IFontManager Members

        [DebuggerStepThrough]
        string IFontManager.GetFontFile(IFontManagerInfo fontInfo)
        {
            return GetFontFile(fontInfo);
        }

        [DebuggerStepThrough]
        IList<string> IFontManager.GetValidFontNames()
        {
            return GetValidFontNames();
        }

        [DebuggerStepThrough]
        string IFontManager.GetFontFile(string name)
        {
            return GetFontFile(name);
        }

        #endregion
    }

  
}
