using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enum representing the type of distributors
    /// </summary>
    public enum DistributorType
    {
        /// <summary>
        /// Channels through which an alarm can be distributed.
        /// </summary>
        SMS,
        Email,
        Printer,

        /// <summary>
        /// The names the distributor settings dialog gives them.
        /// </summary>
        Mail = Email,
        Print = Printer,
        SMTP = SMS
    }
}
