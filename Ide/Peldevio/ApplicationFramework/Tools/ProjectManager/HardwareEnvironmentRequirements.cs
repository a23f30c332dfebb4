using Architecture = System.Runtime.InteropServices.Architecture;
using DisplayResolution = Userland.Packaging.Metadata.DisplayResolution;
using DisplayRotation = Userland.Packaging.Metadata.Types.DisplayRotation;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal sealed class HardwareEnvironmentRequirements
    {
        /// <summary>
        /// Uses the runtime processor architecture enum, unlike the string Architecture in
        /// SoftwareEnvironmentRequirements.
        /// </summary>
        public Architecture Architecture { get; set; }

        public int MainMemory { get; set; }

        /// <summary>
        /// Initialised to an instance so DisplayResolution is never null unless a caller sets it
        /// so.
        /// </summary>
        public DisplayResolution DisplayResolution { get; set; } = new DisplayResolution();

        public DisplayRotation DisplayRotation { get; set; }
        public bool RelayOutput { get; set; }

        /// <summary>
        /// Whether the project needs an SD card on the panel; copied into the manifest.
        /// </summary>
        public bool SdCard { get; set; }

        /// <summary>
        /// The panel brand the project is made for; copied into the manifest.
        /// </summary>
        public string BrandId { get; set; }
    }
}
