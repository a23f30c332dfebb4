namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The media file search patterns the media file dialogs (FileDialogFiltersIde) list: the
    /// desktop list, the larger CE8 list and the audio patterns both share.
    /// </summary>
    public partial class TypeHelper
    {
        public const string ASFExtension = "*.asf";
        public const string ASXExtension = "*.asx";
        public const string DIRExtension = "*.dir";
        public const string DXRExtension = "*.dxr";
        public const string HtmlFileExtension = "*.htm";
        public const string HTMLFileExtension = "*.html";
        public const string MovFileExtension = "*.mov";
        public const string MP4FileExtension = "*.mp4";
        public const string MP2FileExtension = "*.mp2";
        public const string MP3FileExtension = "*.mp3";
        public const string WAVFileExtension = "*.wav";

        public const string MediaFileExtensions = ASFExtension + ";" + ASXExtension + ";" + DIRExtension + ";" + DXRExtension;
        public const string MediaFileExtensionsCE8 = MediaFileExtensions + ";" + HtmlFileExtension + ";" + HTMLFileExtension + ";" +
                                                     MovFileExtension + ";" + MP4FileExtension + ";" + MP2FileExtension;
        public const string AudioFileExtensions = MP3FileExtension + ";" + WAVFileExtension;
        public const string AllFileExtensions = "*.*";
        public const string AllFileExtensionCE8 = "*.*";
    }
}
