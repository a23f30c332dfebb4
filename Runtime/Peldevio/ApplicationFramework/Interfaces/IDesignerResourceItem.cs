namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The definition of the protocol for a Designer Resource Item.
    /// </summary>
    public interface IDesignerResourceItem : IResourceItem
    {
        /// <summary>
        /// Gets or sets the name of the device this item belongs to.
        /// </summary>
        /// <value>The name of the device this item belongs to.</value>
        /// <remarks>This references a name in the resource table.</remarks>
        string DesignerName { get; set;  }

        /// <summary>
        /// For internal use only!
        /// </summary>
        string ObjectName { get; set; }

        /// <summary>
        /// For internal use only!
        /// </summary>
        string PropertyName { get; set; }

        /// <summary>
        /// Gets the fully qualified name of this instance.
        /// </summary>
        /// <remarks>This follows the Peldevio citadel string format.  For example 'localhostdatasource.localhost.switch9'.</remarks>
        string FullName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Text that is displayed colored in the Data 
        /// Ticket area of the Designer.
        /// </summary>
        string DisplayText { get; }
    }
} 
