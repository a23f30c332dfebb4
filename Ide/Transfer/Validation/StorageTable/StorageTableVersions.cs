/*
 * Groups a project's table versions under its Guid and exposes them through
 * IStorageTableVersionSet, with Version2 mapping to ProjectGuid and Tables to a fresh array copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Transfer.Validation.StorageTable
{
    public sealed class StorageTableVersions : IStorageTableVersionSet
    {
        public StorageTableVersions()
        {
        }

        public StorageTableVersions(Guid projectGuid, IEnumerable<StorageTableVersion> versions)
        {
            this.ProjectGuid = projectGuid;
            this.Versions = versions.Cast<StorageTableVersion>().ToList();
        }

        public Guid ProjectGuid { get; set; }

        public List<StorageTableVersion> Versions { get; set; }

        Guid IStorageTableVersionSet.Version2 => this.ProjectGuid;

        /// <summary>
        /// After the parameterless constructor Versions is null, and this throws until Versions is
        /// set.
        /// </summary>
        IEnumerable<IStorageTableVersion> IStorageTableVersionSet.Tables => this.Versions.ToArray();
    }
}
