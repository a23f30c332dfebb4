using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Opc.Da;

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

        ///<summary>
        /// Gets the tagname of the selected tagname in a Direct controller selection window or OpcController selection window depending
        /// on the selected brand. The selected window will then provide also the tag name.
        /// </summary>
        string GetOpcServerDataItemByBrowse(IDataSourceContainer dataSourceContainer, string currentItemName);
        /// <summary>
        /// This overload takes an owner window handle, so the browse dialog is parented to that
        /// window; the other overload takes no owner.
        /// </summary>
        string GetOpcServerDataItemByBrowse(IDataSourceContainer dataSourceContainer, string currentItemName, IntPtr owner);

        /// <summary>
        /// Gets a list of tag names from the selected controller
        /// </summary>
        IList<string> GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer);
        /// <summary>
        /// Owner-window variant of the multi-item browse; it returns the list of selected tag
        /// names.
        /// </summary>
        IList<string> GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, IntPtr owner);

        /// <summary>
        /// Returns one property collection per item identifier, read from the given connected OPC
        /// DA server.
        /// </summary>
        ItemPropertyCollection[] GetDataTypeProperties(Opc.ItemIdentifier[] itemIdentifiers, Opc.Da.IServer opcServer);

        /// <summary>
        /// This overload checks by tag id against the server, while the overload taking an
        /// ItemProperty checks a property that has already been read.
        /// </summary>
        bool IsTypeSupported(string tagItemID, Opc.Da.IServer opcServer);

        bool IsTypeSupported(Opc.Da.ItemProperty itemProperty);

        /// <summary>
        /// Returns an OPC DA server that is already connected at the given URL.
        /// </summary>
        Opc.Da.IServer CreateConnectedOpcServer(string opcRootUrl);

        /// <summary>
        /// When InitializeService is running in the background (spawned from Peldevio.Ide.exe)
        /// we want to be able to explicit run InitializeService when the user actually wants
        /// to change the used controller.
        /// </summary>
        void Init();
    }
}
