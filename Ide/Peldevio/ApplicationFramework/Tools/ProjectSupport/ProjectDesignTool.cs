namespace Peldevio.ApplicationFramework.Tools.ProjectSupport
{
    using System.ComponentModel.Composition;

    using Core.Api.Feature;
    using Core.Api.Tools;

    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.ProjectSupport.Features;

    /// <summary>
    /// This tool registers the actions of the project service.
    /// </summary>
    [Export(typeof(ITool))]
    public class ProjectDesignTool : ToolBaseIde
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectDesignTool"/> class.
        /// </summary>
        public ProjectDesignTool()
        {
            // The name is the tool's namespace string; changing it changes the identity under
            // which the tool is known.
            this.Name = "Peldevio.ApplicationFramework.Tools.ProjectSupport";
        }

        /// <summary>
        /// Initializes this tool.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // Runs after base.Init so the action service is reached once the base tool is set up;
            // it exposes IProjectService members as project actions.
            this.GetService<IActionService>().AddActionTypeFromTool(typeof(IProjectService));
        }

        /// <summary>
        /// Registers the feature access for the ProjectSupport tool.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            // Base registrations come first; this adds the close-application action feature,
            // created with true.
            RegisterFeatureAccess(new CloseApplicationActionFeature(true));
        }
    }
}
