namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// The definition of the protocol for a DataTrigger.
    /// </summary>
    public interface IDataTrigger : IComponent, IDisposable
    {
        /// <summary>
        /// Gets or sets the name of the trigger.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the DataConnection for this instance.
        /// </summary>
        string DataConnection { get; set; }

        /// <summary>
        /// Gets or sets time period between executions of the trigger.
        /// </summary>
        TimeSpan TimeSpan { get; set; }

        /// <summary>
        /// Gets a list of global data items used by the trigger.
        /// </summary>
        List<IGlobalDataItem> GlobalDataItems { get; } 

        /// <summary>
        /// Gets a value indicating whether this instance is the none.
        /// </summary>
        /// <value><c>true</c> if this instance is the none; otherwise, <c>false</c>.</value>
        bool IsNone { get; }
    }
}
