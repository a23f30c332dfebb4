/*
 * Holds the settings of an SMS output device: target URL, message body, retry count, time interval
 * and code page, each with a default set in the constructor. Every setter stores a new value and
 * raises a property-changed notice only when the value differs, and the explicit ISMSDevice
 * members forward to those public properties so the same check and notice apply through the
 * interface. The build step names one .sms file beside the source, and the old configuration
 * action, reachable either way, throws NotSupportedException.
 */
using log4net;
using System;
using System.Text;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Platform;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DeviceManager;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    [DesignerMetadata(typeof(IOutputDevice), typeof(SMSDevice), AlwaysHidden = true, LoadOnStartup = false,
        Scriptable = false)]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true, "", null)]
    public class SMSDevice : OutputDevice, ISMSDevice
    {
        /// <summary>
        /// Swaps the file's extension for .sms and joins it to sourcePath, returning a one-element
        /// array; for example sourcePath src with fileName alarm.xml gives src, the platform
        /// separator, then alarm.sms.
        /// </summary>
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            // build file names
            string fileId = System.IO.Path.Combine(sourcePath, System.IO.Path.ChangeExtension(fileName, ".sms"));
            return new string[] { fileId };
        }

        #region Members

        /// <summary>
        /// Starts empty; the setter compares by value, so null and empty count as different and
        /// switching between them notifies.
        /// </summary>
        private string _url;
        private string _body;
        /// <summary>
        /// Defaults to 5; any int is accepted, including zero or negative.
        /// </summary>
        private int _retrySending;
        /// <summary>
        /// Defaults to 300; the unit is not fixed by this class.
        /// </summary>
        private int _timeInterval;
        /// <summary>
        /// Defaults to the UTF-8 code page, 65001; nothing checks that a new number names an
        /// available encoding.
        /// </summary>
        private int _codePage;

        /// <summary>
        /// Class logger
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(SMSDevice));

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public SMSDevice()
        {
            // Name comes from a configuration constant, so each new device starts with the same
            // name.
            Name = SMSDeviceConfigurationConstants.SMSDeviceFile;
            _url = String.Empty;
            _body = SMSDeviceConfigurationConstants.SMSURLDefault;
            _retrySending = 5;
            _timeInterval = 300;
            _codePage = Encoding.UTF8.CodePage;
        }
        #endregion

        #region Properties

        /// <summary>
        /// URL link associated with the sms message
        /// </summary>
        public string URL
        {
            get { return _url; }
            set
            {
                // String inequality compares contents, so assigning an equal string raises no
                // notice.
                if (_url != value)
                {
                    _url = value;
                    FirePropertyChanged("URL");
                }
            }
        }

        /// <summary>
        /// Body of the sms message
        /// </summary>
        public string Body
        {
            get { return _body; }
            set
            {
                if (_body != value)
                {
                    _body = value;
                    FirePropertyChanged("Body");
                }
            }
        }
        /// <summary>
        /// Number of retries if the message is not sent
        /// </summary>
        public int RetrySending
        {
            get { return _retrySending; }
            set
            {
                // Same rule as the string properties: only a real change notifies.
                if (_retrySending != value)
                {
                    _retrySending = value;
                    FirePropertyChanged("RetrySending");
                }
            }
        }

        /// <summary>
        /// Time interval
        /// </summary>
        public int TimeInterval
        {
            get { return _timeInterval; }
            set
            {
                if (_timeInterval != value)
                {
                    _timeInterval = value;
                    FirePropertyChanged("TimeInterval");
                }
            }
        }

        /// <summary>
        /// Code page required to correctly send the message to a recipient.
        /// </summary>
        public int CodePage
        {
            get { return _codePage; }
            set
            {
                if (_codePage != value)
                {
                    _codePage = value;
                    FirePropertyChanged("CodePage");
                }
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Settings dialog for sms
        /// </summary>
        [Action(Name = "SMSConfiguration", ActionName = "SMS Configuration",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ModifySms.png",
            GroupName = "OutputDevicesActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.NotSupported, FeatureType = typeof(AlarmDistributorAdditionalFeature))]
        [System.ObsoleteAttribute]
        public void LegacyShowSMSConfiguration()
        {
            throw new System.NotSupportedException();
        }
        #endregion

        #region ISMSDevice

        /// <summary>
        /// Routes through the public property rather than the field, so interface callers also
        /// trigger the change check and the URL notice.
        /// </summary>
        string ISMSDevice.URL
        {
            get { return URL; }
            set { URL = value; }
        }

        string ISMSDevice.Body
        {
            get { return Body; }
            set { Body = value; }
        }

        int ISMSDevice.RetrySending
        {
            get { return RetrySending; }
            set { RetrySending = value; }
        }

        int ISMSDevice.TimeInterval
        {
            get { return TimeInterval; }
            set { TimeInterval = value; }
        }

        int ISMSDevice.CodePage
        {
            get { return CodePage; }
            set { CodePage = value; }
        }

        /// <summary>
        /// Throws directly instead of calling the obsolete public method, with the same result.
        /// </summary>
        void ISMSDevice.LegacyShowSMSConfiguration()
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
