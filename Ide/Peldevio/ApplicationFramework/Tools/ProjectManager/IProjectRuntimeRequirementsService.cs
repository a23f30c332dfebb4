/*
 * Returns the project's environment requirements as one ProjectEnvironmentRequirements value.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal interface IProjectRuntimeRequirementsService
    {
        ProjectEnvironmentRequirements GetProjectEnvironmentRequirements();
    }
}
