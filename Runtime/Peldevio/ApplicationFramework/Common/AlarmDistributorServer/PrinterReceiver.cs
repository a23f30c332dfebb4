/*
 * Represents a printer receiver for alarm distribution, taking its short display text and its full
 * details from localized resource texts.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    public class PrinterReceiver : Receiver
    {
        #region IReceiver Members

        public override string DisplayText => Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Printer;

        public override string FullDetails => Peldevio.ApplicationFramework.Resources.Texts.TextsCF.PrinterReceiver;

        #endregion
    }
}
