using System.Collections;

namespace Core.Api.CrossReference.Storage
{
    /// <summary>
    /// Gives the parts of a cross-reference target (its sub-items or string intervals) as targets of their own.
    /// </summary>
    public interface IDetailedCrossReferenceTargetProvider
    {
        IEnumerable GetDetailedTargets(object target);
    }
}
