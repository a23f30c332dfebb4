/*
 * A single UpdateClients call with no arguments and no result.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IUpdateDataItemClients
    {
        void UpdateClients();
    }
}
