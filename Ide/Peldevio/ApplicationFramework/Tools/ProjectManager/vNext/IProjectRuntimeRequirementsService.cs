/*
 * Builds the environment requirements object for a project.
 */
using System.Dynamic;
using Peldevio.ApplicationFramework.Tools.vNext;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    internal interface IProjectRuntimeRequirementsService
    {
        ProjectEnvironmentRequirements BuildRequirements();
    }
}
