namespace Peldevio.ApplicationFramework.Threading
{
    /// <summary>
    /// Thread constants
    /// </summary>
    public static class ThreadConstants
    {
        /// <summary>
        /// The identification to indicate the scope is thread priority scope. It's requested when 
        /// the codes in the action are performed with different thread priority.
        /// </summary>
        public const string ThreadPriorityScope = "ThreadPriority";
    }
}
