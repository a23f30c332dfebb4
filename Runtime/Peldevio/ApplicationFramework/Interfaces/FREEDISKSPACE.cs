/*
 * Holds three unsigned 64-bit byte counts for a disk's free and total space.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct FREEDISKSPACE
    {
        public ulong FreeBytesAvailableToCaller;
        public ulong TotalNumberOfBytes;
        public ulong TotalNumberOfFreeBytes;
    }
}
