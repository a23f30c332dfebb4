/*
 * Describes one name conflict found during merging. It holds the conflicting name, the item's type
 * and optionally its owner's type, names that must not be used, and whether the conflict is
 * resolved. Only IsResolved can change after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result
{
    public class ConflictInfo
    {
        public ConflictInfo(string conflictName, Type itemType, Type ownerType = null, IEnumerable<string> blacklistedNames = null, bool isResolved = false)
        {
            ConflictingName = conflictName;
            ItemType = itemType;
            OwnerType = ownerType;
            // A null blacklist becomes an empty sequence, so readers can enumerate it without a
            // null check.
            BlacklistedNames = blacklistedNames ?? Enumerable.Empty<string>();
            IsResolved = isResolved;
        }
        #region Properties
        public Type ItemType { get; private set; }
        public string ConflictingName { get; private set; }
        public IEnumerable<string> BlacklistedNames { get; private set; }
        public Type OwnerType { get; private set; }
        public bool IsResolved { get; set; }
        #endregion
    }
}
