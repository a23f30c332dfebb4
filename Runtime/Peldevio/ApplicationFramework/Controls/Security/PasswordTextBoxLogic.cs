using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Security
{
    /// <summary>Logic about PasswordTextBox class.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class PasswordTextBoxLogic
    {
        /// <summary> The mask character to display the input password character. This value is always '*'.
        /// </summary>
        private static readonly char MASK_CHARACTER = '*';

        /// <summary> The invalid character. It is used as password char when the keyboard has IME.
        /// </summary>
        private static readonly char INVALID_CHARACTER = '\0';

        /// <summary> Update password string
        /// </summary>
        /// <param name="passwordString">password string</param>
        /// <param name="newString">The currently set string.</param>
        /// <param name="cursorIndex">The current index of cursor.</param>
        public static void UpdatePasswordString(ref String passwordString, String newString, int cursorIndex)
        {
            if (passwordString.Length > newString.Length)
            {
                passwordString = passwordString.Remove(cursorIndex, passwordString.Length - newString.Length);
            }
            else if ((cursorIndex > 0) && (newString.Length > 0))
            {
                UpdateAddedPassword(newString, ref passwordString, cursorIndex);
            }
        }
        
        /// <summary> Get the mask character string.
        /// </summary>
        /// <param name="length">The length of string.</param>
        /// <returns>return the mask character string.</returns>
        public static string GetAsteriskString( int length )
        {
            return new String( MASK_CHARACTER, length );
        }

        /// <summary> Get a value whether the current keyboard has IME.
        /// </summary>
        /// <param name="MultiLanguageServiceCF">MultiLanguageServiceCF</param>
        /// <returns>if it has IME, the return value is true. otherwise its value is false.</returns>
        public static bool HasKeyboardIME(IMultiLanguageServiceCF MultiLanguageServiceCF)
        {
            if (MultiLanguageServiceCF == null)
            {
                return false;
            }

            var keyboardLayoutInfo = MultiLanguageServiceCF.CurrentKeyboardLayoutInfo;

            if (keyboardLayoutInfo == null)
            {
                return false;
            }

            return keyboardLayoutInfo.HasIme;
        }

        /// <summary> Get a current mask character of password.
        /// </summary>
        /// <param name="isIMEUsed">a value whether the current keyboard has IME.</param>
        /// <returns> 
        /// If the parameter "isIMEUsed" is true, it returns INVALID_CHARACTER. otherwise it returns MASK_CHARACTER
        /// </returns>
        public static Char GetPasswordChar(bool isIMEUsed)
        {
            return ((isIMEUsed) ? INVALID_CHARACTER : MASK_CHARACTER);
        }

        private static void UpdateAddedPassword(String newText, ref String passwordString, int tmpCursorIndex)
        {
            // Get the index charactor to changed.
            var tmpIndex = tmpCursorIndex - (newText.Length - passwordString.Length);
            // Get add character
            var tmpAddString = newText.Substring(tmpIndex, newText.Length - passwordString.Length);

            if ( tmpIndex > passwordString.Length )
            {
                passwordString = passwordString + tmpAddString;
            }
            else
            {
                passwordString = passwordString.Insert( tmpIndex, tmpAddString );
            }
        }
    }
}
