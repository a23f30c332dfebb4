using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    ///     This event class is used to notify modules that the target
    ///     has been changed.
    /// </summary>
    public class TargetChangedEvent
    {
        //Empty class. Only used as the key of the event.
    }

    /// <summary>
    ///     The event args for the <see cref="TargetChangedEvent" />.
    /// </summary>
    public class TargetChangedEventArgs
    {
        /// <summary>
        ///     Construct a new <see cref="TargetChangedEventArgs" />.
        /// </summary>
        /// <param name="targetInfo">The target that was selected.</param>
        public TargetChangedEventArgs(ITarget targetInfo)
        {
            // The target is stored as given, and no null check is made, so handlers must tolerate
            // a null TargetInfo.
            TargetInfo = targetInfo;
        }

        /// <summary>
        ///     Gets the target.
        /// </summary>
        public ITarget TargetInfo { get; private set; }
    }
}
