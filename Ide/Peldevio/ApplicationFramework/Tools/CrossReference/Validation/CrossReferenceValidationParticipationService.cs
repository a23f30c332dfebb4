/*
 * Records provider category names in a set, so duplicates are dropped, and returns them as a
 * read-only view.
 */
using System.Collections.Generic;
using Core.Api.CrossReference;
namespace Peldevio.ApplicationFramework.Tools.CrossReference.Validation
{
    internal class CrossReferenceValidationParticipationService : ICrossReferenceValidationParticipationService
    {
        private readonly HashSet<string> containers = new HashSet<string>();
        public IReadOnlyCollection<string> GetCategories()
        {
            // Returns the live set rather than a copy, so later registrations also appear through
            // collections returned earlier.
            return this.containers;
        }
        public void RegisterCategory(string providerCategory)
        {
            this.containers.Add(providerCategory);
        }
    }
}
