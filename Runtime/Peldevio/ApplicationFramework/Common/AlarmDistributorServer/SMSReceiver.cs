/*
 * Represents an SMS contact receiver whose receiver-type text is the localized SMS resource text,
 * interpolated into a new string.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    public class SMSReceiver : ContactReceiver, ISMSReceiver
    {
        #region IReceiver Members

        public override string GetReceiverTypeText
        {
            get
            {
                return $"{Peldevio.ApplicationFramework.Resources.Texts.TextsCF.SMS}";
            }
        }

        #endregion
    }
}
