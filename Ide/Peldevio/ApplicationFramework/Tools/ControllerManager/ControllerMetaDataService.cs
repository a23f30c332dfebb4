using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// Used to store the metadata for one ControllerManager
    /// </summary>
    public class ControllerMetaDataService : IControllerMetaDataService
    {
        /// <summary>
        /// Set from the project path each time the project manager raises TargetInfoSet. Null until
        /// then.
        /// </summary>
        public string InitialPath { get; set; }
    }
}
