using System.Collections.Generic;
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Implementers of this interface should encapsulate a unique way of determining when an IDesignerProjectItem should be unloaded
    /// out of memory because to many loaded designers is hurting performance of the project.
    /// </summary>
    public interface IUnloadStrategy
    {
        /// <summary>
        /// Minimum amount of loaded designers allowed before the unload strategy will unload a designer from memroy.
        /// </summary>
        int MinimumLoadedDesigners { get; }

        /// <summary>
        /// List of loaded designers.
        /// </summary>
        List<IDesignerProjectItem> LoadedDesignersList { get; set; }

        /// <summary>
        /// Implementers of this inteface nned to encapsulate code to determine if one or more loaded designers should be unloaded automatically.
        /// </summary>
        /// <returns></returns>
        bool ShouldUnload();
    }
}
