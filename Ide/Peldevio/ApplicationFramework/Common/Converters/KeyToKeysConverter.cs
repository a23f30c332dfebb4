/*
 * Maps a WPF Key to the matching Windows Forms Keys value. The WPF enumeration numbers keys in
 * runs that differ from the Windows Forms numbering, so the method finds the run the key falls in
 * and adds that run's distance between the two enumerations.
 */
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System.Windows.Forms;

    public static class KeyToKeysConverter
    {
        public static Keys ConvertKeyToKeys(Key key)
        {
            // Each group of keys is moved by the distance between the two key enumerations.
            int res = 0;

            // Each range relies on its members being consecutive and in the same order in both
            // enumerations; example: Key.C is Key.A + 2, so it becomes Keys.A + 2, which is
            // Keys.C.
            if (key >= Key.Back && key <= Key.LineFeed)
            {
                res = (int)Keys.Back - (int)Key.Back;
            }
            else if (key >= Key.Clear && key <= Key.Return)
            {
                res = (int)Keys.Clear - (int)Key.Clear;
            }
            else if (key >= Key.Pause && key <= Key.KanaMode)
            {
                res = (int)Keys.Pause - (int)Key.Pause;
            }
            else if (key >= Key.JunjaMode && key <= Key.HanjaMode)
            {
                res = (int)Keys.JunjaMode - (int)Key.JunjaMode;
            }
            else if (key >= Key.Escape && key <= Key.D9)
            {
                res = (int)Keys.Escape - (int)Key.Escape;
            }
            else if (key >= Key.A && key <= Key.Apps)
            {
                res = (int)Keys.A - (int)Key.A;
            }
            else if (key >= Key.Sleep && key <= Key.F24)
            {
                res = (int)Keys.Sleep - (int)Key.Sleep;
            }
            else if (key >= Key.NumLock && key <= Key.Scroll)
            {
                res = (int)Keys.NumLock - (int)Key.NumLock;
            }
            else if (key >= Key.LeftShift && key <= Key.LaunchApplication2)
            {
                // The side-specific modifier keys start at Keys.LShiftKey, whose name differs from
                // Key.LeftShift.
                res = (int)Keys.LShiftKey - (int)Key.LeftShift;
            }
            else if (key >= Key.OemSemicolon && key <= Key.OemTilde)
            {
                res = (int)Keys.OemSemicolon - (int)Key.OemSemicolon;
            }
            else if (key >= Key.OemOpenBrackets && key <= Key.Oem8)
            {
                res = (int)Keys.OemOpenBrackets - (int)Key.OemOpenBrackets;
            }
            else if (key == Key.OemBackslash)
            {
                res = (int)Keys.OemBackslash - (int)Key.OemBackslash;
            }
            else if (key == Key.ImeProcessed)
            {
                // A single key whose names differ between the two enumerations gets its own
                // offset.
                res = (int)Keys.ProcessKey - (int)Key.ImeProcessed;
            }
            else if (key >= Key.Attn && key <= Key.OemClear)
            {
                res = (int)Keys.Attn - (int)Key.Attn;
            }

            // A key in none of the ranges keeps res at zero, so its WPF number is cast to Keys
            // unchanged.
            return (Keys)((int)key + res);
        }
    }
}
