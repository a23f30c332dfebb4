/*
 * Serves as the abstract base for alarm receivers. The XmlInclude attributes let XmlSerializer
 * handle Receiver-typed members that hold e-mail, SMS or printer receivers, and the explicit
 * IReceiver members forward to the abstract properties.
 */
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    [XmlInclude(typeof(EmailReceiver))]
    [XmlInclude(typeof(SMSReceiver))]
    [XmlInclude(typeof(PrinterReceiver))]
    public abstract class Receiver : IReceiver
    {
        #region IReceiver Members

        public abstract string DisplayText
        {
            get;
        }
        public abstract string FullDetails
        {
            get;
        }

        string IReceiver.FullDetails => this.FullDetails;

        string IReceiver.DisplayText => this.DisplayText;

        #endregion
    }
}
