using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The converter class for the SetupUI node in information designer.
    /// Contains common setup settings.
    /// </summary>
    [ElementConverter("SetupUI")]
    internal class TerminalSettingsConverter : ConverterBase
    {
        #region Protected Methods
        /// <summary>
        /// Do the conversion.
        /// </summary>
        protected override void DoConvert()
        {
            base.DoConvert();

            var delay = this.GetValueAsInt(ConversionAttributes.Delay);
            // A delay of zero, or a missing attribute read as zero, keeps the project's current
            // backlight timeout instead of setting it to zero.
            if (delay != 0)
            {
                this.ProjectManager.Project.BacklightTimeout = (double)delay;
            }
        }
        #endregion
    }
}
