/*
 * Event operation codes; SET is 3, the same bits as PULSE | RESET.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum EVENT_MODIFY
    {
        PULSE = 0x00000001,
       
        RESET = 0x00000002,
        
        SET = 0x00000003,
    }
}
