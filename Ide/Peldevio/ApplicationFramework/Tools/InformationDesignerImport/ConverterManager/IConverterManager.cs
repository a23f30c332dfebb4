/*
 * Looks up converters by element name, drives a progress bar through a maximum and single
 * increments, and holds a replaceable shared import logger beside initialize and reset calls.
 */
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public interface IConverterManager
    {
        IConversionLogger ImportLogger { get; set; }

        ConverterRepository ConverterRepository { get; }
        ControllerConverterManager ControllerConverterManager { get; }

        ConverterBase GetConverter(string elementName);
        void SetProgressbarMaxValue(int maxValue);
        void ResetConverterManager();
        void Initialize();
        void IncrementProgressbarValue();
    }
}
