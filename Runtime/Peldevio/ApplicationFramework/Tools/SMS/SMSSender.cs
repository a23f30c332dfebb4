/*
 * Sends one SMS by issuing an HTTP GET to URL through a shared HttpClient and reading the reply
 * text. A reply starting with 0 counts as success; otherwise the digit at position 2 becomes the
 * error code and FailedMessage gets its translated text. Network and parsing exceptions are logged
 * and Send reports them as false instead of throwing.
 */
using log4net;
using System;
using System.Net.Http;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    public class SMSSender
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(SMSSender));

        public string URL { get; set; }
        public string FailedMessage { get; set; }

        private const int _maxMessageLength = 155;

        public SMSSender()
        {
            // Starts at UNKNOWN (5), so GetErrorCode reports it until a reply with a readable code
            // arrives.
            _errorCode = (int)SMSFailCode.UNKNOWN;
        }

        #region Methods

        public bool Send()
        {
            return SendSMSMessage(URL);
        }

        public string SetMessageURL(string receiverPhoneNumber, string message)
        {
            return URL;
        }

        private bool SendSMSMessage(string url)
        {
            bool result = false;
            try
            {
                // .Result blocks the caller until the reply arrives; failures, including
                // non-success HTTP statuses, surface as exceptions caught below.
                string retVal = HttpClientSingleton.Value.GetStringAsync(url).Result;
                result = ParseAnswer(retVal);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
                result = false;
            }

            return result;
        }
        
        private bool ParseAnswer(string retVal)
        {
            bool result = false;
            // Example: a reply beginning "0" returns true; an empty reply makes Substring throw,
            // which SendSMSMessage catches as a failure.
            if (retVal.Substring(0, 1).ToString().Trim() == "0")
            {
                result = true;
            }
            else
            {
                result = false;
                try
                {
                    // Example: reply "1 3" gives 3, BADNUMBER. A reply shorter than 3 characters
                    // or a non-digit there throws, is swallowed, and the earlier code stays.
                    _errorCode = Convert.ToInt32(retVal.Substring(2, 1).ToString().Trim());
                }
                catch
                {
                }
                // Set only on failure, so after a later success it still holds the last failure
                // text.
                FailedMessage = GenerateFailMessage(_errorCode);
            }

            return result;
        }

        public enum SMSFailCode
        {
            BADLOGINDETAILS = 1,
            PROBLEMWITHMESSAGE = 2,
            BADNUMBER = 3,
            NOTENOUGHCREDIT = 4,
            UNKNOWN = 5
        }

        /// <summary>
        /// Cropping the message if it's too long
        /// </summary>
        /// <param name="message">Message to send</param>
        /// <returns>Message to send</returns>
        public string TrimMessageLengthIfNeeded(string message)
        {
            // Example: 154 characters return unchanged, 155 or more are cut to the first 155; a
            // null message throws.
            if (message.Length < _maxMessageLength)
            {
                return message.Substring(0, message.Length).ToString();
            }
            else
            {
                return message.Substring(0, _maxMessageLength).ToString();
            }
        }

        public string GenerateFailMessage(int errorCode)
        {
            string result = string.Empty;
            switch (errorCode)
            {
                case 1:
                    result = TextsCF.SMSFailCodeBadLoginDetails.GetTranslation();
                    break;
                case 2:
                    result = TextsCF.SMSFailCodeProblemWithTheMessage.GetTranslation();
                    break;
                case 3:
                    result = TextsCF.SMSFailCodeBadNumber.GetTranslation();
                    break;
                case 4:
                    result = TextsCF.SMSFailCodeNotEnoughCredit.GetTranslation();
                    break;
                // Covers 5 (UNKNOWN) and any code outside 1 to 4.
                default:
                    result = TextsCF.SMSFailCodeNotSpecified.GetTranslation();
                    break;
            }

            return result;
        }

        public int GetErrorCode()
        {
            return _errorCode;
        }

        /// <summary>
        /// One client shared by every SMSSender, created on the first send.
        /// </summary>
        private static readonly Lazy<HttpClient> HttpClientSingleton = new Lazy<HttpClient>(() => new HttpClient());

        private int _errorCode;
        #endregion
    }
}
