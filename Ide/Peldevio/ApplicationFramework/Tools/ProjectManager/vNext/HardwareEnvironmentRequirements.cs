/*
 * Holds the hardware needs of a built project: CPU architecture, memory, minimum display
 * resolution and rotation.
 */
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    internal sealed class HardwareEnvironmentRequirements
    {
        public Architecture Architecture { get; set; }
        public int MemoryRequired { get; set; }
        /// <summary>
        /// Starts as a fresh instance, so callers can fill its fields without a null check.
        /// </summary>
        public DisplayResolution MinimumResolution { get; set; } = new DisplayResolution();
        public DisplayRotation DisplayRotation { get; set; }
        public bool HasRestMinimumResolutionFlags { get; set; }
    }
}
