/*
 * Total and free size of a store, held as two uints.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct STORE_INFORMATION
    {
        public uint dwStoreSize;
        public uint dwFreeSize;
    }
}
