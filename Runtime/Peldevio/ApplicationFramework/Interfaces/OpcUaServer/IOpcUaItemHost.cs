namespace Peldevio.ApplicationFramework.Interfaces.OpcUaServer
{
    /// <summary>
    /// The host of the OPC UA server: it is started and stopped, takes the tags to publish, and calls
    /// back into <see cref="OpcUaServerRoot"/> for their values.
    /// </summary>
    public interface IOpcUaItemHost
    {
        IOpcUaServerRootComponent OpcUaServerRoot { set; }

        uint GetNextHandle();

        bool Start();

        bool Subscribe(string name);

        bool Connect();

        bool Stop();

        bool Unsubscribe(string name);

        bool Browse(string name);

        bool ReadBatch(string[] names, int[] handles, nint data, uint[] types, string[] labels, string[] extras, uint count);

        bool WriteBatch(int[] handles, uint count, nint values, short[] flags, int option, int[] results);
    }
}
