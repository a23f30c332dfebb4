/*
 * Represents an e-mail receiver for alarm distribution, taking its short display text and its full
 * details from localized resource texts.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    public sealed class EmailReceiver : Receiver
    {
        #region IReceiver Members

        public override string DisplayText => Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Email;

        public override string FullDetails => Peldevio.ApplicationFramework.Resources.Texts.TextsCF.EmailReceiver;

        #endregion
    }
}
