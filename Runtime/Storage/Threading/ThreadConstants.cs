/*
 * Holds a single shared string constant naming the thread priority scope.
 */
namespace Storage.Threading
{
    public static class ThreadConstants
    {
        public const string ThreadPriorityScope = "ThreadPriority";
    }
}
