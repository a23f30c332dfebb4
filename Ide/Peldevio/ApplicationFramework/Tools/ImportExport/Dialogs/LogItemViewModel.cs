/*
 * Wraps one log entry for display, exposing its message and an embedded image resource path chosen
 * from its level.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    public class LogItemViewModel
    {
        private readonly LogLevel logLevel;
        private readonly string message;

        public LogItemViewModel(string message, LogLevel logLevel)
        {
            this.message = message;
            this.logLevel = logLevel;
        }

        public string Message
        {
            get { return message; }
        }

        public string Icon
        {
            get
            {
                // Warning and Information get their own images; every other level, Error included,
                // falls through to the error image below.
                switch (logLevel)
                {
                    case LogLevel.Warning:
                        return "Peldevio.ApplicationFramework.Assets.Images.Small.Warning.png";
                    case LogLevel.Information:
                        return "Peldevio.ApplicationFramework.Assets.Images.Small.Information.png";
                }
                return "Peldevio.ApplicationFramework.Assets.Images.Small.Error.png";
            }
        }
    }
}
