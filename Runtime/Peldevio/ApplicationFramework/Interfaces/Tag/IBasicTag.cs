using System;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces.Tag
{
    /// <summary>
    /// This interface defines any properties or events that need to be exposed that are not global and reactive.
    /// Ultimately, this interface is implemented by tags that only need to exist within the context of a controller.
    /// </summary>
    public interface IBasicTag : 
        ITag, 
        IValue,
        IConnectableTag,
        ITagActions
    {
        /// <summary>
        /// This event is fired when a tag's value changes in a passive manner.
        /// </summary>
        new event EventHandler<ValueChangedEventArgs> ValueChangePassive;

        /// <summary>
        /// This event is fired when a tag's setpoint value changes from either a passive or active source.
        /// </summary>
        new event EventHandler<ValueChangedEventArgs> SetpointValueChange;

        /// <summary>
        /// The access right of the tag.
        /// </summary>
        AccessRights AccessRight { get; }

        /// <summary>
        /// TRUE if the inheriting tag of this interface is supposed to be attached to a device/data source and updates its value no matter if there is an active client reading its value. FALSE if the tag updates its value only if a client other than the PeldevioRuntime and the diagnostic viewer is asking for the value.
        /// </summary>
        bool AlwaysActive { get; set; }

        /// <summary>
        /// If the DataType is set to 'CBinaryDataTag' or 'CANY', the global data type node is used.  
        /// If the DataType property is set to any other value, the DataType node is used.        
        /// </summary>
        BEDATATYPE GlobalDataTypeOrDataTypeIfDefault { get; }

        /// <summary>
        /// Short description of the signal. Primarily used in the tag export/import for communication with external systems.
        /// </summary>
        string Description { get; set; }
        
        /// <summary>
        /// Local id of the controller.  
        /// Enumeration of a tag in the controller. Uniquely used for internal synchronization between PeldevioRuntime, PeldevioDeviceManager and PeldevioScriptManager.
        /// Valid ID's range from 0-32767. ID=-1 if tag not set. 
        /// </summary>
        int SynchId { get; set; }

        /// <summary>
        /// Value update rate in seconds. Defines the speed the value is actively being refreshed.
        /// </summary>
        int UpdateRate { get; }

        /// <summary>
        /// If this flag is set, the value of the connected data item is not updated. 
        /// In addition, the value is not written when offline is set to TRUE.       
        /// </summary>
        bool Offline { get; set; }

        /// <summary>
        /// This property contains the initial value of the attribute.  
        /// Applicable for direct access to CE script interface, or through unmanaged code.
        /// </summary>
        VariantValue InitialValue { get; }
    }
}
