/*
 * Turns stored log items into display view models for the results dialog.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    using System.Collections.Generic;
    using System.Linq;

    public class LogResultsViewModel
    {
        private readonly LogItem[] messages;

        public LogResultsViewModel(LogItem[] messages)
        {
            this.messages = messages;
        }

        public IEnumerable<LogItemViewModel> Items
        {
            // Select is deferred, so each read of Items enumerates the array again and builds new
            // view models; a null array throws only when Items is read.
            get { return messages.Select(x => new LogItemViewModel(x.Message, x.LogLevel)); }    
        }
    }
}
