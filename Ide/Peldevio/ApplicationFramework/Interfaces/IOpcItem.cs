using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An item chosen in the OPC browse: its item name on the server and its data type.
    /// </summary>
    public interface IOpcItem
    {
        string Name { get; }

        BEDATATYPE Type { get; }
    }
}
