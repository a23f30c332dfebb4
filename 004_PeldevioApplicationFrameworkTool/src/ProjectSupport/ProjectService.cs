using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectSupport
{
    public class ProjectService : IProjectService
    {
        void IProjectService.Close()
        {
            PeldevioApplication.Exit();
        }
    }
}
