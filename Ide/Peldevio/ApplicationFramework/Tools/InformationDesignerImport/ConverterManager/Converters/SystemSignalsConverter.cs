
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element converter for the "SetupSystemSignals" element type.
    /// </summary>
    [ElementConverterAttribute(XmlElementType.SystemSignals)]
    public class SystemSignalsConverter : ConverterBase
    {
        /// <summary>
        /// Screen tag addresses are set before base.DoConvert runs.
        /// </summary>
        protected override void DoConvert()
        {
            string currentDisplayScreen = this.GetValue(XmlPropertyNames.SystemSignalsDisplayCurrentScreen);
            string newDisplayScreen = this.GetValue(XmlPropertyNames.SystemSignalsDisplayNewScreen);
            
            // Blank or whitespace-only values leave the existing tag addresses unchanged.
            if (!string.IsNullOrWhiteSpace(currentDisplayScreen))
                this.ChangeCurrentDisplayScreen(currentDisplayScreen);

            if (!string.IsNullOrWhiteSpace(newDisplayScreen))
                this.ChangeNewDisplayScreen(newDisplayScreen);

            base.DoConvert();

            return;
        }

        /// <summary>
        /// Changes the new display screen address
        /// </summary>
        /// <param name="newDisplayScreen">New display screen number.</param>
        private void ChangeNewDisplayScreen(string newDisplayScreen)
        {
            // The screen number from the source is written straight in as the tag address.
            this.ConverterManager.ControllerConverterManager.SystemSignals.NewDisplayTag.Address = newDisplayScreen;
        }

        /// <summary>
        /// Changes the current display screen address.
        /// </summary>
        /// <param name="currentDisplayScreen">Current display sceen number.</param>
        private void ChangeCurrentDisplayScreen(string currentDisplayScreen)
        {
            this.ConverterManager.ControllerConverterManager.SystemSignals.CurrentDisplayTag.Address = currentDisplayScreen;
        }
    }
}
