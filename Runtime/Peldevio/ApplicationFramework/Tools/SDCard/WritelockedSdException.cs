/*
 * A StorageException for a write-locked SD card: the parameterless constructor takes its message
 * from the TextsCF.SDCardWriteLockedException text, and the other passes on a given message and
 * inner exception.
 */
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Storage.Common;
using System;

namespace Peldevio.ApplicationFramework.Tools.SDCard
{
    public class WritelockedSdException : StorageException
    {
        public WritelockedSdException()
            : base(TextsCF.SDCardWriteLockedException)
        {
        }

        public WritelockedSdException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
