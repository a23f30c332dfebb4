using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// The names of the compressed files the desktop symbol service reads beside the program: the
    /// symbol archive (the one the runtime's symbol service reads too) and the archive holding the
    /// symbols' information (its Entities.xml entry).
    /// </summary>
    public static class CompressedFileImportExport
    {
        public const string DefaultCompressedFilesName = SymbolConstants.SymbolZipFileName;

        // No code shows this file's name; the member's own name stands.
        public const string DefaultEntityFileName = "DefaultEntityFileName";
    }
}
