/*
 * File mapping bits: page protections sit in the low byte and section attributes in the high bits,
 * so the two groups combine without overlap.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum FileMapProtection : uint
    {
        PageReadonly = 0x02,
        
        PageReadWrite = 0x04,
        
        PageWriteCopy = 0x08,

        PageExecuteRead = 0x20,

        PageExecuteReadWrite = 0x40,

        SectionCommit = 0x08000000,

        SectionImage = 0x1000000,

        SectionNoCache = 0x10000000,

        SectionReserve = 0x04000000,
    }
}
