using System;
using System.Collections.Generic;
using Opc.Da;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The OPC DA part of the controller manager: tag browsing on a classic OPC server and OPC type
    /// support.
    /// </summary>
    public interface IControllerManagerServiceOpcDa
    {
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
        /// Gets the items selected from the controller, one or several as multiSelect says.
        /// </summary>
        IList<IOpcItem> GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, bool multiSelect);
        /// <summary>
        /// Owner-window variant of the multi-item browse; it returns the selected items.
        /// </summary>
        IList<IOpcItem> GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, IntPtr owner);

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

        bool IsTypeSupported(ItemProperty itemProperty);

        /// <summary>
        /// Returns an OPC DA server that is already connected at the given URL.
        /// </summary>
        Opc.Da.IServer CreateConnectedOpcServer(string opcRootUrl);
    }
}
