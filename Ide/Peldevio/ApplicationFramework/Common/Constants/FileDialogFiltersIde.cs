/*
 * Builds, once at type initialization, media file-dialog filter strings and search-pattern arrays
 * in three variants whose names end in CE, CE8 or nothing. The static constructor joins localized
 * labels from TextsIde with extension lists from TypeHelper into label|pattern pairs separated by
 * "|". It also fills each array with single TypeHelper extension values. All six fields are
 * readonly and are set only there, so the resource texts are read when the type is first used.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Constants
{
    public class FileDialogFiltersIde : FileDialogFilters
    {
        public static readonly string MediaFileDialogFilterCE;
        public static readonly string MediaFileDialogFilterCE8;
        public static readonly string MediaFileDialogFilter;

        public static readonly string[] MediaSearchPatternsCE;
        public static readonly string[] MediaSearchPatternsCE8;
        public static readonly string[] MediaSearchPatterns;

        static FileDialogFiltersIde() 
        {
            // The CE filter spells its extensions inline rather than taking them from TypeHelper,
            // and it holds two pairs: video files, then all files.
            MediaFileDialogFilterCE = TextsIde.VideoFiles + "|*.asf;*.asx;*.dir;*.dxr;*.htm;*.html;*.mp2;*.mp3;*.m3u|" + TextsIde.AllFiles + "|*.*";

            // The trailing "|" is placed where the next pair begins. The dialog splits pairs on
            // "|", so the separator between pairs must stay intact or the filter becomes invalid.
            string mediaFilesExtensionsCE8 = TypeHelper.MediaFileExtensionsCE8 + "|";
            // The all-files list is the last pattern in the filter, so unlike the media list it
            // gets no trailing separator.
            string allFilesExtenstionsCE8 = TypeHelper.AllFileExtensionCE8;
            // Three pairs result (video, audio, all files); the audio pair writes its separators
            // inline on both sides instead of using a prepared variable.
            MediaFileDialogFilterCE8 = TextsIde.VideoFiles + "|" + mediaFilesExtensionsCE8 +
                                       TextsIde.AudioFiles + "|" + TypeHelper.AudioFileExtensions + "|" +
                                       TextsIde.AllFiles + "|" + allFilesExtenstionsCE8;

            // The same three-pair layout as the CE8 filter, but with the general extension lists;
            // both filters share TypeHelper.AudioFileExtensions.
            string mediaFilesExtensions = TypeHelper.MediaFileExtensions + "|";
            string allFilesExtenstions = TypeHelper.AllFileExtensions;

            MediaFileDialogFilter = TextsIde.VideoFiles + "|" + mediaFilesExtensions +
                                        TextsIde.AudioFiles + "|" + TypeHelper.AudioFileExtensions + "|" +
                                        TextsIde.AllFiles + "|" + allFilesExtenstions;

            // The arrays are built separately from the filter strings, so adding a type to a
            // filter does not add it here; this one has three entries.
            MediaSearchPatternsCE = new string[] {
                                                    TypeHelper.ASFExtension,
                                                    TypeHelper.ASXExtension,
                                                    TypeHelper.DXRExtension
                                                 };
            // Eleven entries, the widest of the three arrays; keep it in step with
            // MediaFileDialogFilterCE8 by hand.
            MediaSearchPatternsCE8 = new string[] {
                                                    TypeHelper.ASFExtension,
                                                    TypeHelper.ASXExtension,
                                                    TypeHelper.DIRExtension,
                                                    TypeHelper.DXRExtension,
                                                    TypeHelper.HtmlFileExtension,
                                                    TypeHelper.HTMLFileExtension,
                                                    TypeHelper.MovFileExtension,
                                                    TypeHelper.MP4FileExtension,
                                                    TypeHelper.MP2FileExtension,
                                                    TypeHelper.MP3FileExtension,
                                                    TypeHelper.WAVFileExtension
                                                 };

            // Six entries; nothing ties this list to MediaFileDialogFilter, so both must be edited
            // together.
            MediaSearchPatterns = new string[] {
                                                    TypeHelper.ASFExtension,
                                                    TypeHelper.ASXExtension,
                                                    TypeHelper.DIRExtension,
                                                    TypeHelper.DXRExtension,
                                                    TypeHelper.MP3FileExtension,
                                                    TypeHelper.WAVFileExtension
                                               };
        }
    }
}
