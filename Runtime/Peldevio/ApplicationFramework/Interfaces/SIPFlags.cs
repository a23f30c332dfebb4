/*
 * Input panel state bits; SIPF_OFF is 0, so test for it by equality rather than by masking.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum SIPFlags
    {
        SIPF_OFF = 0x00000000, 
        SIPF_ON = 0x00000001, 
        SIPF_DOCKED = 0x00000002,
        SIPF_LOCKED = 0x00000004
    }
}
