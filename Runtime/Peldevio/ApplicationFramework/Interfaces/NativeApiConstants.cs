/*
 * Two message queue option bits, plus INFINITE, the all-ones uint that Win32 waits treat as no
 * timeout.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public static class NativeApiConstants
    {
        public const uint MSGQUEUE_NOPRECOMMIT = 1;
        public const uint MSGQUEUE_ALLOW_BROKEN  = 0x00000002;
        public const uint INFINITE = 0xFFFFFFFF;
    }
}
