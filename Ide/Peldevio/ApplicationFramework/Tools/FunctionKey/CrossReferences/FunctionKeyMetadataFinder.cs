/*
 * Reports cross-reference metadata for the function key configuration. When the inspected target
 * is a FunctionKeyManager, it adds one entry named "function key" to the container, with a single
 * "Assignment" detail that holds an XPath-style query over the designer's component tree; any
 * other target adds nothing.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey.CrossReferences
{
    internal class FunctionKeyMetadataFinder : DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, Action<TTarget, string, TSource> messageAction)
        {
            // The as-cast gives null both for a null target and for a target of another type, and
            // either case returns before the container is touched.
            var functionKeyManager = target as FunctionKeyManager;
            if (functionKeyManager == null)
            {
                return;
            }

            container.AddReference(new DesignerProjectItemMetadata
            {
                ItemName = "function key",
                Details = new List<DesignerProjectItemMetadataDetail>
                {
                    new DesignerProjectItemMetadataDetail("Assignment",
                    	@"/Root/Component[@type='FunctionKeyManager']/Component[@type='FunctionKey' and Property='ScreenName="" and Property='ScreenTypeName="" and Property='ChooseTypeName="" and SubComponent[@type='FunctionKeyType']")
                }
            });
        }
    }
}
