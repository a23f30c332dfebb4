/*
 * Builds and checks names for items created during an import: designer items, text library groups,
 * expressions and other named items. Every name first goes through
 * ConvertAndRemoveIllegalCharactersInName, which folds the text to US-ASCII and then lets the
 * shared name creation service strip illegal characters. Uniqueness is then tested against a set
 * of existing names, and a clash is settled either by the name creation service or by appending a
 * rising number. Designer lookups search the project's existing items first and only add a new
 * designer when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    internal class NameCreationHelperService : INameCreationHelperService
    {
        private INameCreationService _nameCreationService;

        /// <summary>
        /// Held as lazy handles and read through Value only when a method needs them, so building
        /// this service does not resolve them.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> _projectItemFinder;

        private readonly ILazy<IExpressionsService> _expressionsService;

        private readonly ILazy<IConverterManager> _converterManager;

        #region Constructor

        /// <summary>
        /// The public constructor takes the three lazy services from the service container and
        /// passes them on to the private one.
        /// </summary>
        public NameCreationHelperService()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                   ServiceContainerCF.GetServiceLazy<IExpressionsService>(),
                   ServiceContainerCF.GetServiceLazy<IConverterManager>())
        {
        }

        private NameCreationHelperService(ILazy<IProjectItemFinder> projectItemFinder,
                                          ILazy<IExpressionsService> expressionsService,
                                          ILazy<IConverterManager> converterManager)
        {
            _projectItemFinder = projectItemFinder;
            _expressionsService = expressionsService;
            _converterManager = converterManager;
        }

        #endregion

        public INameCreationService NameCreationService
        {
            // Fetched from the service container on first access and cached in the field, so later
            // calls reuse the same instance.
            get { return _nameCreationService ?? (_nameCreationService = ServiceContainerCF.GetService<INameCreationService>()); }
        }

        public T GetOrCreateDesignerItem<T>(IProjectManager projectManager, string name) where T : DesignerItemBase
        {
            // The name match uses ==, so it is exact and case-sensitive; the first item of type T
            // with that name wins.
            var designer = _projectItemFinder.Value.GetProjectItems(typeof(T)).FirstOrDefault(x => x.Name == name);

            if (designer == null)
            {
                designer = projectManager.AddNewDesigner(typeof(T), false, false, name);
            }
            // The root component is cast with as, so the result is null if the designer's root is
            // not a T.
            return ((System.ComponentModel.Design.IDesignerHost)designer.DesignerHost).RootComponent as T;
        }

        public MessageLibrary.MessageLibrary GetMessageLibrary(IProjectManager projectManager)
        {
            var deleteOldItems = false;
            // Takes the first message library in the project whatever its name; only one is
            // expected to be used.
            var designer = _projectItemFinder.Value.GetProjectItems(typeof(MessageLibrary.MessageLibrary)).FirstOrDefault();
            if (designer == null)
            {
                _converterManager.Value.ImportLogger.LogWarning(TextsIde.NOTEThisApplicationOnlySupportsConsecutiveTextLibraryItems);
                designer = projectManager.AddNewDesigner(typeof(MessageLibrary.MessageLibrary), false, false);
                deleteOldItems = true;
            }
            var messageLibrary = ((System.ComponentModel.Design.IDesignerHost)designer.DesignerHost).RootComponent as MessageLibrary.MessageLibrary;

            // Only a library created just now is cleared, so groups in an existing library are
            // kept.
            if (deleteOldItems && messageLibrary != null)
            {
                messageLibrary.Groups.Clear();
            }
            return messageLibrary;
        }

        public string GetValidTextLibraryGroupName(IConverterManager converterManager, string originalName)
        {
            var updatedMessageGroupsName = ConvertAndRemoveIllegalCharactersInName(originalName);

            // Existing group names are read live from the repository's index-to-name dictionary,
            // so names added there by earlier imports count as taken.
            ICollection<string> existingTextGroupNames = converterManager.ConverterRepository.MessageLibaryIndexToNameDictionary.Values;
            string errorMessage = null;

            if (!NameCreationService.IsUniqueAndValidName(updatedMessageGroupsName, existingTextGroupNames, ref errorMessage, StringComparison.CurrentCulture))
            {
                // The reserved-name case is told apart by comparing the error text with the
                // formatted reserved-name message.
                if (errorMessage.Equals(string.Format(TextsIde.ReservedNameErrorMessage, updatedMessageGroupsName)))
                {
                    //This is the case where the a group name e.g. SYMBOL_TEXT is being renamed
                    updatedMessageGroupsName = updatedMessageGroupsName + "_";
                }

                // When the name clashes or is invalid, the name creation service builds a unique
                // variant from the cleaned name against the existing group names.
                return NameCreationService.CreateUniqueName(updatedMessageGroupsName, existingTextGroupNames.ToList());
            }
            return updatedMessageGroupsName;
        }

        public string CreateUniqueExpressionName(string name)
        {
            var expressions = _expressionsService.Value.Expressions;
              // The list of existing expression names is built anew on each call, so it reflects
              // expressions added since the last call.
              var existingExpressionNames = expressions.Select(x => x.Name).ToList();
            return NameCreationService.CreateUniqueName(name, existingExpressionNames);
        }

        public string CreateValidName(string name, ICollection<string> usedNames)
        {
            // An empty name is replaced before cleaning so the result always has some text to work
            // from.
            if (name == "")
                name = "DefaultName";

            var validName = ConvertAndRemoveIllegalCharactersInName(name);
            // The clash test uses the cleaned name, and usedNames is not updated here, so the
            // caller must add the returned name itself to keep later results unique.
            if (usedNames.Contains(validName))
            {
                return CreateUniqueName(validName, 1, usedNames);
            }
            return validName;
        }

        public string ConvertAndRemoveIllegalCharactersInName(string originalName)
        {
            var convertedName = ConvertToUnicode(originalName);
            return NameCreationService.RemoveIllegalCharactersInName(convertedName);
        }

        public string ConvertToUnicode(string strSource)
        {
            // Code page 20127 is US-ASCII; characters outside it are replaced by the encoder's
            // fallback character during GetBytes.
            var ascii = Encoding.GetEncoding(20127);
            var asciiBytes = ascii.GetBytes(strSource);
            // The bytes from the ASCII step are decoded with the same code page, so each byte
            // becomes one character.
            return ascii.GetString(asciiBytes);
        }

        private string CreateUniqueName(string name, int index, ICollection<string> items)
        {
            // Appends the counter to the base name and recurses with the next number until it is
            // free, e.g. with Pump and Pump1 taken, Pump1 is tried and found, then Pump2 is
            // returned.
            var newName = name + index;

            if (items.Contains(newName))
            {
                return CreateUniqueName(name, ++index, items);
            }
            return newName;
        }
    }
}
