/*
 * Restricts which designers can be added when a headless project is opened. After the tool's
 * feature access is registered, it listens to ProjectOpened. For a project flagged IsHeadless, it
 * registers every designer whose metadata reports no headless support as non-addable through the
 * type list service.
 */
using System.Linq;
using Core.Api.DI;
using Core.Api.Tools;
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.TypeList;

namespace Peldevio.ApplicationFramework.Tools.Headless
{
    [PeldevioTool, UsedImplicitly]
    [DependentUpon(typeof(ProjectManager.ProjectManager), typeof(TypeListTool))]
    public class HeadlessToolIde : ToolBaseIde
    {
        private readonly Core.Api.Utilities.ILazy<IProjectManager> m_ProjectManager;
        private readonly Core.Api.Utilities.ILazy<ITypeListService> m_TypeListService;

        public HeadlessToolIde() : this(GetServiceLazy<IProjectManager>(), GetServiceLazy<ITypeListService>()) {}

        public HeadlessToolIde(Core.Api.Utilities.ILazy<IProjectManager> projectManager, Core.Api.Utilities.ILazy<ITypeListService> typeListService)
        {
            m_ProjectManager = projectManager;
            m_TypeListService = typeListService;
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // From here on, each ProjectOpened event reruns the designer filtering in
            // OnProjectOpened.
            m_ProjectManager.Value.ProjectOpened += OnProjectOpened;
        }

        private void OnProjectOpened(object sender, System.EventArgs e)
        {
            // The Where query is deferred: the designer list is only fetched and filtered inside
            // the foreach, so a non-headless project never enumerates it.
            var designers = m_TypeListService.Value.GetDesigners().Where(designer => designer.Metadata.SupportsHeadless == false);
            // The project is read from the sender, which must be an IProjectManager or the cast
            // throws.
            if (((IProjectManager)sender).Project.IsHeadless) 
            { 
                foreach (var designer in designers)
                {
                    m_TypeListService.Value.RegisterNonAddableDesignerType(designer.Type);
                }
            }
        }
    }
} 
