/*
 * Exposes as cross-reference item sources every project item that implements
 * ICrossReferenceItemSource, found through the project-item finder.
 */
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Common
{
   [Export(typeof(ICrossReferenceItemSourceProvider))]
   internal sealed class ProjectItemCrossReferenceItemSourceProvider : ICrossReferenceItemSourceProvider
   {
      IEnumerable<ICrossReferenceItemSource> ICrossReferenceItemSourceProvider.GetItemSources()
      {
         // The finder is looked up on every call, not cached.
         var projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();
         // The predicate and OfType test the same interface; OfType also types the result, which
         // stays a deferred sequence.
         return projectItemFinder.GetProjectItems(p => p is ICrossReferenceItemSource).OfType<ICrossReferenceItemSource>();
      }
   }
}
