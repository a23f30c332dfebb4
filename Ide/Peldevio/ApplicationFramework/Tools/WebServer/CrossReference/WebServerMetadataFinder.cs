/*
 * Supplies cross-reference metadata for web server root components. FindReferences returns at once
 * unless the target is a WebServerRootComponent. For a root component it adds one
 * DesignerProjectItemMetadata entry to the container, with a fixed item name and a single fixed
 * name/value detail.
 */
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Core.Api.CrossReference;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.WebServer.CrossReference
{
    class WebServerMetadataFinder : DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, Action<TTarget, string, TSource> onCrossReferenceMatch)
        {
            // The as cast gives null both for a null target and for a target of another type, so
            // both cases add no reference.
            var root = target as WebServerRootComponent;
            if (root == null)
            {
                return;
            }

            container.AddReference(new DesignerProjectItemMetadata
            {
                ItemName = "WebServer Root",
                Details = new List<DesignerProjectItemMetadataDetail>()
                {
                    new DesignerProjectItemMetadataDetail("Metadata Name","Metadata Value")
                },
            });
        }
    }
}
