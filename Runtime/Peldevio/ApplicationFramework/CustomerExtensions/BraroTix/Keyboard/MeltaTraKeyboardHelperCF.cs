using System.Drawing;
using Peldevio.ApplicationFramework.Common.Keyboard;
using System.Text;
using Core.Api.ProjectOutput;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    /// <summary>
    /// Implementation of class MeltaTraKeyboardHelperCF for CF platform.
    /// </summary>
    [PlatformFactory(typeof(MeltaTraKeyboardHelperCF), typeof(IKeyboardHelper), typeof(MeltaTraKeyBoardFeature), 1)]
    [PlatformFactoryUsage(TargetPlatform.GraphicEditorWin | TargetPlatform.WinCE, CpuArchitecture.All)]
    [CopyToOutput(@"HB_KeyboardLayouts\Numeric.kbl", true, false)]
    [CopyToOutput(@"HB_KeyboardLayouts\NumericHex.kbl", true, false)]
    [CopyToOutput(@"HB_KeyboardLayouts\US.kbl", true, false)]
    public class MeltaTraKeyboardHelperCF : KeyboardHelperCF
    {
        #region Protected Methods

        /// <summary>
        /// Builds the message from keyboard helper to IPC window in keyboard.
        /// </summary>
        /// <param name="layoutName">Name of the layout.</param>
        /// <param name="rectangle">Bounding rectangle.</param>
        /// <param name="keyboardHelperData">keyboard helper data.</param>
        /// <returns>Message that will be sent to IPC window.</returns>
        protected override string BuildMessage(string layoutName, Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            string message = base.BuildMessage(layoutName, rectangle, keyboardHelperData);
            var addConnectedUserWindowDataService = new StringBuilder();
            BraroTixKeyboardCommonCF.AppendBraroTixFields(addConnectedUserWindowDataService, keyboardHelperData);
            return message + addConnectedUserWindowDataService;
        }

        #endregion
    }
}
