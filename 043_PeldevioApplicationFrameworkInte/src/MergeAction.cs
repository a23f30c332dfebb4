using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum MergeAction : uint
    {
        None = 0x0,
        Add = 0x1,
        Cancel = 0x2,
        ChangeName = 0x4,
        OverWrite = 0x8,
        Skip = 0x10,
        Callback = 0x20,
        Merge = 0x40,            
        /// <summary>
        /// All sets every bit, 0xFFFFFFFF.
        /// </summary>
        All = uint.MaxValue
    }
}
