/*
 * Stores the element's ProgramType as the repository's current controller number before the base
 * property setup, so IONaming elements read it when suffixing their IO addresses.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;

    [ElementConverter("IONamingContainer")]
    public class IONamingContainerConverter : ConverterBase
    {
        #region Overrides of ConverterBase

        protected override void SetAdditionalProperties(UIElement control)
        {
            ConverterManager.ConverterRepository.CurrentControllerNumber = GetValueAsInt("ProgramType");

            base.SetAdditionalProperties(control);
        }

        #endregion
    }
}
