using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Raises PropertyChanged so bindings can follow changes such as EmailDeviceExists.
    /// </summary>
    public interface IEmailService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        Type Type { get; }

        /// <summary>
        /// Determines if the <see cref="IEmailService" /> is of the specified deviceType.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        bool IsOfEmailDeviceType(Type deviceType);

        /// <summary>
        /// Settable, so the owner can update it as an email device is added or removed. Listeners
        /// are expected to learn of this through PropertyChanged.
        /// </summary>
        bool EmailDeviceExists { get; set; }
    }
}
