/*
 * Adds one metadata entry for a message library, made of its name and two details: the group count
 * and the total number of messages across all groups. Targets that are not a MessageLibrary add
 * nothing, and actionToPerform is not used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary.CrossReference
{
    internal class TextLibraryMetadataFinder : DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            var myTarget = target as MessageLibrary;

            if (myTarget == null)
            {
                return;
            }

            // With two groups holding 3 and 5 messages the details read "2" and "8"; an empty
            // library gives "0" and "0".
            storageContainer.AddReference(new DesignerProjectItemMetadata
            {
                ItemName = TextLibraryConstants.TextLibraryNameString, 
                Details = new List<DesignerProjectItemMetadataDetail>
                        {
                            new DesignerProjectItemMetadataDetail(TextLibraryConstants.GroupCountLabelString, myTarget.Groups.Count.ToString()),

                            // Count the number of messages (text items) in all groups
                            new DesignerProjectItemMetadataDetail(TextLibraryConstants.TotalCountLabelString, myTarget.Groups.Sum(group => group.Messages.Count).ToString())
                        }
            });
        }
    }
}
