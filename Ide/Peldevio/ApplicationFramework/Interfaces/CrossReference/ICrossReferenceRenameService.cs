using System;
using System.Collections.Generic;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces.CrossReference
{
    /// <summary>
    /// Renames the references to a renamed object, after asking the user.
    /// </summary>
    public interface ICrossReferenceRenameService
    {
        /// <summary>
        /// True when references to oldname exist and the user wants them updated.
        /// </summary>
        bool NameShouldBeUpdated<T>(string oldname, Func<string, IEnumerable<ICrossReferenceItem>> findExistingReferences, params string[] sourceFullNamesFilter) where T : class, ICrossReferenceItem;

        /// <summary>
        /// Points the references to oldname at newname; true when any was changed.
        /// </summary>
        bool UpdateNameByCrossReferences<T>(string oldname, string newname, Func<string, IEnumerable<ICrossReferenceItem>> findExistingReferences, params string[] sourceFullNamesFilter) where T : class, ICrossReferenceItem;
    }
}
