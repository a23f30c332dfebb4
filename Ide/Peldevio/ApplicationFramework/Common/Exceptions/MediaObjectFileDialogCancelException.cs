using System;

namespace Peldevio.ApplicationFramework.Common.Exceptions
{
    /// <summary>
    /// Exception thrown when the file selection is cancelled for a media object.
    /// </summary>
    public class MediaObjectFileDialogCancelException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaObjectFileDialogCancelException"></see> class.
        /// </summary>
        public MediaObjectFileDialogCancelException()
        {
        }
    }
}
