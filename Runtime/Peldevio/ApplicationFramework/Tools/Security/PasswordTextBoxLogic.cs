using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Provides utility methods for password text box input handling.
    /// Implements the password masking logic that ensures IME composition compatibility
    /// and prevents potential IME-related crashes with asterisk characters.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static partial class PasswordTextBoxLogic
    {
        /// <summary>
        /// The master character to use to mask passwords (asterisk).
        /// </summary>
        private static readonly char masterChar = '*';

        /// <summary>
        /// The empty character to use to mask passwords when keyboard IME is enabled.
        /// </summary>
        private static readonly char emptyChar = '\0';

        /// <summary>
        /// Updates the password string based on user input changes.
        /// Handles both character removal (typically backspace) and addition scenarios.
        /// </summary>
        /// <param name="passwordString">The current password string to be updated (passed by reference)</param>
        /// <param name="newString">The new text from the text box containing asterisk characters</param>
        /// <param name="cursorIndex">The current cursor position in the text box</param>
        public static void UpdatePasswordString(ref string passwordString, string newString, int cursorIndex)
        {
            // The text box holds only mask characters, so a shorter box text means characters were
            // deleted; the deleted run is assumed to start at the cursor. For example, a
            // 5-character password with box text of length 3 and cursor 2 removes 2 characters
            // starting at index 2. A cursor past the remaining length would make Remove throw.
            if (passwordString.Length > newString.Length)
            {
                // We ensure that passwordString does not exceed the length of the actual password by removing
                // extra characters at the appropriate cursor position.
                // This handles scenarios like backspace operations that would otherwise leave orphaned characters.
                passwordString = passwordString.Remove(cursorIndex,
                    passwordString.Length - newString.Length);
            }
            else if (cursorIndex > 0 && newString.Length > 0)
            {
                // Additions are only handled when the cursor is past the start and the box is not
                // empty; a cursor at 0 with no deletion leaves the password unchanged.
                HandleCharacterAddition(newString, ref passwordString, cursorIndex);
            }
        }

        /// <summary>
        /// Inserts the characters typed before the cursor: the text box holds the mask and the new characters in plain text.
        /// </summary>
        private static void HandleCharacterAddition(string newString, ref string passwordString, int cursorIndex)
        {
            var addedCount = newString.Length - passwordString.Length;
            if (addedCount <= 0 || cursorIndex < addedCount)
            {
                return;
            }

            var start = cursorIndex - addedCount;
            passwordString = passwordString.Insert(start, newString.Substring(start, addedCount));
        }

        /// <summary>
        /// Gets the asterisk characters to display in the password text box.
        /// </summary>
        /// <param name="length">The length of the password string to be hidden with asterisks</param>
        /// <returns>A string containing the specified number of asterisk characters</returns>
        public static string GetAsteriskString(int length)
        {
            // A negative length makes the string constructor throw; zero yields an empty string.
            return new string(masterChar, length);
        }

        /// <summary>
        /// Determines whether the current keyboard layout has an Input Method Editor (IME).
        /// IME-enabled layouts require different password masking approaches to prevent
        /// IME crashes when displaying asterisk characters.
        /// </summary>
        /// <param name="MultiLanguageServiceCF">The multi-language service to check against</param>
        /// <returns>True if the current keyboard layout has an IME, false otherwise</returns>
        public static bool HasKeyboardIME(IMultiLanguageServiceCF MultiLanguageServiceCF)
        {
            // A missing service is treated as a layout without an IME, so the asterisk mask is
            // used.
            if (MultiLanguageServiceCF == null)
                return false;

            var layoutInfo = MultiLanguageServiceCF.CurrentKeyboardLayoutInfo;
            // An unknown layout is also treated as having no IME.
            if (layoutInfo == null)
                return false;

            return layoutInfo.HasIme;
        }

        /// <summary>
        /// Gets the appropriate password masking character based on keyboard IME status.
        /// When IME is enabled, uses empty char to prevent IME crashes with asterisk display.
        /// When IME is disabled, uses asterisk char for standard password masking.
        /// </summary>
        /// <param name="isIMEUsed">Whether the current keyboard layout uses an IME</param>
        /// <returns>Empty char if IME is used, asterisk char otherwise</returns>
        public static char GetPasswordChar(bool isIMEUsed)
        {
            // Returning the null character removes the password masking from the box, since the
            // control shows plain text for it; the mask is then held in the text itself.
            return isIMEUsed ? emptyChar : masterChar;
        }
    }
}
