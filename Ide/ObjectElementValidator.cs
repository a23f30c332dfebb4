/*
 * Checks that every non-group item under a project group element has a file name found in a given
 * list, descending into nested groups. The interface method creates a fresh list and passes it to
 * the private recursive method. That method shares the list across all levels of recursion and
 * collects every unmatched name into it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;

[Export(typeof(IObjectElementValidator))]
internal class ObjectElementValidator : IObjectElementValidator
{
    private readonly IProjectFileProjectItemsExtractor _projectFileProjectItemsExtractor;

    [ImportingConstructor]
    public ObjectElementValidator(IProjectFileProjectItemsExtractor projectFileProjectItemsExtractor)
    {
        _projectFileProjectItemsExtractor = projectFileProjectItemsExtractor;
    }

    /// <summary>
    /// Combines results with &amp;= instead of returning early, so every item is visited and every
    /// invalid name is recorded, even after the first failure.
    /// </summary>
    private bool ValidateAllNonGroupsAreInResult(XElement groupsProject, IEnumerable<string> validationNames, IList<string> invalidNames)
    {
        var result = true;
        foreach (var element in _projectFileProjectItemsExtractor.ExtractChildObjects(parentGroupObjectElement: groupsProject))
        {
            if (_projectFileProjectItemsExtractor.IsGroupProjectItem(element))
            {
                // Nested groups are not checked themselves; only their non-group items are.
                var validChildren = ValidateAllNonGroupsAreInResult(groupsProject: element, validationNames: validationNames, invalidNames: invalidNames);
                result &= validChildren;
                continue;
            }

            var validElement = ValidateObjectIsInResult(element, validationNames, invalidNames);
            result &= validElement;
        }

        return result;
    }

    /// <summary>
    /// Items with no file name attribute pass, since there is nothing to look up.
    /// </summary>
    private bool ValidateObjectIsInResult(XElement object_, IEnumerable<string> validationNames, IList<string> invalidNames)
    {
        var fileName = _projectFileProjectItemsExtractor.GetFileNameAttributeOrDefault(element: object_);
        if (fileName == null)
            return true;

        // Uses ordinal, case-insensitive comparison, so "Main.xml" matches "main.XML".
        var contains = validationNames.Any(s => string.Compare(strA: s, strB: fileName.Value, comparisonType: StringComparison.OrdinalIgnoreCase) == 0);
        if (contains)
            return true;

        // Two items with the same unmatched name are both added, so the list can hold duplicates.
        invalidNames.Add(fileName.Value);
        return false;
    }

    bool IObjectElementValidator.ValidateAllNonGroupsAreInResult(XElement groupsProject, IEnumerable<string> validationNames, out IList<string> invalidNames)
    {
        // A new list on every call keeps names from earlier validations out of this result.
        invalidNames = new List<string>();
        return ValidateAllNonGroupsAreInResult(groupsProject: groupsProject, validationNames: validationNames, invalidNames: invalidNames);
    }
}
