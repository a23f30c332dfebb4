/*
 * Two screen designer cross-reference providers. The abstract generic provider accepts a signature
 * only when the base provider accepts it and the current project target's Id equals the platform
 * given to its constructor. The exported trend viewer provider reports its category name and
 * registers an XML storage mapping for trend viewer items.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    internal abstract class TargetDepenedentScreenDesignerCrossReferenceProvider<T> : ScreenDesignerCrossReferenceProvider<T> where T : ICrossReferenceFinder, new()
    {
        /// <summary>
        /// The target service is resolved lazily, so the current target is read on each support
        /// check rather than fixed at construction.
        /// </summary>
        readonly ILazy<ITargetService> crossReferenceFinderProvider;
        readonly TargetPlatform target;
        protected TargetDepenedentScreenDesignerCrossReferenceProvider(ILazy<ITargetService> toolGetter, TargetPlatform target)
        {
            Assert.IsNotNull(toolGetter,"toolGetter");
            this.crossReferenceFinderProvider = toolGetter;
            this.target = target;
        }
        protected override bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature signature)
        {
            // The target service is only touched after the base check passes, so rejected
            // signatures never resolve it.
            if (base.SupportsCreatingFinderFor(signature)) return crossReferenceFinderProvider.Value.CurrentTarget.Id == this.target;
            return false;
        }
    }
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class TrendViewerDesignerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<TrendViewerCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            // The category is the enum member's name as a string.
            get { return CrossReferenceTypes.TrendViewer.ToString(); }
        }
        IEnumerable<System.Type> GetTypes()
        {
            yield return typeof(TrendViewerCrossReferenceItem);
        }
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            // Builds one mapping per type yielded by GetTypes, which is one mapping for the single
            // item type.
            get { return from type in GetTypes() select new XmlStorageMapping(type); }
        }
    }
}
