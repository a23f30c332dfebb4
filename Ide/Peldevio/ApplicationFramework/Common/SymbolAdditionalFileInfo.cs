using System;
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common
{
    [Serializable]
    public class SymbolAdditionalFileInfo : IAdditionalFileInfo
    {
        /// <summary>
        /// FileHelper is assigned before the existence check because CheckFileExists goes through
        /// it; if null is passed, the getter supplies a default helper.
        /// </summary>
        public SymbolAdditionalFileInfo(string fullFilePath, FileHelper fileHelper)
        {
            FileHelper = fileHelper;
            CheckFileExists(fullFilePath);
            m_FullFilePath = fullFilePath;
        }

        public SymbolAdditionalFileInfo(string fullFilePath)
            : this(fullFilePath, new FileHelper())
        {
        }

        /// <summary>
        /// The helper is not serialized, so after deserialization the getter recreates a default
        /// one.
        /// </summary>
        public FileHelper FileHelper
        {
            get
            {
                if (_fileHelper == null)
                {
                    _fileHelper = new FileHelper();
                }
                return _fileHelper;
            }
            set { _fileHelper = value; }
        }

        /// <summary>
        /// Throws ArgumentException naming fullFilePath when the helper reports no such file, so no
        /// instance exists for a missing file.
        /// </summary>
        private void CheckFileExists(string fullFilePath)
        {
            if (!FileHelper.Exists(fullFilePath))
                throw new ArgumentException("File does not exist.", "fullFilePath");
        }

        protected virtual string Filename
        {
            // Returns only the last path segment; for example C:\a\b.png gives b.png.
            get { return Path.GetFileName(m_FullFilePath); }
        }

        protected virtual Stream CreateStream()
        {
            // Each call opens a new read-only stream, which the caller must dispose.
            return FileHelper.Open(m_FullFilePath, FileMode.Open, FileAccess.Read);
        }

        string IAdditionalFileInfo.Filename
        {
            get { return Filename; }
        }

        Stream IAdditionalFileInfo.CreateStream()
        {
            return CreateStream();
        }

        [NonSerialized]
        private FileHelper _fileHelper;
        private readonly string m_FullFilePath;
    }
}
