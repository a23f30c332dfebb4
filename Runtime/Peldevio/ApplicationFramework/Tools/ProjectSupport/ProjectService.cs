using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectSupport
{
    public class ProjectService : IProjectService, IDisposable
    {
        // ProjectTool disposes its service when it stops; the service holds nothing to release
        public void Dispose()
        {
        }

        void IProjectService.Close()
        {
            PeldevioApplication.Exit();
        }
    }
}
