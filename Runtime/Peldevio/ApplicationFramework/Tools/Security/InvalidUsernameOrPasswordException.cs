using System;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// This exception occurs when the Username or the Password inserted is not correct.
    /// </summary>
    public class InvalidUsernameOrPasswordException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the InvalidUsernameOrPasswordException class.
        /// </summary>
        public InvalidUsernameOrPasswordException()
            : base(TextsCF.InvalidUsernameOrPassword.GetTranslation())
        {
        }
    }
}
