/*
 * Numbering starts at 1, so the default value 0 names no member.
 */
namespace Peldevio.ApplicationFramework.Common.Constants
{
    public enum ComponentInfoFilterEnum
    {
        Components = 1,
        ImageFiles = 2,
        TextFiles = 3
    }
}
