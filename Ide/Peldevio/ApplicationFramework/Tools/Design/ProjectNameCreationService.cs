/*
 * Generates and validates names for project items. Character cleanup, validity checks and
 * comparison rules are delegated to a lazily resolved name creation service. Sibling names come
 * from framework element names or component site names. Project-wide uniqueness is checked by
 * asking every project item whether the name exists. When a name is taken, a numeric suffix is
 * counted up until a free name is found.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Core.Utilities.Assertion;
using static Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    public sealed class ProjectNameCreationService : IProjectNameCreationServiceIde
    {
        private readonly ILazy<INameCreationService> m_NameCreationService;

        private const string DefaultBaseName = "ProjectItem";

        public ProjectNameCreationService(
            ILazy<INameCreationService> nameCreationService)
        {
            Assert.IsNotNull(nameCreationService);
            m_NameCreationService = nameCreationService;
        }

        public bool IsUniqueAndValidName(
            string name,
            ISubItems subItems, ref string errorText)
        {
            // Sibling names are compared case-insensitively under the current culture. Items that
            // are neither framework elements nor components contribute an empty name.
            var names = subItems.Items.Cast<object>().Select(GetName);
            return m_NameCreationService.Value.IsUniqueAndValidName(name, names, ref errorText, StringComparison.CurrentCultureIgnoreCase);
        }

        public string CreateUniqueName(string name, ISubItems subItems)
        {
            // The container's own display name is added to the taken names, so the created name
            // also differs from the name of the item that holds the children.
            var names = subItems.Items.Cast<object>().Select(GetName).Concat(new[] { Peldevio.ApplicationFramework.Common.Utilities.ElementHelper.GetDisplayName(subItems) });
            return m_NameCreationService.Value.CreateUniqueName(name, names, StringComparison.CurrentCultureIgnoreCase);
        }

        public string GetUniqueName(IProject project, string name)
        {
            // Illegal characters are stripped before validation, so the returned name can differ
            // from the input even when no suffix is added.
            var nameCandidate = m_NameCreationService.Value.RemoveIllegalCharactersInName(name);
            var errorText = string.Empty;
            if (m_NameCreationService.Value.IsValidAndNonReservedName(nameCandidate, ref errorText))
            {
                if (IsUniqueName(project, nameCandidate))
                {
                    // nameCandidate is unique and sufficient
                    return nameCandidate;
                }

                // Suffixes start at 1 and are only used when the bare name is taken. For example,
                // if "Motor" and "Motor1" exist, the result is "Motor2".
                var nameIndex = 0;
                string uniqueNameCandidate;
                do
                {
                    nameIndex++;
                    uniqueNameCandidate = $"{nameCandidate}{nameIndex}";
                } while (!IsUniqueName(project, uniqueNameCandidate));

                return uniqueNameCandidate;
            }
            // An invalid or reserved cleaned name falls back to DefaultBaseName through recursion,
            // yielding "ProjectItem" or a suffixed form of it.
            return GetUniqueName(project, DefaultBaseName);
        }

        public bool IsUniqueAndValidName(string name, IProject project, ref string errorText)
        {
            if (!m_NameCreationService.Value.IsValidAndNonReservedName(name, ref errorText))
            {
                return false;
            }

            if (!IsUniqueName(project, name))
            {
                // NameNotUnique is a format text resource, with the rejected name inserted into
                // it.
                errorText = string.Format(NameNotUnique, name);
                return false;
            }

            return true;
        }

        public string CreateProjectItemName(IProjectItem projectItem, string baseName)
        {
            // Unlike GetUniqueName, a suffix is always appended here, starting at 1. So base name
            // "Screen" yields "Screen1" even when "Screen" itself is free.
            var projectItemNameIndex = 1;

            var project = projectItem as IProject;
            
            // Items that are not projects only need to avoid their direct children's names. A
            // project must also pass the project-wide uniqueness check.
            if (project == null)
            {
                while (projectItem.HasChild(baseName + projectItemNameIndex.ToString()))
                {
                    projectItemNameIndex++;
                }
            }
            else
            {
                while (projectItem.HasChild(baseName + projectItemNameIndex.ToString()) ||
                    !IsUniqueName(project, baseName + projectItemNameIndex.ToString()))
                {
                    projectItemNameIndex++;
                }
            }
            return baseName + projectItemNameIndex.ToString();
        }

        #region auxilary methods

        private static bool IsUniqueName(IProject project, string name)
        {
            foreach (var item in project.ProjectItems)
            {
                // Each item's NameExists receives the item itself as its first argument.
                if (item.NameExists(item, name))
                {
                    return false;
                }
            }
            return true;
        }

        private static string GetName(object item)
        {
            if (item is FrameworkElement frameworkElement)
            {
                return frameworkElement.Name;
            }

            // For components the site name is used; any other item yields an empty string.
            return !(item is Component) ? string.Empty : (item as Component).Site.Name;
        }

        #endregion
    }
}
