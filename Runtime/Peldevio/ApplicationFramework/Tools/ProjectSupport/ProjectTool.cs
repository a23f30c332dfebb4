/*
 * Tool that owns one ProjectService. It registers the service as IProjectService before base
 * registration, and disposes it on Stop before the base stop runs.
 */
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.ProjectSupport
{
    public class ProjectTool : ToolBase
    {
        private readonly IProjectService _projectService;

       
        public ProjectTool()
        {
            Name = "ProjectTool";
            _projectService = new ProjectService();
        }

        protected override void RegisterServices()
        {
            RegisterService<IProjectService>(_projectService);
            base.RegisterServices();
        }

        protected override void Stop()
        {
            ((IDisposable)_projectService).Dispose();
            base.Stop();
        }

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            // Returns the same single DLL name whatever source path, file name or target platform
            // is given.
            return new[] { "ProjectTool.dll" };
        }
    }
}
