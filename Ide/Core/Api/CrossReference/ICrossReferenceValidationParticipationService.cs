using System.Collections.Generic;

namespace Core.Api.CrossReference
{
    /// <summary>
    /// The contract CrossReferenceValidationParticipationService implements; the members its callers use.
    /// </summary>
    public interface ICrossReferenceValidationParticipationService
    {
        IReadOnlyCollection<string> GetCategories();
        void RegisterCategory(string providerCategory);
    }
}
