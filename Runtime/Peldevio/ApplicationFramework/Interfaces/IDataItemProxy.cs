namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.ComponentModel;

    using Peldevio.ApplicationFramework.Interop.DataSource;
    using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

    /// <summary>
    /// Contains a data item from either a Runtime DataSource or Alarm Server.  
    /// </summary>
    public interface IDataItemProxy : INotifyPropertyChanged, IDataItemProxySignature
    {
        /// <summary>
        /// Gets or sets the fully qualified name of the DataItemProxy.
        /// </summary>
        string FullName { get; set; }

        /// <summary>
        /// Gets or sets the current value of the DataItemProxy.
        /// </summary>
        /// <remarks>
        /// This property supports arrays. This means if the add dialog contains a 'Number of points' 
        /// other than '1', you can use this property as an indexer.
        /// (e.g. proxy.Values[0] = 5; // value(0) = 5 )
        /// <para>
        /// If you just write 'proxy.Value = 5' or 'number = proxy.Value', the value assignment will work
        /// for only the first point(index 0). Therefore, if the add dialog specifies '2' to be a size of 
        /// a new data item, and doesn't use this property with indexer, you will under-access from 
        /// the data item. And also, if you use this property without indexer, you will over-access
        /// from data item.
        /// </para>
        /// </remarks>
        object Value { get; set; }
        /// <summary>
        /// Every element of an array tag; Value covers only index 0.
        /// </summary>
        VariantValue[] Values { get; set; }
        /// <summary>
        /// addConnectedClients controls whether this connection counts as a client using the proxy.
        /// </summary>
        void Connect(bool addConnectedClients);
        /// <summary>
        /// Call once for each Connect.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Data type as seen by the driver.
        /// </summary>
        BEDATATYPE DataType { get; }
        /// <summary>
        /// The .NET type that matches DataType.
        /// </summary>
        Type Type { get; }
        /// <summary>
        /// Source behind the proxy, either a data source gateway item or an alarm item.
        /// </summary>
        IDataItemProxySource DataItem { get; }
    }
}
