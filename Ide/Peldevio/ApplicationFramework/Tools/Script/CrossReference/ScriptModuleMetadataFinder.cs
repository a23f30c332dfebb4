using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Peldevio.ApplicationFramework.Tools.ScriptModule;

namespace Peldevio.ApplicationFramework.Tools.Script.CrossReference
{
    /// <summary>
    /// ScriptModuleMetadataFinder
    /// </summary>
    class ScriptModuleMetadataFinder : DesignerProjectItemMetadataFinder
    {
        private readonly ILazy<IProjectManager> projectManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptModuleMetadataFinder" /> class.
        /// </summary>
        public ScriptModuleMetadataFinder()
        {
            projectManager = ServiceContainerCF.GetServiceLazy<IProjectManager>();
        }

        /// <summary>
        /// Find any references in the given end points for the specified Target.
        /// </summary>
        /// <typeparam name="TTarget">The Target Type.</typeparam>
        /// <typeparam name="TSource">The Source Type.</typeparam>
        /// <param name="container">The reference result container which stores the found references.</param>
        /// <param name="target">The target to find reference for.</param>
        /// <param name="targetConverter">The target converter for the given Target type. Used when returning references.</param>
        public override void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature container,
            object target,
            Action<TTarget, string, TSource> targetConverter)
        {
            // Targets that are not script modules are ignored, so this finder adds nothing for
            // other item types.
            var scriptModuleTarget = target as ScriptModule.ScriptModule;

            if (scriptModuleTarget == null)
            {
                return;
            }

            // Each script module gives one reference whose detail pairs its handle id with its
            // file name relative to the project folder.
            var reference = new DesignerProjectItemMetadata
            {
                ItemName = "Script module",
                Details = new List<DesignerProjectItemMetadataDetail> { new DesignerProjectItemMetadataDetail(target.ScriptModuleHandleId(), target.ScriptModuleRelativeFileName(projectManager.Value.Project.FolderPath).ToString()) }
            };
            container.AddReference(reference);
        }
    }
}
