/*
 * Names the two Y axes a series can be plotted against.
 */
namespace Peldevio.ApplicationFramework.Controls.Chart
{
    public enum YAxisTypes
    {
        Y1,
        Y2
    }
}
