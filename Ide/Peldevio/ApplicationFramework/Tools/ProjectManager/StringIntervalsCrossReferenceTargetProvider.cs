namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections;
    using System.Linq;
    using Core.Api.CrossReference.Storage;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// A CrossReference Target Provider which extracts the String Intervals of
    /// Translatable Strings to be added as detailed targets.
    /// </summary>
    internal class StringIntervalsCrossReferenceTargetProvider : IDetailedCrossReferenceTargetProvider
    {
        /// <summary>
        /// Gets the detailed targets.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The detailed target.</returns>
        IEnumerable IDetailedCrossReferenceTargetProvider.GetDetailedTargets(object target)
        {
            // Targets that do not support string intervals, or that have no intervals, give an
            // empty sequence rather than null.
            var stringIntervals = target as ISupportStringIntervals;
            if (stringIntervals == null || stringIntervals.Intervals == null)
            {
                return Enumerable.Empty<object>();
            }

            // The live interval collection is returned, not a copy.
            return stringIntervals.Intervals;
        }
    }
}
