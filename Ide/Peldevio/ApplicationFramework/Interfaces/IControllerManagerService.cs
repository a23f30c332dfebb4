using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// IDE extension of the controller manager covering brand and protocol lookup, OPC server
    /// discovery, tag browsing and OPC type support.
    /// </summary>
    public interface IControllerManagerService : IControllerManagerServiceCF
    {
        /// <summary>
        /// Get all IControllers from the currently loaded assemblies
        /// </summary>
        /// <returns>A list of instances of all the let in the current assembly</returns>
        IList<IController> GetControllers();

        /// <summary>
        /// Controllers are filtered by the given terminal, so the result can change when the
        /// terminal changes.
        /// </summary>
        ObservableCollection<IControllerBrand> GetControllerBrandAndTargetCollection(ITerminal terminal);

        /// <summary>
        /// The protocol list is returned already sorted, so callers should not sort it again.
        /// </summary>
        IList<IControllerProtocol> GetSortedProtocolListForBrandAndTarget(string brandName, ITerminal terminal);

        /// <summary>
        /// node names the machine whose installed OPC servers are listed.
        /// </summary>
        IList<IOPCServer> GetListOfInstalledOPCServers(string node);

        /// <summary>
        /// progId is the OPC server program identifier, and the image is looked up from it.
        /// </summary>
        ImageSource GetBrandImageFromProgID(string progId);

        /// <summary>
        /// Looks up the protocol for a server program identifier, limited to what the terminal
        /// supports.
        /// </summary>
        IControllerProtocol GetControllersProtocol(string progId, ITerminal terminal);

        /// <summary>
        /// When InitializeService is running in the background (spawned from Peldevio.Ide.exe)
        /// we want to be able to explicit run InitializeService when the user actually wants
        /// to change the used controller.
        /// </summary>
        void Init();

        /// <summary>
        /// Browses for the controllers on the calling thread and returns when the lists are ready.
        /// </summary>
        void Initialize();

        /// <summary>
        /// The driver compatible with the controller's initialization string, or null when none is.
        /// </summary>
        string GetCompatibleGde(string initializationString);
    }
}
