using System.Windows;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Converter class of TextBox. To convert BorderStyle attributes into its Border properties.
    /// </summary>
    public class BorderStyleConverter : TextConverterBase
    {
        #region Protected Methods
        /// <summary>
        /// Sets the additional properties.
        /// </summary>
        /// <param name="control">The control.</param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            // The bevel style is applied before the base properties are set.
            this.SetBevelStyle();
            base.SetAdditionalProperties(control);
        }
        #endregion
    }
}
