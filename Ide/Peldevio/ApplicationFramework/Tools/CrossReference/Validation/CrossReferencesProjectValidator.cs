/*
 * Checks a project's cross references and reports each dangling one to the error list. Validate
 * runs four checks: category references against designer project items and their sub-item paths,
 * expression references against the expressions service, font references against font files on
 * disk, and text library references against the message library's group names. Each check returns
 * its broken items and, as a side effect, adds error-list entries for them. Category checking
 * makes two passes over one deduplicated item array, sharing a references list and a set of
 * resolvable names. The first pass records items whose parent is missing and collects sub-item
 * paths; the second tests each source name against that set and reports the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Validators.CrossReferenceValidatorHelpers;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;


namespace Peldevio.ApplicationFramework.Tools.CrossReference.Validation
{
    /// <summary>
    /// MEF exports this as an IProjectValidator; with no importing constructor marked, MEF builds
    /// it through the parameterless constructor.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    internal sealed class CrossReferencesProjectValidator : ProjectValidatorBase
    {
        /// <summary>
        /// All services are held as lazy handles and resolved through Value only inside the method
        /// that needs them.
        /// </summary>
        private readonly ILazy<ICrossReferenceQueryService> crossReferenceQueryService;
        private readonly ILazy<ICrossReferenceService> crossReferenceService;
        private readonly ILazy<IProjectItemFinder> projectFinder;
        private readonly ILazy<IExpressionsService> expressionsService;
        private readonly ILazy<ISubItemsServiceIde> subItemsService;
        private readonly ILazy<IFontService> fontService;
        private readonly ILazy<ICrossReferenceValidationParticipationService> participationService;

        /// <summary>
        /// Resolves every dependency from ServiceContainerCF so the exported instance needs no
        /// constructor arguments.
        /// </summary>
        public CrossReferencesProjectValidator() :
            this( ServiceContainerCF.GetServiceLazy<ICrossReferenceQueryService>(),
                  ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                  ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                  ServiceContainerCF.GetServiceLazy<IExpressionsService>(),
                  ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                  ServiceContainerCF.GetServiceLazy<IErrorListService>(),
                  ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                  ServiceContainerCF.GetServiceLazy<ISubItemsServiceIde>(),
                  ServiceContainerCF.GetServiceLazy<IFontService>(),
                  ServiceContainerCF.GetServiceLazy<ICrossReferenceValidationParticipationService>())
        {
        }

        /// <summary>
        /// The global reference, error list and output window services go to the base class, which
        /// exposes ErrorListService used for every reported error here.
        /// </summary>
        public CrossReferencesProjectValidator(ILazy<ICrossReferenceQueryService> crossReferenceQueryService,
                                               ILazy<ICrossReferenceService> crossReferenceService,
                                               ILazy<IProjectItemFinder> projectFinder,
                                               ILazy<IExpressionsService> expressionsService,
                                               ILazy<IGlobalReferenceService> globalReferenceService,
                                               ILazy<IErrorListService> errorListService,
                                               ILazy<IOutputWindowService> outputWindowService,
                                               ILazy<ISubItemsServiceIde> subItemsService,
                                               ILazy<IFontService> fontService,
                                               ILazy<ICrossReferenceValidationParticipationService> participationService)
            : base(globalReferenceService, errorListService, outputWindowService)
        {
            // Only these five handles are asserted; fontService and participationService are
            // stored as given.
            Assert.IsNotNull(crossReferenceQueryService);
            Assert.IsNotNull(crossReferenceService);
            Assert.IsNotNull(projectFinder);
            Assert.IsNotNull(expressionsService);
            Assert.IsNotNull(subItemsService);

            this.crossReferenceQueryService = crossReferenceQueryService;
            this.crossReferenceService = crossReferenceService;
            this.projectFinder = projectFinder;
            this.expressionsService = expressionsService;
            this.subItemsService = subItemsService;
            this.fontService = fontService;
            this.participationService = participationService;
        }

        public override bool Validate()
        {
            // The participating category names decide which cross references the category pass
            // queries.
            var categoryNames = GetCategories();

            // Passing true makes the pass skip expanding designer items that support unloading, so
            // sub-item names under them are not collected as resolvable.
            var categoryReferences =
                GetCategoryReferences(categoryNames, true);

            var expressionReferences =
                GetExpressionReferences();

            var fontReferences =
                GetFontReferences();

            var textLibraryReferences =
                GetTextLibraryReferences();

            // Every check returns a materialized list, so Concat and Any only inspect results and
            // neither re-run queries nor add errors again; the result is true only when all four
            // lists are empty.
            var result =
                !categoryReferences
                   .Concat(expressionReferences)
                   .Concat(fontReferences)
                   .Concat(textLibraryReferences).Any();

            // The detailed errors were already added by the individual checks; here only a summary
            // goes to the output window.
            if (!result)
            {
                WriteMessageToOutputWindow(TextsIde.ValidatingDependenciesFAILED);
                WriteMessageToOutputWindow(TextsIde.SeeErrorListForDetails);
            }

            return result;
        }

        /// <summary>
        /// Picks category names by a predicate over the providers, then runs the same two-pass
        /// resolution as Validate with the caller's item filter.
        /// </summary>
        public IEnumerable<ICrossReferenceItem> GetReferences(Func<ICrossReferenceItem, bool> isValid, Func<ICrossReferenceProvider, bool> isCorrectCategory, bool guidWithNonExistenceParent, bool guidNotInProject)
        {
            var categoryNames = crossReferenceService.Value.GetCategoryNames(isCorrectCategory).ToArray();

            return GetReferences(isValid, categoryNames, guidWithNonExistenceParent);
        }

        private string[] GetCategories()
        {
            return participationService.Value.GetCategories().ToArray();
        }

        private IEnumerable<ICrossReferenceItem> GetTextLibraryReferences()
        {
            var result = GetBrokenTextLibraryCrossReferenceItems();

            // One error per broken item, naming the item's source and target.
            ValidateCrossReferenceItems(result, crossReferenceItem => string.Format(Texts.TheTextLibraryUsedByCouldNotBeFound, crossReferenceItem.SourceFullName, crossReferenceItem.TargetFullName));

            return result;
        }

        private IEnumerable<ICrossReferenceItem> GetFontReferences()
        {
            var result = GetBrokenFontCrossReferenceItems();

            ValidateCrossReferenceItems(result, crossReferenceItem => string.Format(Texts.TheFontUsedByCouldNotBeFound, crossReferenceItem.SourceFullName, crossReferenceItem.TargetFullName));

            return result;
        }

        private IEnumerable<ICrossReferenceItem> GetExpressionReferences()
        {
            var result = GetBrokenExpressionCrossReferenceItems();

            ValidateCrossReferenceItems(result, crossReferenceItem => string.Format(Texts.TheExpressionUsedByCouldNotBeFound, crossReferenceItem.SourceFullName, crossReferenceItem.TargetFullName));

            return result;
        }

        private IEnumerable<ICrossReferenceItem> GetCategoryReferences(string[] categoryNames, bool guidWithNonExistenceParent)
        {
            // Accepts every item, so only the IgnoreValidation filter and SummaryText
            // deduplication narrow the category query.
            Func<ICrossReferenceItem, bool> isValid = item => true;

            return GetReferences(isValid, categoryNames, guidWithNonExistenceParent);
        }

        private IList<ICrossReferenceItem> GetBrokenFontCrossReferenceItems()
        {
            var result = new List<ICrossReferenceItem>();

            foreach (var crossReferenceItem in crossReferenceQueryService.Value.GetFonts())
            {
                // Items with an empty source name are never reported; otherwise the font service
                // maps the name to a file path and the reference is broken when no file exists
                // there.
                if (!string.IsNullOrEmpty(crossReferenceItem.SourceFullName) &&
                    !File.Exists(fontService.Value.GetFontFile(crossReferenceItem.SourceFullName)))
                {
                    result.Add(crossReferenceItem);
                }
            }

            return result;
        }

        private IList<ICrossReferenceItem> GetBrokenTextLibraryCrossReferenceItems()
        {
            var result = new List<ICrossReferenceItem>();

            var textLibraries = crossReferenceQueryService.Value.GetTextLibraries();

            // Returns early with an empty list when IsNullOrEmpty holds for the query result,
            // without looking up the message library.
            if (textLibraries.IsNullOrEmpty()) return result;

            var textLibraryNames = GetTextLibraryNames();

            // Matching is against the message library's group names; if no library is found that
            // list is empty and every text library reference counts as broken.
            result.AddRange(textLibraries.Where(item => textLibraryNames.Contains(item.SourceFullName) == false));

            return result;
        }

        private IList<string> GetTextLibraryNames()
        {
            IList<string> textLibraryItems = new List<string>();

            // Only the first project item of the MessageLibrary type is read; its designer root
            // component supplies the groups.
            var designerProjectItem = projectFinder.Value.GetProjectItems(typeof(MessageLibrary.MessageLibrary)).FirstOrDefault();

            if (designerProjectItem == null)
                return textLibraryItems;

            var messageLibrary = designerProjectItem.DesignerHost.RootComponent as MessageLibrary.MessageLibrary;

            if (messageLibrary == null)
                return textLibraryItems;

            foreach (var globalGroup in messageLibrary.Groups)
            {
                textLibraryItems.Add(globalGroup.Name);
            }

            return textLibraryItems;
        }

        private IList<ICrossReferenceItem> GetBrokenExpressionCrossReferenceItems()
        {
            var result = new List<ICrossReferenceItem>();

            var expressions = new List<string>();

            // Builds a name list once so each reference can be checked with Contains, which
            // compares names exactly and case-sensitively.
            foreach (var expression in expressionsService.Value.Expressions)
            {
                expressions.Add(expression.Name);
            }

            foreach (var item in crossReferenceQueryService.Value.GetExpressions())
            {
                // A null source name is skipped, but an empty one is still checked and reported
                // unless some expression has an empty name.
                if (item.SourceFullName != null)
                {
                    if (expressions.Contains(item.SourceFullName) == false)
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        private void ValidateCrossReferenceItems(IEnumerable<ICrossReferenceItem> crossReferenceItems, Func<ICrossReferenceItem, string> getErrorString)
        {
            foreach (var crossReferenceItem in crossReferenceItems)
            {
                var errorString = getErrorString(crossReferenceItem);

                ErrorListService.AddNewCompilerError(errorString, false);
            }
        }

        /// <summary>
        /// Single-item form used by the category pass, which decides per item whether to report.
        /// </summary>
        private void ValidateCrossReferenceItem(ICrossReferenceItem crossReferenceItem, Func<ICrossReferenceItem, string> getErrorString)
        {
            var errorString = getErrorString(crossReferenceItem);

            ErrorListService.AddNewCompilerError(errorString, false);
        }

        private IList<ICrossReferenceItem> GetReferences(Func<ICrossReferenceItem, bool> isValid, string[] categoryNames, bool guidWithNonExistenceParent)
        {
            IList<ICrossReferenceItem> references = new List<ICrossReferenceItem>();

            // Items are filtered, deduplicated by SummaryText through the equality and hash
            // delegates, and copied with ToArray so both passes walk the same items.
            var validexpressionReferences =
                crossReferenceQueryService.Value.GetReferences<ICrossReferenceItem>(categoryNames).Where(isValid).Where(item => item.IgnoreValidation == false).Distinct(
                    (lhs, rhs) => lhs.SummaryText.Equals(rhs.SummaryText),
                    (	obj) => obj.SummaryText.GetHashCode()).ToArray();

            // First pass: adds items whose parent designer item is missing to references and
            // returns the set of resolvable names the second pass needs.
            var brokenItems = GetProjectValidItemsWithoutGuidAndDescription(validexpressionReferences, references, guidWithNonExistenceParent);

            // Second pass; it relies on the references list and set filled above, so the two calls
            // cannot be swapped.
            foreach (var crossReferenceItem in validexpressionReferences)
            {
                if (!(crossReferenceItem is IMultipleSourcesCrossReferenceItem))
                {
                    // A true result means the source could not be resolved, and the error shows
                    // the item's SummaryText.
                    if (AddProjectItemWithExistenceParent(references, crossReferenceItem.SourceFullName, crossReferenceItem, brokenItems))
                    {
                        ValidateCrossReferenceItem(crossReferenceItem, item => string.Format(Texts.TheReferenceCouldNotBeFound, item.SummaryText));
                    }
                }
                else
                {
                    AddReferenceForItemsWithMultipleSources(references, crossReferenceItem as IMultipleSourcesCrossReferenceItem, brokenItems);
                }
            }

            return references;
        }
        private HashSet<string> GetProjectValidItemsWithoutGuidAndDescription(IEnumerable<ICrossReferenceItem> validexpressionReferences, IList<ICrossReferenceItem> references, bool checkGuidForNonExistenceParent)
        {
            // Keyed by designer item name; ToDictionary throws if two designer items share a name.
            var designerItems = projectFinder.Value.GetProjectItems(item => item is IDesignerProjectItem).Cast<IDesignerProjectItem>().ToDictionary(item => item.Name);

            // Despite its name, this set collects names that resolve: designer item names plus
            // each of their sub-item paths.
            var brokenItems = new HashSet<string>();

            foreach (var crossReferenceItem in validexpressionReferences)
            {
                if (crossReferenceItem is IMultipleSourcesCrossReferenceItem)
                {
                    AddBrokenDataItems(references, crossReferenceItem as IMultipleSourcesCrossReferenceItem, brokenItems, designerItems, checkGuidForNonExistenceParent);
                }
                else
                {
                    AddBrokenDataItems(references, crossReferenceItem, crossReferenceItem.SourceFullName, brokenItems, designerItems, checkGuidForNonExistenceParent);
                }
            }

            return brokenItems;
        }
        /// <summary>
        /// Runs the single-source check once per data source name of the item.
        /// </summary>
        private void AddBrokenDataItems(IList<ICrossReferenceItem> references, IMultipleSourcesCrossReferenceItem multipleSourcesCrossReferenceItem, HashSet<string> brokenItems, Dictionary<string, IDesignerProjectItem> designerItems, bool checkGuidForNonExistenceParent)
        {
            foreach (var dataSourceName in multipleSourcesCrossReferenceItem.DataSourceNames)
            {
                AddBrokenDataItems(references, multipleSourcesCrossReferenceItem, dataSourceName, brokenItems, designerItems, checkGuidForNonExistenceParent);
            }
        }

        private void AddBrokenDataItems(IList<ICrossReferenceItem> references, ICrossReferenceItem crossReferenceItem, string sourceName, HashSet<string> brokenItems, Dictionary<string, IDesignerProjectItem> designerItems, bool checkGuidForNonExistenceParent)
        {
            // Ignored items add neither references nor names.
            if (crossReferenceItem.IgnoreValidation)
                return;

            // An empty source name cannot be resolved, so the item is recorded as broken.
            if (string.IsNullOrEmpty(sourceName))
            {
                references.Add(crossReferenceItem);
                return;
            }

            // The first segment names the designer item; any further segments form a path inside
            // it.
            var separatedNames = sourceName.Split(StringConstants.ObjectNameSeparatorChar);

            // The parent designer item does not exist, so the reference is broken regardless of
            // its path.
            if (!designerItems.TryGetValue(separatedNames[0], out IDesignerProjectItem projectItem))
            {
                references.Add(crossReferenceItem);
                return;
            }

            // A bare designer item name resolves by the dictionary lookup alone; nothing is added
            // to the set.
            if (separatedNames.Length == 1)
            {
                return;
            }


            // With the flag set, a designer item that supports unloading is not expanded, so
            // multi-segment names under it stay out of the set and are reported in the second
            // pass.
            if (checkGuidForNonExistenceParent)
            {
                if (projectItem.SupportsUnloading)
                {
                    return;                    
                }
            }


            // Each designer item is expanded once; its name in the set marks it as done.
            if (!brokenItems.Contains(separatedNames[0]))
            {
                brokenItems.Add(separatedNames[0]);

                // All sub-items of the root component are taken, and the provider factory turns
                // them into paths.
                var references2 = subItemsService.Value.GetSubItems(projectItem.DesignerHost.RootComponent, component => true).Cast<IComponent>();

                foreach (var referencedPathProvider in SubItemProviderFactory.GetSubItemPathProviders(references2))
                {
                    foreach (var path in referencedPathProvider.GetPath())
                    {
                        // Builds the same form the lookup splits, for example Screen1, the
                        // separator, then Button1; the split uses ObjectNameSeparatorChar and this
                        // uses ObjectNameSeparator, so both must match for lookups to succeed.
                        brokenItems.Add(string.Format("{0}{1}{2}", separatedNames[0], Peldevio.ApplicationFramework.Interfaces.StringConstants.ObjectNameSeparator, path));
                    }
                }
            }

        }

        /// <summary>
        /// Reports one error per item, listing only the data sources that failed to resolve.
        /// </summary>
        private void AddReferenceForItemsWithMultipleSources(IList<ICrossReferenceItem> references, IMultipleSourcesCrossReferenceItem crossReferenceItem, HashSet<string> brokenItems)
        {
            List<string> dataSourceMissingNames = new List<string>();
            foreach (var sourceName in crossReferenceItem.DataSourceNames)
            {
                if (AddProjectItemWithExistenceParent(references, sourceName, crossReferenceItem, brokenItems))
                {
                    dataSourceMissingNames.Add(sourceName);
                }
            }

            if (dataSourceMissingNames.Any())
            {
                // With target T and missing sources A and B, the message text is built from "T, A,
                // B".
                ValidateCrossReferenceItem(crossReferenceItem, item => string.Format(Texts.TheReferenceCouldNotBeFound, string.Format("{0}, {1}", item.TargetFullName, string.Join(", ", dataSourceMissingNames))));
            }
        }

        /// <summary>
        /// Returns true when the source name is unresolved and should be reported, adding the item
        /// to references where needed.
        /// </summary>
        private bool AddProjectItemWithExistenceParent(IList<ICrossReferenceItem> references, string sourceName, ICrossReferenceItem crossReferenceItem, HashSet<string> brokenItems)
        {
            // An empty name is always unresolved.
            if (string.IsNullOrEmpty(sourceName))
            {
                return true;
            }

            // Names collected in the first pass, including expanded designer item names, resolve.
            if (brokenItems.Contains(sourceName))
            {
                return false;
            }

            var separatedNames = sourceName.Split(StringConstants.ObjectNameSeparatorChar);

            if (separatedNames.Length == 0)
            {
                return false;
            }

            // A single segment is unresolved only if the first pass already recorded the item
            // because its designer item was missing.
            if (separatedNames.Length == 1)
            {
                return references.Contains(crossReferenceItem);
            }

            // A multi-segment path not in the set is unresolved; the item is added once even when
            // several of its sources fail.
            if (!references.Contains(crossReferenceItem))
            {
                references.Add(crossReferenceItem);

                return true;
            }

            return true;
        }
    }
}
