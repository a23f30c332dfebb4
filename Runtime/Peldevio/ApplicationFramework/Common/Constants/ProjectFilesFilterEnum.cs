/*
 * Numbering starts at 1, so the default value 0 names no member.
 */
namespace Peldevio.ApplicationFramework.Common.Constants
{
    public enum ProjectFilesFilterEnum
    {
        MediaFiles = 1,

        PdfFiles = 2,

        HtmlFiles = 3
    }
}
