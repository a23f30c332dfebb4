/*
 * NoWrap is 0, so it is the default value.
 */
namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    public enum TextWrapping
    {
        NoWrap,
        Wrap
    }
}
