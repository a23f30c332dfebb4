/*
 * Points at a file stored inside a zip archive. The constructor checks only that the archive
 * exists on disk, not that the entry is there. CreateStream opens the archive through the factory,
 * looks up the entry named by Filename and returns its stream, or null if it is absent, disposing
 * the archive in both cases. The file helper and zip factory are not serialized and are recreated
 * lazily on use.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common
{
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ZippedSymbolAdditionalFileInfo : IAdditionalFileInfo
    {
        /// <summary>
        /// The helpers are assigned before CheckZipFileExists runs so the check can use FileHelper;
        /// passing null for either makes its getter fall back to a default instance.
        /// </summary>
        public ZippedSymbolAdditionalFileInfo(string zipFilePath, string imageFileName, FileHelper fileHelper, PeldevioZipFileFactory peldevioZipFileFactory)
        {
            PeldevioZipFileFactory = peldevioZipFileFactory;
            Filename = imageFileName;
            FileHelper = fileHelper;
            CheckZipFileExists(zipFilePath);

            m_ZipFilePath = zipFilePath;
        }

        public ZippedSymbolAdditionalFileInfo(string zipFilePath, string imageFileName)
            : this(zipFilePath, imageFileName, new FileHelper(), new PeldevioZipFileFactory())
        {
        }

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
        /// Replaceable for substituting archive access; after deserialization the getter recreates
        /// a default factory.
        /// </summary>
        public PeldevioZipFileFactory PeldevioZipFileFactory
        {
            get
            {
                if (m_PeldevioZipFileFactory == null)
                {
                    m_PeldevioZipFileFactory = new PeldevioZipFileFactory();
                }
                return m_PeldevioZipFileFactory;
            }
            set { m_PeldevioZipFileFactory = value; }
        }

        /// <summary>
        /// Throws ArgumentException with the localized text when the archive file is missing.
        /// </summary>
        private void CheckZipFileExists(string zipFilePath)
        {
            if(!FileHelper.Exists(zipFilePath))
                throw new ArgumentException(TextsIde.ZipFileDoesNotExist, "zipFilePath");
        }

        /// <summary>
        /// This get-only auto-property is set once in the constructor, and its backing field is
        /// serialized with the object.
        /// </summary>
        protected virtual string Filename { get; }

        protected virtual Stream CreateStream()
        {
            // The archive is disposed when the using block exits, including on the early return of
            // the entry stream.
            using (IZipFileArchive zipFile = PeldevioZipFileFactory.GetZipFile(m_ZipFilePath))
            {
                if (zipFile.TryGetStream(Filename, out Stream stream))
                    return stream;
            }
            // Null means the archive has no entry with this name, so callers must check the result
            // before reading.
            return null;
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
        [NonSerialized]
        private PeldevioZipFileFactory m_PeldevioZipFileFactory;

        /// <summary>
        /// Together with Filename, this path is the only state that survives serialization.
        /// </summary>
        private readonly string m_ZipFilePath;
    }
}
