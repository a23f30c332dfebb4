using System;
using System.Xml.Serialization;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using Core.Api.Service;
using System.IO;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// The class DistributorFactory.
    /// Instantiates all distributor.
    /// 
    /// </summary>
    public class DistributorFactory : NotifyPropertyChangedCF, IDistributorFactory
    {
        /// <summary>
        /// The name of xml file which store printers to be shown in Special Printers dialog.
        /// </summary>
        public const string PrinterDistributorFileName = "PrinterDistributor.xml";

        private readonly bool featureDisablesCommunicationForSmsAndPrint;

        private EmailDistributor emailDistributor;

        private IPrinterDistributor printDistributor;

        private SMSDistributor smsDistributor;

        private static readonly ILog logger = LogManager.GetLogger(typeof(DistributorFactory));

        #region Public Properties

        /// <summary>
        /// Gets or sets the distributor of E-mail.
        /// </summary>
        public EmailDistributor EmailDistributor
        {
            get { return emailDistributor; }
            set { emailDistributor = value; }
        }

        /// <summary>
        /// Gets or sets the distributor of printer.
        /// </summary>
        protected IPrinterDistributor PrinterDistributor
        {
            get { return printDistributor; }
            set
            {
                if (printDistributor != null)
                    ((INotifyPropertyChanged)printDistributor).PropertyChanged -= printDistributor_PropertyChanged;
                printDistributor = value;
                if (printDistributor != null)
                    ((INotifyPropertyChanged)printDistributor).PropertyChanged += printDistributor_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the distributor of SMS.
        /// </summary>
        public SMSDistributor SMSDistributor
        {
            get { return smsDistributor; }
            set { smsDistributor = value; }
        }
        #endregion

        #region Implementation of Interface and Abstract Class

        /// <summary>
        /// Returns the distributor with specified receiver type.
        /// </summary>
        /// <param name="receiver">The receiver.</param>
        /// <returns>The specified distributor.</returns>
        protected IDistributor GetDistributor(IReceiver receiver)
        {
            if (receiver as EmailReceiver != null)
                return emailDistributor;
            if (receiver is PrinterReceiver)
                return PrinterDistributor;
            if (receiver is SMSReceiver)
                return smsDistributor;
            return null;
        }

        private void printDistributor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }

        #endregion

        #region Save and Load settings of distributors

        /// <summary>
        /// Loads the special printers used in alarm distribution.
        /// </summary>
        /// <param name="sourcePath">source file location</param>
        protected void LoadDevices(string sourcePath)
        {
            string file = Path.Combine(sourcePath, PrinterDistributorFileName);

            if (!File.Exists(file))
            {
                logger.ErrorFormat("AlarmDistributorServer::DistributorFactory::LoadDevices::NonExistentFile {0}", file);
                return;
            }
            
            PrinterDistributor = XmlTypeSerializer.Instance.Load<PrinterDistributor>(file);

            //Override the Enabled switch based on feature
            PrinterDistributor.SetOverrideAndStopCommunication(featureDisablesCommunicationForSmsAndPrint);
        }

        /// <summary>
        /// Saves the special printers used in alarm distribution.
        /// </summary>
        /// <param name="destinationPath">The destination path.</param>
        protected void SaveDevices(string destinationPath)
        {
            string file = Path.Combine(destinationPath, PrinterDistributorFileName);

            try
            {
                XmlTypeSerializer.Instance.Save<PrinterDistributor>(file, (PrinterDistributor)PrinterDistributor);
            }
            catch (Exception ex)
            {
                logger.Error("AlarmDistributorServer::DistributorFactory::LoadDevices", ex);
                return;
            }
        }
        #endregion

        #region IDistributorFactory implementation
        IPrinterDistributor IDistributorFactory.PrinterDistributor
        {
            get { return PrinterDistributor; }
        }

        IDistributor IDistributorFactory.GetDistributor(IReceiver receiver)
        {
            return GetDistributor(receiver);
        }

        void IDistributorFactory.LoadDevices(string sourcePath)
        {
            LoadDevices(sourcePath);
        }

        void IDistributorFactory.SaveDevices(string destinationPath)
        {
            SaveDevices(destinationPath);
        }

        #endregion

        /// <summary>
        /// Instantiates a new instance of the <see cref="T:DistributorFactory"/> class.
        /// </summary>
        /// <param name="featureDisablesCommunicationForSmsAndPrint">Whether a feature disables
        /// communication for SMS and print distribution.</param>
        public DistributorFactory(bool featureDisablesCommunicationForSmsAndPrint)
        {
            this.featureDisablesCommunicationForSmsAndPrint = featureDisablesCommunicationForSmsAndPrint;
            EmailDistributor = new EmailDistributor();
            SMSDistributor = new SMSDistributor(featureDisablesCommunicationForSmsAndPrint);
            PrinterDistributor = new PrinterDistributor(featureDisablesCommunicationForSmsAndPrint);
        }
    }
}
