using System;
using System.Diagnostics.CodeAnalysis;

namespace Peldevio.ApplicationFramework.Common.Extensions.System
{
    /// <summary>
    /// Action Extension
    /// </summary>
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0001:AllMembersMustBeDocumented", Justification = "Reviewed.")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0100:AdvancedNamingRules", Justification = "Reviewed. Strings should be used.")]
    public static class ActionExtensions
    {
        /// <summary>
        /// Return a wrapped  image of the input action that can be called only once.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="threadSafe"> </param>
        public static Action Once(this Action action, bool threadSafe = false)
        {
            // The parameterless action is adapted to Action<object> so both overloads share one
            // once-only flag; the argument is ignored.
            Action<object> actionWithArgument = _ => action();
            actionWithArgument = actionWithArgument.Once(threadSafe);
            return () => actionWithArgument(null);
        }

        /// <summary>
        /// Return a wrapped  image of the input action that can be called only once.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="threadSafe"> </param>
        public static Action<T> Once<T>(this Action<T> action, bool threadSafe = false)
        {
            // The flag is captured by the closure, so every wrapper returned by a call has its own
            // flag, and calling Once twice on the same action gives two independent wrappers.
            bool yeahSureHaveBeenRun = false;
            Func<bool> runOnce = () =>
            {
                if (!yeahSureHaveBeenRun)
                {
                    // The flag is set before the action runs, so if the action throws it is still
                    // never run again.
                    yeahSureHaveBeenRun = true;

                    return true;
                }

                return false;
            };

            // Without threadSafe, two threads calling at the same time can both see the flag unset
            // and both run the action. With it, only the flag check is locked; the action itself
            // runs outside the lock.
            runOnce = threadSafe ? runOnce.ThreadSafe() : runOnce;

            return arg =>
            {
                if (runOnce())
                {
                    action(arg);
                }
            };
        }

        private static Func<T0> ThreadSafe<T0>(this Func<T0> f)
        {
            // One lock object per wrapper, so separate wrappers never block each other.
            object threadLock = new object();
            return () =>
            {
                lock (threadLock)
                {
                    var result = f();
                    return result;
                }
            };
        }
    }
}
