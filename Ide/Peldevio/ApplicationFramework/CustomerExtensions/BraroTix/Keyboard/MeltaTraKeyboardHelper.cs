using System.Drawing;
using System.Text;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    /// <summary>
    /// Registers this helper as the IKeyboardHelper implementation when the MeltaTraKeyBoardFeature
    /// is active, and ships the three layout files to the project output.
    /// </summary>
    [Core.Api.DI.PlatformFactory.PlatformFactory(typeof(MeltaTraKeyboardHelper), typeof(IKeyboardHelper), typeof(MeltaTraKeyBoardFeature))]
    [Core.Api.DI.PlatformFactory.PlatformFactoryUsage()]
    [Core.Api.DI.PlatformFactory.PlatformFactorySimulationUsageAttribute()]
    [Core.Api.ProjectOutput.CopyToOutput(@"HB_KeyboardLayouts\Numeric.kbl")]
    [Core.Api.ProjectOutput.CopyToOutput(@"HB_KeyboardLayouts\NumericHex.kbl")]
    [Core.Api.ProjectOutput.CopyToOutput(@"HB_KeyboardLayouts\US.kbl")]
    public class MeltaTraKeyboardHelper : KeyboardHelper
    {
        /// <inheritdoc/>
        protected override string BuildMessage(string layoutName, Rectangle rectangle, IKeyboardHelperData keyboardHelperData)
        {
            // The base message comes first so the customer fields are only ever appended after the
            // standard keyboard fields, never mixed in.
            string newMessage = base.BuildMessage(layoutName, rectangle, keyboardHelperData);

            StringBuilder builder = new StringBuilder();
            // Appends nothing of its own order; whatever AppendBraroTixFields writes ends up
            // verbatim at the message tail.
            BraroTixKeyboardCommonCF.AppendBraroTixFields(builder, keyboardHelperData);

            return newMessage + builder.ToString();
        }
    }
}
