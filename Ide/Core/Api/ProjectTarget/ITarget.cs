using Core.Api.Platform;

namespace Core.Api.ProjectTarget
{
    /// <summary>
    /// Identifies a build target by platform and optional platform version.
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// The Id for the project. 
        /// This can be used to lookup the actual full project path.
        /// </summary>
        TargetPlatform Id { get; }

        /// <summary>
        /// PlatformVersion for the project.  
        /// May be absent (in which case PlatformVersion.None is returned)
        /// </summary>
        TargetPlatformVersion PlatformVersion { get; }

        /// <summary>
        /// Name of this project target.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Project file name of this project target.
        /// </summary>
        string ProjectFileName { get; }
    }
}
