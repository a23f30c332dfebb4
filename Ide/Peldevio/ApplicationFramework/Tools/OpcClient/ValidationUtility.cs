/*
 * Rejects any array of named items in which two names are equal once casing is ignored.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public static class ValidationUtility
    {
        /// <summary>
        /// Throws ArgumentException listing each duplicate name once when two names differ only by
        /// casing or are equal.
        /// </summary>
        public static void ValidateUniqueNames(IName[] instanceInfos)
        {
            // Detection and reporting use the same case-insensitive comparer, so names such as
            // "Tag1" and "TAG1" count as a duplicate pair in both steps.
            if (instanceInfos.ContainsDuplicates(ii => ii.Name, new IgnoreCasingStringEqualityComparer()))
            {
                // The list of duplicates is built only after a duplicate is known to exist, so
                // valid input skips this second pass.
                var duplicateNames = instanceInfos.FindDistinctDuplicates(ii => ii.Name, new IgnoreCasingStringEqualityComparer()).ToText(ii => ii.Name);
                
                throw new ArgumentException("Not all instance infos are unique by name (avoiding snake-casing)."
                    + Environment.NewLine + duplicateNames);
            }
        }
    }
}
