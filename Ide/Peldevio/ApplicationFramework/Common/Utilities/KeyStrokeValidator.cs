using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// class responsible for validating the keystrokes
    /// </summary>
    public static class KeyStrokeValidator
    {
        /// <summary>
        /// checks whether the key is numeric or not
        /// </summary>
        /// <param name="keyEventArgs">key event arguments</param>
        /// <returns>true if the key is numeric</returns>
        public static bool IsNumeric(KeyEventArgs keyEventArgs)
        {
            // Check whether the pressed key is numeric or not
            for (Keys numberKey = Keys.D0; numberKey <= Keys.D9; numberKey++)
            {
                // The top-row digits D0 to D9 are consecutive Keys values, so the loop walks them
                // in order.
                if (keyEventArgs.KeyCode == numberKey)
                {
                    // if the shift key is also pressed along with a numeral 
                    // then the key is not numeric
                    if (keyEventArgs.Modifiers != Keys.Shift)
                    {
                        // Any modifier other than Shift alone, such as Ctrl or Alt, still counts
                        // as numeric. Only Shift by itself rejects the digit, since on many
                        // layouts it produces a symbol.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // check whether the key is numeric from key pad
            for (Keys numpadKey = Keys.NumPad0; numpadKey <= Keys.NumPad9; numpadKey++)
            {
                // Keypad digits are accepted whatever the modifiers, unlike the top row.
                if (keyEventArgs.KeyCode == numpadKey)
                {
                    return true;
                }
            }

            // Key is non-numeric
            return false;
        }

        /// <summary>
        /// check whether the pressed key is position or edit key
        /// </summary>
        /// <param name="keyEventArgs">key event arguments</param>
        /// <returns>true if key is position or edit key</returns>
        public static bool IsPositionOrEditKey(KeyEventArgs keyEventArgs)
        {
            // Only KeyCode is checked, so these keys qualify even with modifiers held, such as
            // Shift+Tab or Ctrl+Left.
            switch (keyEventArgs.KeyCode)
            {
                case Keys.Delete:
                case Keys.Back:
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Tab:
                    // Tab counts here, so focus moves are let through along with caret and delete
                    // keys.
                    return true;

                default:
                    return false;
            }
        }
    }
}
