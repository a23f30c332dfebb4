/*
 * None is 0, so it is the default value.
 */
namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public enum FontScript
    {
        None,

        Script
    }
}
