/*
 * Reports one metadata entry for a data logger to the cross-reference analyzer. The entry holds
 * the logger's role name and a single detail giving how many log items it has. Any other kind of
 * target adds nothing, and the setCrossReference callback is never called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.CrossReference
{
    class DataLoggerMetadataFinder:DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature analyzer, 
            object target, 
            Action<TTarget, string, TSource> setCrossReference)
        {
            // The pattern match does two things: it skips every target that is not a DataLogger,
            // and it binds the typed variable used below.
            if (!(target is DataLogger dataLogger))
                return;

            analyzer.AddReference(new DesignerProjectItemMetadata
            {
                ItemName = DataLoggerMetadataResources.RoleName_DataLoggerItem,
                Details = new List<DesignerProjectItemMetadataDetail>
                {
                    new DesignerProjectItemMetadataDetail(DataLoggerMetadataResources.DetailLabel_MetadataItems, ((ICollection<ILogItem>)dataLogger.LogItems).Count.ToString())      
                }
            });
        }
    }
}
