/*
 * Forwards IConverterManager members to a wrapped manager, except that reading ImportLogger
 * returns a ConversionLoggerDecorator. That decorator is built once in the constructor around the
 * same wrapped manager. Code holding this decorator therefore logs through any registered
 * enrichment handlers, while the real logger stays owned by the wrapped manager.
 */
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class ConverterManagerDecorator : IConverterManager
    {
        private readonly IConverterManager _converterManager;
        private readonly ConversionLoggerDecorator _loggerDecorator;

        public ConverterManagerDecorator(IConverterManager converterManager)
        {
            _converterManager = converterManager;
            _loggerDecorator  = new ConversionLoggerDecorator(converterManager);
        }

        public IConversionLogger ImportLogger
        {
            get => LoggerDecorator;
            // Getter and setter are asymmetric: assigning stores the logger on the wrapped
            // manager, and reading still returns the decorator. Because the logger decorator reads
            // the wrapped manager's ImportLogger on every call, messages logged after the
            // assignment reach the new logger.
            set => _converterManager.ImportLogger = value;
        }

        public ConverterRepository ConverterRepository => _converterManager.ConverterRepository;

        public ControllerConverterManager ControllerConverterManager =>
            _converterManager.ControllerConverterManager;
        
        public ConversionLoggerDecorator LoggerDecorator => _loggerDecorator;

        public ConverterBase GetConverter(string elementName)
        {
            return _converterManager.GetConverter(elementName);
        }

        public void IncrementProgressbarValue()
        {
            _converterManager.IncrementProgressbarValue();
        }

        public void Initialize()
        {
            _converterManager.Initialize();
        }

        public void ResetConverterManager()
        {
            _converterManager.ResetConverterManager();
        }

        public void SetProgressbarMaxValue(int maxValue)
        {
            _converterManager.SetProgressbarMaxValue(maxValue);
        }
    }
}
