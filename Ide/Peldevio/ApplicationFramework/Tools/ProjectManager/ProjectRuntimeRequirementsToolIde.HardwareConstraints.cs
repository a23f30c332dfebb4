using System.Runtime.InteropServices;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal sealed partial class ProjectRuntimeRequirementsToolIde
    {
        /// <summary>
        /// The processor the project is built for: x86 for the X86 target platform, x64 for every
        /// other (the same choice the assembly version check makes for the runtime folder).
        /// </summary>
        private void SetHardwareConstraints(ProjectEnvironmentRequirements requirements)
        {
            requirements.HardwareEnvironmentConstraints.Architecture =
                _targetService.Value.GetCurrentTargetPlatform() == TargetPlatform.X86
                    ? Architecture.X86
                    : Architecture.X64;
        }
    }
}
