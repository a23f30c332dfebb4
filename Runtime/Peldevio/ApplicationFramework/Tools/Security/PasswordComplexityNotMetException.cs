using Peldevio.ApplicationFramework.Common.MultiLanguage;
using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Throwed when PasswordComplexity not met
    /// </summary>
    public class PasswordComplexityNotMetException : System.ApplicationException
    {
        /// <summary>
        /// ctor
        /// </summary>
        public PasswordComplexityNotMetException()
            : base(TextsCF.PasswordComplexityNotMet.GetTranslation())
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message">message</param>
        public PasswordComplexityNotMetException(string message)
            : base(message)
        {
        }
    }
}
