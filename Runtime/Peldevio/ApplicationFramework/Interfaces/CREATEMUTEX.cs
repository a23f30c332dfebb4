/*
 * Holds two Win32 error codes named for mutex creation.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum CREATEMUTEX
    {
        ERROR_ACCESS_DENIED = 5,
        
        ERROR_ALREADY_EXISTS = 183
    }
}
