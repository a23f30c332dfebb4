using System;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// User changing password has to insert twice his password, if the 2 string
    /// are different the method Security.ChangePassword throws an exception.
    /// </summary>
    public class InvalidConfirmingPasswordException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the InvalidConfirmingPasswordException class.
        /// </summary>
        public InvalidConfirmingPasswordException()
            : base(TextsCF.InvalidConfirmingPassword.GetTranslation())
        {
        }
    }
}
