/*
 * Wraps a Toolhelp32 thread entry and exposes its usage count, ids, priorities and flags as
 * read-only properties.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using System;

    public class ThreadInfo
    {
        private Toolhelp32.THREADENTRY32 entry;

        /// <summary>
        /// The entry is kept as given, and no member of this class changes it; each property
        /// returns one field of it.
        /// </summary>
        public ThreadInfo(Toolhelp32.THREADENTRY32 entry)
        {
            this.entry = entry;
        }

        public uint Usage
        {
            get { return this.entry.cntUsage; }
        }

        public uint ThreadID
        {
            get { return this.entry.th32ThreadID; }
        }

        public uint OwnerProcessID
        {
            get { return this.entry.th32OwnerProcessID; }
        }

        public int BasePriority
        {
            get { return this.entry.tpBasePri; }
        }

        public int DeltaPriority
        {
            get { return this.entry.tpDeltaPri; }
        }

        public uint Flags
        {
            get { return this.entry.dwFlags; }
        }
    }
}
