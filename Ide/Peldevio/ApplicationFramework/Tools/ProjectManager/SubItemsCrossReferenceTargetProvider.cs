namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections;
    using System.Linq;
    using Core.Api.CrossReference.Storage;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// A Cross Reference Target Provider which extracts the Sub Items of any collection
    /// to be added as detailed targets.
    /// </summary>
    internal class SubItemsCrossReferenceTargetProvider : IDetailedCrossReferenceTargetProvider
    {
        /// <summary>
        /// Gets the detailed targets.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The detailed target.</returns>
        IEnumerable IDetailedCrossReferenceTargetProvider.GetDetailedTargets(object target)
        {
            // Non-sub-item targets give an empty sequence. The Items collection is returned as is
            // and may itself be null.
            var subItems = target as ISubItems;
            if (subItems == null)
            {
                return Enumerable.Empty<object>();
            }

            return subItems.Items;
        }
    }
}
