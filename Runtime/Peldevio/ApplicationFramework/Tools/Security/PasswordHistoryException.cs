using Peldevio.ApplicationFramework.Common.MultiLanguage;
using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// This Exception gets thrown when the password is repeated within the designated history counts
    /// </summary>
    public class PasswordHistoryException : System.Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message"></param>
        public PasswordHistoryException(string message)
            : base(message)
        {
        }
    }
}
