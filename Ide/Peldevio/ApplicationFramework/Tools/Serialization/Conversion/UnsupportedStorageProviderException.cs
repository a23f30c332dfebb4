/*
 * Defines a serializable exception derived from ProjectConversionException whose three
 * constructors only pass an optional message and inner exception on to the base class.
 */
using System;
using System.Security.Permissions;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
    [Serializable]
    class UnsupportedStorageProviderException : ProjectConversionException
    {
        public UnsupportedStorageProviderException()
        { }

        public UnsupportedStorageProviderException(string message) : base(message)
        {
        }

        public UnsupportedStorageProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
