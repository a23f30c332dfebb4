using Peldevio.ApplicationFramework.Attributes;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Raises PropertyChanged when the current target changes.
    /// </summary>
    public interface ITargetService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current target info for the selected target.
        /// </summary>
        /// <value>The selected <see cref="ITargetInfo"/>.</value>
        ITargetInfo CurrentTargetInfo { get; }

        /// <summary>
        /// Gets the current <see cref="ITarget"/>.
        /// </summary>
        ITarget CurrentTarget { get;  set; }

        /// <summary>
        /// Gets the TargetEnum for the current target.
        /// </summary>
        /// <returns>The <see cref="TargetEnum"/>.</returns>
        TargetEnum GetCurrentTarget();

        /// <summary>
        /// Sets the target to the current target based on the targetenum.
        /// </summary>
        /// <param name="selectedTarget"> The <see cref="TargetEnum"/></param>
        void SetCurrentTarget(TargetEnum target);

        /// <summary>
        /// Gets an array of the available <see cref="ITarget"/> objects.
        /// </summary>
        ITarget[] Targets { get; }
    }
}
