/*
 * Names an OPC server and holds its URL, both settable.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IOPCServer
    {
        string Name { get; set; }
        string Url { get; set; }        
    }
}
