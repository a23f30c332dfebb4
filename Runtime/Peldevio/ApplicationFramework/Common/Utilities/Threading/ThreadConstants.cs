namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    /// <summary>
    /// Constants related to threads.
    /// </summary>
    public static class ThreadConstants
    {
        /// <summary>
        /// Constant for auditing the scope that thread priorities cover.
        /// </summary>
        public const string ThreadPriorityScope = "ThreadPriority";
    }
}
