namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.ComponentModel.Composition;
    using Core.Api.RuntimeControl;
    using Peldevio.ApplicationFramework.RuntimeControl;
    using Peldevio.ApplicationFramework.Tools.ProjectSupport;

    /// <summary>
    /// Implementation of the <see cref="IRuntimeToolProvider"/> interface.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class ProjectToolProvider : RuntimeToolBase<ProjectTool>
    {
    }
}
