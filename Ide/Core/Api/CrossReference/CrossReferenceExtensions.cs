/*
 * Joins cross-reference items' summary text into one text, optionally dropping repeats, and
 * registers a sequence of category names one by one with a validation participation service.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Core.Api.CrossReference
{
    public static class CrossReferenceExtensions
    {
        public static string ToSummary(this IEnumerable<ICrossReferenceItem> crossReferenceItems, bool removeDuplicates = true)
        {
            if (removeDuplicates)
                crossReferenceItems = crossReferenceItems.Distinct(new LambdaEqualityComparer<ICrossReferenceItem>((item, other) => item.SummaryText.Equals(other.SummaryText), item => item.SummaryText.GetHashCode()));
            return crossReferenceItems.ToText(item => item.SummaryText);
        }

        public static void RegisterCategories(this ICrossReferenceValidationParticipationService crossReferenceValidationParticipationService, IEnumerable<string> categories)
        {
            // An empty sequence registers nothing.
            foreach (var category in categories)
                crossReferenceValidationParticipationService.RegisterCategory(category);
        }
    }
}
