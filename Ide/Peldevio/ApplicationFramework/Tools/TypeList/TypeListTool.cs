using System;
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.FileBlacklist;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Settings;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
    /// <summary>
    /// Exported through MEF as an ITool; the listed dependencies are meant to be in place before
    /// this tool, and the toolbox tool in turn depends on this one.
    /// </summary>
    [Export(typeof(ITool))]
    [DependentUpon(typeof(ProjectManager.ProjectManager), typeof(BrandToolIde), typeof(FileSettingsDTTool), typeof(FileBlacklistTool))]
    public class TypeListTool: ToolBaseIde
    {
        //=============================================================================
        private readonly ILazy<IProjectManager> projectManager;

        /// <summary>
        /// Held as the concrete type so Init can call Init on it and OnProjectClosed can reach the
        /// clear methods; it stays null until RegisterServices has run.
        /// </summary>
        private TypeListService typeListService; // local reference to registered service as implementation type.

        /// --------------------------------------------------------------------------
        public TypeListTool()
            : this(GetServiceLazy<IProjectManager>())
        {
        }

        /// --------------------------------------------------------------------------
        /// <summary>
        /// This overload lets the caller provide the IProjectManager service lazy reference,
        /// avoiding the static service container access from within this tool's constructor,
        /// which can be helpful in unit testing scenarios.
        /// </summary>
        /// --------------------------------------------------------------------------
        public TypeListTool(ILazy<IProjectManager> projectManager)
        {
            // Only stored here; Value is first read in RegisterFeatureAccess, so the project
            // manager does not have to exist yet when this tool is constructed.
            this.projectManager = projectManager;
        }
        /// --------------------------------------------------------------------------
        protected override void RegisterServices()
        {
            // There can be contained relations between instance types. To handle this, always create the
            // most basic type (base types) first so that their instances are ready to be injectred into
            // the containing types
            typeListService = new TypeListService();
            // Registers the same instance that Init and OnProjectClosed use, so every consumer of
            // ITypeListService sees the state that gets cleared on close.
            RegisterService<ITypeListService>(typeListService);
        }

        /// --------------------------------------------------------------------------
        protected override void Init()
        {
            Name = "TypeList";

            // Relies on RegisterServices having run first, since typeListService is assigned
            // there.
            typeListService.Initialize();

            base.Init();
        }
        /// --------------------------------------------------------------------------
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // Subscribes once per call with no unsubscription, so a second call would clear the
            // caches twice on each close.
            projectManager.Value.ProjectClosed += this.OnProjectClosed;
        }
        /// --------------------------------------------------------------------------
        /// <summary>
        /// TypeListTool sometimes caches Local designer types with the name of a TypeReference that is set to be invisible
        /// by a SectionDesigner during the ProjectOpening process. However, if an issue arises that prevents the Peldevio project 
        /// from opening correctly and a new project is opened, these cached Local types persist and cause issues when loading 
        /// new widgets that have a TypeReference with that same name but are supposed to be visible. This method ensures that 
        /// all previously cached local/non-addable designer types are cleared when a project is closed, no matter whether the project was opened correctly or not.
        /// </summary>
        /// --------------------------------------------------------------------------
        private void OnProjectClosed(object sender, System.EventArgs e)
        {
            // Called through the interface on the registered instance; all three caches are
            // cleared on every close, whether or not the project opened.
            ITypeListService service = typeListService; 
            service.ClearInvisibleDesignerTypes();
            service.ClearNonAddableDesignerTypes();
            service.ClearNonAddableControlTypes();
        }
    }
}
