/*
 * Supplies cross-reference metadata for the global controller. The finder adds one entry with poll
 * group intervals and one with the number of global data items set up for data exchange. The
 * provider is exported through MEF and registers the finder under the data optimization title.
 * Targets that are not a global controller produce no references.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.CrossReference
{
    // Inside the namespace, so the namespace Peldevio.ApplicationFramework.Resources does not hide the alias.
    using Resources = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;
    internal class DataItemMetadataFinder : DesignerProjectItemMetadataFinder
    {
        /// <summary>
        /// Adds the poll group entry first and the asset browser entry second.
        /// </summary>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature references, object target, Action<TTarget, string, TSource> createTargetLink)
        {
            var globalController = target as IGlobalController;
            if (globalController is null)
            {
                return;
            }

            if (globalController is null)
            {
                return;
            }

            // Each detail reads a fixed index of PollGroups, so the collection needs at least 36
            // entries. Each interval is shown as its ToString text.
            references.AddReference(new DesignerProjectItemMetadata
            {
                ItemName = Resources.PollGroups,
                Details = new System.Collections.Generic.List<DesignerProjectItemMetadataDetail> {
                    new DesignerProjectItemMetadataDetail(Resources.PollGroups_Group1Interval, globalController.PollGroups[0].Interval.ToString()),
                    new DesignerProjectItemMetadataDetail(Resources.PollGroups_Group2Interval, globalController.PollGroups[1].Interval.ToString()),
                    new DesignerProjectItemMetadataDetail(Resources.PollGroups_Group8Interval, globalController.PollGroups[4].Interval.ToString()),
                    new DesignerProjectItemMetadataDetail(Resources.PollGroups_Group64Interval, globalController.PollGroups[34].Interval.ToString()),
                    new DesignerProjectItemMetadataDetail(Resources.PollGroups_Group65Interval, globalController.PollGroups[35].Interval.ToString())
                }
            });

            // Only entries of DataItemBases that implement IGlobalDataItem and have
            // IsSetupForDataExchange set are counted, since OfType skips other item types. A
            // controller with no such items shows "0".
            references.AddReference(new DesignerProjectItemMetadata
            {
                ItemName = Resources.AssetBrowser,
                Details = new System.Collections.Generic.List<DesignerProjectItemMetadataDetail>
                {
                    new DesignerProjectItemMetadataDetail(Resources.AssetBrowserCachedReads, globalController.DataItemBases.OfType<IGlobalDataItem>().Where(x => x.IsSetupForDataExchange).Count().ToString()),
                }
            });
        }
    }

    /// <summary>
    /// The export lets MEF discover the provider as an ICrossReferenceProvider, and the base class
    /// receives the finder type and the display title.
    /// </summary>
    [Export(typeof(ICrossReferenceProvider))]
    internal class DataItemMetadataProvider : DesignerProjectItemMetadataProvider<DataItemMetadataFinder>
    {
        public DataItemMetadataProvider() : base(Resources.Title_DataOptimization)
        {
        }
    }
}
