using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    /// <summary>
    /// This interface is used to update alias instance to dataitem references
    /// </summary>
    public interface IUpdateAliasReferencesToDataItems
    {
        /// <summary>
        /// Updates the reference item's target reference.
        /// </summary>
        /// <param name="referenceItem">The reference item to be updated.</param>
        /// <param name="aliasInstance">The alias instance to which the reference relates.</param>
        /// <param name="oldName">The old name of the alias.</param>
        /// <param name="newName">The new name of the alias.</param>
        void UpdateTargetReference(IAliasDataItemReferenceItem referenceItem, AliasInstance aliasInstance, string oldName, string newName);
    }
}
