/*
 * A mutable outcome of a send: a message and a success flag.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public class SendResult
    {
        private string m_Message;
        private bool m_SendOK;

        /// <summary>
        /// A default result reports failure with an empty message, the opposite of
        /// ContactValidationResult, which starts as passed. A caller must set SendOK once sending
        /// succeeds.
        /// </summary>
        public SendResult()
        {
            m_Message = string.Empty;
            m_SendOK = false;
        }

        public SendResult(string message, bool sendOK)
        {
            m_Message = message;
            m_SendOK = sendOK;
        }

        public string Message
        {
            get
            {
                return m_Message;
            }

            set
            {
                m_Message = value;
            }
        }

        public bool SendOK
        {
            get
            {
                return m_SendOK;
            }

            set
            {
                m_SendOK = value;
            }
        }
    }
}
