/*
 * Print-screen actions, either printing or saving a screenshot, with display name and description
 * resource keys for each.
 */
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum PrintScreenAction
    {
        [EnumDisplayName("PrintScreenActionPrint", "PrintScreenActionPrintDescription")]
        Print,
        /// <summary>
        /// Screenshot below shares the value 1 with SaveScreenShot and is hidden from IntelliSense
        /// by EditorBrowsableState.Never.
        /// </summary>
        [EnumDisplayName("PrintScreenActionSaveScreenShot", "PrintScreenActionSaveScreenShotDescription")]
        SaveScreenShot,

        /// <summary>
        /// The runtime's name of <see cref="SaveScreenShot"/>.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Screenshot = SaveScreenShot
    }
}
