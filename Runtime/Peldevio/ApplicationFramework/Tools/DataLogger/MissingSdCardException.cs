/*
 * Storage exception raised when no SD card is detected, built from either a fixed resource text or
 * a caller's message and cause.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    public class MissingSdCardException : StorageException
    {
        public MissingSdCardException()
            : base(Peldevio.ApplicationFramework.Resources.Texts.TextsCF.NoSDCardDetected)
        { }

        public MissingSdCardException(string p, Exception ex)
            : base(p, ex)
        { }
    }
}
