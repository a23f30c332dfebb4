/*
 * A mutable validation result made of a list of messages and a pass flag.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class ContactValidationResult
    {
        private List<string> m_Messages;
        private bool m_ValidationOK;

        /// <summary>
        /// A fresh result passes and has an empty list that can be added to.
        /// </summary>
        public ContactValidationResult()
        {
            m_Messages = new List<string>();
            m_ValidationOK = true;
        }

        /// <summary>
        /// The given list is stored by reference, so later changes to it show in Messages, and a
        /// null list stays null. The sendOK argument sets ValidationOK.
        /// </summary>
        public ContactValidationResult(List<string> messages, bool sendOK)
        {
            m_Messages = messages;
            m_ValidationOK = sendOK;
        }

        public List<string> Messages
        {
            get
            {
                return m_Messages;
            }

            set
            {
                m_Messages = value;
            }
        }

        public bool ValidationOK
        {
            get
            {
                return m_ValidationOK;
            }

            set
            {
                m_ValidationOK = value;
            }
        }
    }
}
