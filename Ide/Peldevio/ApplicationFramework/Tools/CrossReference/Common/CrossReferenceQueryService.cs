/*
 * Answers cross-reference queries for the IDE by collecting items of one kind from the project.
 * Each typed query puts a single CrossReferenceTypes name in an array and passes a lambda to the
 * shared aggregation helper. That helper asks the project item finder for every item that can
 * supply cross references, runs the lambda on each one and joins the results. Only the open
 * generic query skips the project items and goes straight to the cross-reference service. Both
 * dependencies are lazy wrappers, and their Value is read only inside queries, never in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Common
{
    internal sealed class CrossReferenceQueryService : ICrossReferenceQueryService
    {
        private readonly Core.Api.Utilities.ILazy<Core.Api.CrossReference.ICrossReferenceService> serviceLazy;

        private readonly Core.Api.Utilities.ILazy<IProjectItemFinder> projectItemFinder;

        private IEnumerable<ISymbolCrossReferenceItem> GetSymbols()
        {
            return GetReferences(cris => cris.GetReferences<ISymbolCrossReferenceItem>(new[] { CrossReferenceTypes.Symbol.ToString() }));
        }

        private IEnumerable<ICrossReferenceItem> GetExpressions()
        {
            return GetReferences(cris => cris.GetReferences<ICrossReferenceItem>(new[] { CrossReferenceTypes.Expression.ToString() }));
        }

        private IEnumerable<ICrossReferenceItem> GetFonts()
        {
            return GetReferences(cris => cris.GetReferences<ICrossReferenceItem>(new[] { CrossReferenceTypes.Font.ToString() }));
        }

        private IEnumerable<ITextLibraryCrossReferenceItem> GetTextLibraries()
        {
            return GetReferences(cris => cris.GetReferences<ITextLibraryCrossReferenceItem>(new[] { CrossReferenceTypes.TextLibrary.ToString() }));
        }

        /// <summary>
        /// The list always holds CncObject and OpcDataItem. DefaultOpcDataItem is added only when
        /// the flag is true, which is the default, so passing false asks each source for two type
        /// names instead of three.
        /// </summary>
        private IEnumerable<ICrossReferenceItem> GetDataItems(bool evenWithoutRuntimeSettings = true)
        {
            List<string> l = new List<string>();
            l.Add(CrossReferenceTypes.CncObject.ToString());
            l.Add(CrossReferenceTypes.OpcDataItem.ToString());
            if (evenWithoutRuntimeSettings)
            {
                l.Add(CrossReferenceTypes.DefaultOpcDataItem.ToString());
            }

            return GetReferences<ICrossReferenceItem>(cris => cris.GetReferences<ICrossReferenceItem>(l.ToArray()));
        }

        /// <summary>
        /// Unlike the other queries, this overload does not walk the project items. It hands the
        /// caller's type names unchanged to the cross-reference service.
        /// </summary>
        private IEnumerable<T> GetReferences<T>(string[] types) where T : class, ICrossReferenceItem
        {
            return serviceLazy.Value.GetReferences<T>(types);
        }

        private IEnumerable<IObjectCrossReferenceItem> GetObjects()
        {
            return GetReferences(cris => cris.GetReferences<IObjectCrossReferenceItem>(new[] { CrossReferenceTypes.Object.ToString() }));
        }


        /// <summary>
        /// Collects results eagerly into a new list, so each call scans the project again and
        /// returns a snapshot. Results keep the finder's item order, duplicates across sources are
        /// kept, and the list is empty when no source exists.
        /// </summary>
        private IEnumerable<TResult> GetReferences<TResult>(Func<ICrossReferenceItemSource, IEnumerable<TResult>> getReferencesFunc) where TResult : ICrossReferenceItem
        {
            List<TResult> list = new List<TResult>();
            // The predicate already limits the finder to sources, but the cast inside the loop
            // still needs its own type test.
            IProjectItem[] projectItems = projectItemFinder.Value.GetProjectItems((IProjectItem pi) => pi is ICrossReferenceItemSource);
            IProjectItem[] array = projectItems;
            foreach (IProjectItem item in array)
            {
                // Re-testing gives a typed variable for the callback, and any item that is not a
                // source is skipped rather than cast.
                if (!(item is ICrossReferenceItemSource source))
                {
                    continue;
                }

                IEnumerable<TResult> enumerable = getReferencesFunc(source);
                list.AddRange(enumerable);
            }

            return list;
        }

        private IEnumerable<IAlarmViewerCrossReferenceItem> GetAlarmViewers()
        {
            return GetReferences(cridrs => cridrs.GetReferences<IAlarmViewerCrossReferenceItem>(new[] { CrossReferenceTypes.AlarmViewer.ToString() }));
        }

        private IEnumerable<IActionCrossReferenceItem> GetScreenAliasInstanceReferences()
        {
            return GetReferences(cris => cris.GetReferences<IActionCrossReferenceItem>(new[] { CrossReferenceTypes.ScreenAliasInstance.ToString() }));
        }

        public CrossReferenceQueryService(Core.Api.Utilities.ILazy<Core.Api.CrossReference.ICrossReferenceService> serviceLazy, Core.Api.Utilities.ILazy<IProjectItemFinder> projectItemFinder)
        {
            // Null dependencies are rejected here, so query methods can read Value without a null
            // check.
            Assert.IsNotNull(serviceLazy);
            Assert.IsNotNull(projectItemFinder);
            this.projectItemFinder = projectItemFinder;
            this.serviceLazy = serviceLazy;
        }

        IEnumerable<ISymbolCrossReferenceItem> ICrossReferenceQueryService.GetSymbols()
        {
            return GetSymbols();
        }

        IEnumerable<ICrossReferenceItem> ICrossReferenceQueryService.GetExpressions()
        {
            return GetExpressions();
        }

        IEnumerable<ICrossReferenceItem> ICrossReferenceQueryService.GetFonts()
        {
            return GetFonts();
        }

        IEnumerable<ICrossReferenceItem> ICrossReferenceQueryService.GetDataItems(bool evenWithoutRuntimeSettings)
        {
            return GetDataItems(evenWithoutRuntimeSettings);
        }

        IEnumerable<IObjectCrossReferenceItem> ICrossReferenceQueryService.GetObjects()
        {
            return GetObjects();
        }

        IEnumerable<IAlarmViewerCrossReferenceItem> ICrossReferenceQueryService.GetAlarmViewers()
        {
            return GetAlarmViewers();
        }

        IEnumerable<IActionCrossReferenceItem> ICrossReferenceQueryService.GetScreenAliasInstanceReferences()
        {
            return GetScreenAliasInstanceReferences();
        }

        IEnumerable<ITextLibraryCrossReferenceItem> ICrossReferenceQueryService.GetTextLibraries()
        {
            return GetTextLibraries();
        }

        /// <summary>
        /// Because of params, callers can list type names one by one. Whatever array results, even
        /// an empty one, is forwarded as is.
        /// </summary>
        IEnumerable<T> ICrossReferenceQueryService.GetReferences<T>(params string[] crossReferenceTypes)
        {
            return GetReferences<T>(crossReferenceTypes);
        }
    }
}
