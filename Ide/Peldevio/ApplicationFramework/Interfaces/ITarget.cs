using Peldevio.ApplicationFramework.Attributes;
using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for targets
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// Identifies the target, as used by ITargetService.SetCurrentTarget.
        /// </summary>
        TargetEnum ID { get; }

        /// <summary>
        /// The name shown for the target.
        /// </summary>
        string Name { get; }

        /// <summary> Gets the Project File Name associated with this target </summary>
        string ProjectFileName { get; }
    }
}
