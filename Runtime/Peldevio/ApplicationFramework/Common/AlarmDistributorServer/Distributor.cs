using System;
using System.Text;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// Distributor is the base class of all distributor.
    /// All Distributors should inherit this class.
    /// </summary>
    public abstract class Distributor : NotifyPropertyChangedCF, IDistributor
    {
        #region Member Variables
        /// <summary>
        /// To log information about sent messages.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Distributor));

        private IAlarmDistributorServerLogger distributorLogger;

        private static bool enabled = true;
        #endregion

        /// <summary>
        /// Gets the name of the distributor.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the logger for the alarm distributor server.
        /// </summary>
        protected IAlarmDistributorServerLogger AlarmDistributorServerLogger
        {
            get
            {
                if (distributorLogger == null)
                    distributorLogger = ServiceContainerCF.GetServiceSafe<IAlarmDistributorServerLogger>();

                return distributorLogger;
            }

        }

        #region Public Static Properties
        /// <summary>
        /// Gets or sets whether the distributor is enabled or not.
        /// If disabled, the distributor will not send any message.
        /// </summary>
        public static bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        #endregion

        /// <summary>
        /// Occurs when distributor has sent a message.
        /// </summary>
        protected virtual event EventHandler<DistributionInfoEventArgs> MessageSent;

        /// <summary>
        /// Called when distributor has sent a message.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected void OnMessageSent(object sender, DistributionInfoEventArgs e)
        {
            if (MessageSent != null)
                MessageSent(this, e);
        }

        /// <summary>
        /// Sends the message to the specified receiver.
        /// </summary>
        /// <param name="receiver">The receiver who receives the sending message.</param>
        /// <param name="alarmEvent">The alarm event which will be sent.</param>
        /// <returns>SendResult</returns>
        protected virtual SendResult SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent)
        {
            return new SendResult();
        }

        /// <summary>
        /// Formats the message.
        /// Replaces all placeholders in message text with the content form alarm
        /// </summary>
        /// <param name="userText">The user specified message text.</param>
        /// <param name="formatObject">An array of object which contains the alarm object's attributes.</param>
        /// <returns>The formatted message text with all alarm attributes included</returns>
        protected string FormatMessage(string userText, object[] formatObject)
        {
            string message = "";
            try
            {
                message = new StringBuilder().AppendFormat(userText, formatObject).ToString();
            }
            catch
            {
                AlarmDistributorServerLogger.Log(TextsCF.InvalidAlarmMessageFormatError.GetTranslation());
                Logger.Info("AlarmDistributorServer::Distributor::FormatMessage::InvalidAlarmMessageFormatException");
            }
            return message;
        }

        #region IDistributor Members
        SendResult IDistributor.SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent)
        {
            return SendMessage(receiver, alarmEvent);
        }

        bool IDistributor.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        event EventHandler<DistributionInfoEventArgs> IDistributor.MessageSent
        {
            add { MessageSent += value; }
            remove { MessageSent -= value; }
        }

        #endregion
    }
}
