/*
 * Merge decisions as uint flags. Each action has its own bit so that several can be combined, for
 * example OverWrite | Merge = 0x48.
 */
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
        // The names the IDE's import/export reads: the same flags under the names it uses, and its further actions.
        Overwrite = OverWrite,
        Change = ChangeName,
        NotSpecified = None,
        Undecided = None,
        CreateNew = 0x80,
        CreateNewAndOverwrite = 0x100,
        MergeWithDontCreate = 0x200,
        Remove = 0x400,
        Update = 0x800,
        Rename = 0x1000,
        UpdateMasterConfiguration = 0x2000,
        KeepLocal = 0x4000,
        AskUser = 0x8000,
        SetReference = 0x10000,
        OverwriteLibrary = 0x20000,
        New = 0x40000,
        ModifyExisting = 0x80000,
        ModifyExistingAndOverwriteType = 0x100000,
        /// <summary>
        /// All sets every bit, so All &amp; x == x for any member; None and its aliases are 0, and
        /// HasFlag(None) is true for every value.
        /// </summary>
        All = uint.MaxValue
    }
}
