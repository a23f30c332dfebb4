/*
 * Cancelable event data carrying one character code; a handler rejects the character by setting
 * Cancel, which starts false.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class FilterCharacterEventArgs : CancelEventArgs
    {
        public FilterCharacterEventArgs(int characterCode)
        {
            CharacterCode = characterCode;
        }

        public int CharacterCode { get; private set; }
    }
}
