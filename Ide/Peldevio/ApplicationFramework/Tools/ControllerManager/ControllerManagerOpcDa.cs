using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Opc;
using OpcCom;
using Opc.Da;
using Server=Opc.Da.Server;
using ItemIdentifier=Opc.ItemIdentifier;
using Peldevio.ApplicationFramework.Controls.ControllerManager;
using Peldevio.ApplicationFramework.Tools.ControllerManager;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// Implements the OPC DA part of the controller manager: it connects to servers, lists
    /// installed servers, opens the tag browse dialog and checks whether tag data types are
    /// supported.
    /// </summary>
    public class ControllerManagerOpcDa : ControllerManager, IControllerManagerServiceOpcDa
    {
        #region Member Variables

        /// <summary>
        /// default browse level in OPC
        /// </summary>
        private const int DEFAULT_BROWSE_LEVEL = 1;

        #endregion

        #region Public methods and static methods

        /// <summary>
        /// Establishes a connection to an OPC server.
        /// </summary>
        /// <param name="opcRootUrl">The opc hive.</param>
        /// <returns>the created IServer object, or null if the connection fails</returns>
        protected virtual Opc.Da.Server CreateConnectedOpcServer(string opcRootUrl)
        {
            Opc.URL url = new Opc.URL(opcRootUrl);

            Server opcServer = new Server(new OpcCom.Factory(), url);

            try
            {
                // Connect failures are logged and turned into a null return, so callers must check
                // for null instead of catching exceptions.
                opcServer.Connect();
            }
            catch(Exception ex)
            {
                m_Log.Error(string.Format(TextsIde.ConnectToOPCServerOnComputerFailedMessage, opcRootUrl, ex.Message), ex);
                opcServer = null;
            }

            return opcServer;
        }
        
        /// <summary>
        /// Returns the installed OPC servers. The servers are enumerated with the DA 2.0 specification;
        /// if that fails, the DA 1.0 specification is tried.
        /// 
        /// <seealso cref="Opc">
        /// <seealso cref="Opc.Da.BrowseElement">
        /// <seealso cref="Opc.Da.IServer">
        /// <seealso cref="Opc.Da.Server">
        /// </summary>
        /// <returns>a list with OPC server items</returns>
        protected override IList<IOPCServer> GetListOfInstalledOPCServersInternal(string node)
        {
            List<IOPCServer> opcServerList = new List<IOPCServer>();
            OpcCom.ServerEnumerator opcServerEnumerator = new OpcCom.ServerEnumerator();
            Opc.Specification baseSpecification = Opc.Specification.COM_DA_20;
            // Only the specification ID of the DA 2.0 base is kept. The description is replaced by
            // a fixed string, so the enumerator's filter depends on the ID alone.
            Opc.Specification opcSpecification = new Opc.Specification(baseSpecification.ID, "207");
            try
            {
                Opc.Server[] opcServers = null;
                try 
                {
                    // The enumeration is tried first with DA 2.0. Any exception here falls through
                    // to a single DA 1.0 retry.
                    opcServers = opcServerEnumerator.GetAvailableServers(opcSpecification, node, null);
                }
                catch(Exception ex)
                {
                    m_Log.Error("Error in GetAvailableServers", ex);
                    baseSpecification = Opc.Specification.COM_DA_10;
                    opcSpecification = new Opc.Specification(baseSpecification.ID, "207");
                    // If this retry also throws, the outer catch turns the failure into an
                    // ArgumentException with a localized message.
                    opcServers = opcServerEnumerator.GetAvailableServers(opcSpecification, node, null);
                }

                if (opcServers == null) 
                    return opcServerList;
                            
                for (int i = 0; i < opcServers.Length; i++)
                {
                    // A server with exactly this name gets a suffix, which changes the name stored
                    // in the returned OPCServer. The comparison is ordinal and case-sensitive.
                    if (opcServers[i].Name.CompareTo(".Net Sample Server")==0)
                        opcServers[i].Name += " Test DA";

                    // Every entry records the node it was found on, so a later connection targets
                    // the same computer.
                    opcServerList.Add(new OPCServer(opcServers[i].Name, node));
                }
            }
            catch (Exception ex)
            {
                m_Log.Error("Error in GetAvailableServers (second try)", ex);
                throw new ArgumentException(string.Format(TextsIde.UnableToBrowseOpcServerErrorMessage, ex.Message), ex);
            }

            return opcServerList;
        }

        /// <summary>
        /// Browse OPC Server for variablenames
        /// </summary>
        /// <param name="dataSourceContainer">DataSourceContainer when user call OPC Browse Dialog</param>
        /// <param name="currentItemName">current name to pre-select in browse dialog</param>
        /// <returns>selected ItemName or string.Empty</returns>
        protected virtual string GetOpcServerDataItemByBrowse(IDataSourceContainer dataSourceContainer, string currentItemName)
        {
            // Single-select browse. Only the first selected item counts, and cancelling gives
            // String.Empty rather than null.
            IList<IOpcItem> items = GetOpcServerDataItems(TextsIde.SelectTagFromExternalOPCServer, false, dataSourceContainer, currentItemName, IntPtr.Zero);
            if (items.Count == 0) return String.Empty;
            return items[0].Name;
        }

        /// <summary>
        /// Browse OPC Server for variablenames
        /// </summary>
        /// <param name="dataSourceContainer">DataSourceContainer when user call OPC Browse Dialog</param>
        /// <param name="currentItemName">current name to pre-select in browse dialog</param>
        /// <param name="owner">Window Handle of Settings Dialog</param>
        /// <returns>selected ItemName or String.Empty</returns>
        protected virtual string GetOpcServerDataItemByBrowse(IDataSourceContainer dataSourceContainer, string currentItemName, IntPtr owner)
        {
            IList<IOpcItem> items = GetOpcServerDataItems(TextsIde.SelectTagFromExternalOPCServer, false, dataSourceContainer, currentItemName, owner);
            if (items.Count == 0) return String.Empty;
            return items[0].Name;
        }

        /// <summary>
        /// Browse OPC Server for variablenames
        /// </summary>
        /// <param name="multiSelect">true: user can select one or more items. false: users can select only one item</param>
        /// <param name="dataSourceContainer">DataSourceContainer when user call OPC Browse Dialog</param>
        /// <returns> Selected OPC items </returns>
        protected virtual IList<IOpcItem> GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, bool multiSelect)
        {
            // A null preselection means that nothing is highlighted when the dialog opens.
            return GetOpcServerDataItems(TextsIde.SelectTagsFromExternalOPCServer, multiSelect, dataSourceContainer, null, IntPtr.Zero);
        }

        /// <summary>
        /// Browse OPC Server for variablenames
        /// </summary>
        /// <param name="dataSourceContainer">DataSourceContainer when user call OPC Browse Dialog</param>
        /// <param name="owner">Window Handle of Settings Dialog</param>
        /// <returns> Selected OPC items </returns>
        protected virtual IList<IOpcItem> GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, IntPtr owner)
        {
            // The owner overload always opens the dialog in multi-select mode.
            return GetOpcServerDataItems(TextsIde.SelectTagsFromExternalOPCServer, true, dataSourceContainer, null, owner);
        }

        /// <summary>
        /// creates one ItemPropertyCollection for each item
        /// </summary>
        /// <param name="itemIdentifiers">Item Identifier of the tags to get the properties</param>
        /// <param name="opcServer">the OPC server object</param> 
        /// <returns>a list with ItemPropertyCollections</returns>
        protected virtual Opc.Da.ItemPropertyCollection[] GetDataTypeProperties(Opc.ItemIdentifier[] itemIdentifiers, Opc.Da.IServer opcServer)
        {
            // Property ID 1 is passed here as the item's data type property, and IsTypeSupported
            // reads its value as a Type.
            Opc.Da.PropertyID propertyId = new Opc.Da.PropertyID(1);
            return GetDataTypeProperties(itemIdentifiers, propertyId, opcServer);
        }

        /// <summary>
        /// Gets the data type property, and compare it to several supported types
        /// </summary>
        /// <param name="tagItemID">short name of the item, just the name through an OPC</param>
        /// <param name="opcServer">the opc server</param>
        /// <returns>true if the data type property matches on of different cases</returns>
        protected virtual bool IsTypeSupported(string tagItemID, Opc.Da.IServer opcServer)
        {
            ItemIdentifier[] itemIdentifiers;
            Opc.Da.ItemPropertyCollection[] properties;

            ItemIdentifier itemIdentifier = new ItemIdentifier(tagItemID);

            itemIdentifiers = new ItemIdentifier[]{itemIdentifier};

            // get the data type property
            properties = GetDataTypeProperties(itemIdentifiers, opcServer);

            // check if we got a valid return
            if(properties.Length == 0)
                return false;

            Opc.Da.ItemPropertyCollection propertyCollection;
            propertyCollection = properties[0];

            // check if we got a valid return
            if(propertyCollection.Count == 0)
                return false;

            Opc.Da.ItemProperty itemProperty;
            itemProperty = propertyCollection[0];

            return IsTypeSupported(itemProperty);
        }

        /// <summary>
        /// determines whether a given item property's data type is supported or not
        /// </summary>
        /// <param name="itemProperty">the given item property to be compared for supported types</param>
        /// <returns>true if the data type property matches on of different supported types</returns>
        protected virtual bool IsTypeSupported(Opc.Da.ItemProperty itemProperty)
        {
            // The property value is expected to be a System.Type. Any other value, including null,
            // becomes null through the "as" cast.
            Type itemPropertyType = itemProperty.Value as Type; // get the type from its value of itemProperty
            if(itemPropertyType == null)
            {
                // This can be an error in the opc server. If so, we decide to accept it anyway.
                return true;
            }

            return IsTypeSupported(itemPropertyType); // return true if the type is supported
        }
        #endregion

        #region Private methods and static methods

        /// <summary>
        /// Gets the uri from the data source container
        /// </summary>
        /// <param name="dataSourceContainer">the containter used to get the uri</param>
        /// <returns>the uri</returns>
        private static Uri GetUriFromDataSourceContainer(IDataSourceContainer dataSourceContainer)
        {
            string computerName = dataSourceContainer.Node;

            // Leading UNC or URL slashes are stripped. For example, "\\PLC01" becomes "PLC01".
            computerName = computerName.Replace(@"\\", String.Empty).Replace(@"//", String.Empty);

            // We MUST NOT replace '.' / '..' with the name of the local computer.

            if(string.IsNullOrEmpty(computerName))
                computerName = System.Net.Dns.GetHostName();

            // The net.tcp scheme is used only to build a Uri. CreateItemFilter reads nothing but
            // the host from it.
            var uriBuilder = new UriBuilder(Uri.UriSchemeNetTcp, computerName);

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Gets the data type properties based on a given property id.
        /// </summary>
        /// <param name="itemIdentifiers">the item identifiers, used to get the properties</param>
        /// <param name="propertyId">the property Id that decides which properties are returned</param>
        /// <param name="opcServer">the OP server is used to get the properties</param>
        /// <returns>an array of ItemPropertyCollections from the getproperties</returns>
        private Opc.Da.ItemPropertyCollection[] GetDataTypeProperties(Opc.ItemIdentifier[] itemIdentifiers, Opc.Da.PropertyID propertyId, Opc.Da.IServer opcServer)
        {
            // Get properties. The last parameter is true, so the property values are returned as well
            Opc.Da.PropertyID[] propertyIds;
            propertyIds = new Opc.Da.PropertyID[]{propertyId};

            // Passing true asks the server to return the property values too, which
            // IsTypeSupported needs.
            return opcServer.GetProperties(itemIdentifiers, propertyIds, true); // get the properties using toe OPC server
        }

        /// <summary>
        /// determines whether a type is supported or not
        /// </summary>
        /// <param name="type">the type to be determined whether it'supported or not</param>
        /// <returns>true if the type is supported. False otherwise</returns>
        private bool IsTypeSupported(Type type)
        {
            // Decimal, any array type and byte are rejected. Every other type, including sbyte and
            // object, is accepted.
            if (type == typeof(decimal))
                return false;

            if (typeof(Array).IsAssignableFrom(type))
                return false;

            if (type == typeof(byte))
                return false;

            return true; // if none of the conditions are false, we can accept this type, while returning true
        }

        /// <summary>
        /// Core implementation of the OPC browse.
        /// </summary>
        /// <param name="title">text to show in the title</param>
        /// <param name="multiSelect">Indicates whether multi select mode should be activated or not</param>
        /// <param name="dataSourceContainer">provides data source path and server information</param>
        /// <param name="initiallySelectedName">The name of the initially selected element, is ignored when null or empty</param>
        /// <param name="owner">the window handle of the owner. Use IntPtr.Zero to make it a main window or use an existing window. </param>
        /// <returns>the collection of selected items or the an empty collection if none is selected.</returns>
        private IList<IOpcItem> GetOpcServerDataItems(string title, bool multiSelect, IDataSourceContainer dataSourceContainer, string initiallySelectedName, IntPtr owner)
        {
            var uri = GetUriFromDataSourceContainer(dataSourceContainer);
            var itemFilter = CreateItemFilter(uri, dataSourceContainer);

            OpcBrowseDialogWindow w = new OpcBrowseDialogWindow(itemFilter);
            // With no handle, the dialog is owned by the application's main window. Otherwise the
            // Win32 handle is set as its owner, so it stays modal to that window.
            if (owner == IntPtr.Zero)
            {
                w.MakeMainWindowOwner();
            }
            else
            {
                var helper = new WindowInteropHelper(w) { Owner = owner };
            }
            w.Title = title;
            
            w.MultiSelect = multiSelect;
            // ShowDialog blocks until the window closes. A null or false result means the user
            // cancelled.
            bool? result = w.ShowDialog();

            // After just closing the window, we get false
            if (!result.HasValue || !result.Value)
                return new IOpcItem[0]; // result was not true, we directly return an empty array

            // if we have any selected items, return them, otherwise return empty array
            return (w.SelectedItemNames.Any()) ? w.SelectedItemNames : new IOpcItem[0];
        }

        /// <summary>
        /// Creates the filter for the different connections to OPC server.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <param name="dataSourceContainer">The data source container.</param>
        /// <returns>the created filter</returns>
        private string CreateItemFilter(Uri uri, IDataSourceContainer dataSourceContainer)
        {
            // The filter has the form "host|server". For example, "PLC01|My.Server.1".
            return String.Format("{0}|{1}", uri.DnsSafeHost, dataSourceContainer.ServerName);
        }

        #endregion

        #region IControllerManagerServiceOpcDa Members

        /// <summary>
        /// Explicit interface members only forward to the protected virtual methods, so overrides
        /// in subclasses also apply to calls made through the interface.
        /// </summary>
        string IControllerManagerServiceOpcDa.GetOpcServerDataItemByBrowse(IDataSourceContainer dataSourceContainer, string currentItemName)
        {
            return GetOpcServerDataItemByBrowse(dataSourceContainer, currentItemName);
        }

        string IControllerManagerServiceOpcDa.GetOpcServerDataItemByBrowse(IDataSourceContainer dataSourceContainer, string currentItemName, IntPtr owner)
        {
            return GetOpcServerDataItemByBrowse(dataSourceContainer, currentItemName, owner);
        }

        IList<IOpcItem> IControllerManagerServiceOpcDa.GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, bool multiSelect)
        {
            return GetOpcServerDataItemsByBrowse(dataSourceContainer, multiSelect);
        }

        IList<IOpcItem> IControllerManagerServiceOpcDa.GetOpcServerDataItemsByBrowse(IDataSourceContainer dataSourceContainer, IntPtr owner)
        {
            return GetOpcServerDataItemsByBrowse(dataSourceContainer, owner);
        }

        ItemPropertyCollection[] IControllerManagerServiceOpcDa.GetDataTypeProperties(ItemIdentifier[] itemIdentifiers, Opc.Da.IServer opcServer)
        {
            return GetDataTypeProperties(itemIdentifiers, opcServer);
        }

        bool IControllerManagerServiceOpcDa.IsTypeSupported(string tagItemID, Opc.Da.IServer opcServer)
        {
            return IsTypeSupported(tagItemID, opcServer);
        }

        bool IControllerManagerServiceOpcDa.IsTypeSupported(ItemProperty itemProperty)
        {
            return IsTypeSupported(itemProperty);
        }

        Opc.Da.IServer IControllerManagerServiceOpcDa.CreateConnectedOpcServer(string opcRootUrl)
        {
            return CreateConnectedOpcServer(opcRootUrl);
        }
        #endregion

    }
}
