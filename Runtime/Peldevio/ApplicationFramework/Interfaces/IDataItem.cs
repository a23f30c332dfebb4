using System;
using System.Runtime.InteropServices;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Exposed to COM as a dual interface, so both late-bound (IDispatch) and vtable callers can
    /// reach it; the GUID identifies it to COM and must stay fixed for existing clients.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("92A6D37E-8466-11d7-BB97-0002A555A627")]
    public interface IDataItem : IDataItemBase
    {
        /// <summary>
        /// The container that owns this item and through which reads, writes and activation reach
        /// the driver.
        /// </summary>
        IDataSourceContainer DataSourceContainer { get; set; }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Read-only here; it names the controller that owns the item.
        /// </summary>
        string ControllerName { get; }

        /// <summary>
        /// Hides the same-named member of IDataItemBase, so implementations must keep both in step.
        /// </summary>
        string DataTypeFriendlyName { get; set; }

        /// <summary>
        /// Address of the item in the controller.
        /// </summary>
        string ItemID { get; set; }

        /// <summary>
        /// Read-only view of activation; activation is changed through ActiveState.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// True once the driver has accepted the item.
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Returns the value as the item would accept it for writing.
        /// </summary>
        object ValidateValue(object value);

        /// <summary>
        /// Gets or sets the be data item cookie.
        /// </summary>
        /// <value>The be data item cookie.</value>
        int BeDataItemCookie { get; set; }

        /// <summary>
        /// Quality of the current value, kept alongside the value itself.
        /// </summary>
        DataQuality Quality { get; set; }

        /// <summary>
        /// Requested activation state, as passed to the data source's SetActive.
        /// </summary>
        BEACTIVETYPE ActiveState { get; set; }

        /// <summary>
        /// Update rate, as passed to the data source's SetUpdateRate.
        /// </summary>
        int UpdateRate { get; set; }

        /// <summary>
        /// Set to suppress repeated change events for the same value.
        /// </summary>
        bool PreventDuplicateEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data item is set to Offline or not.  
        /// Note: The underlying DataSource may be in an error state and try to set the point offline.
        /// Therefore, if the DataSource has the point set to Offline, this property may not reflect reality".
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [offline]; otherwise, <c>false</c>.
        /// </value>
        bool Offline { get; set; }

        /// <summary>
        /// Raises SetpointValueChange, not the ordinary value-change events.
        /// </summary>
        void SetSetpointValue(VariantValue value);

        /// <summary>
        /// Sets value and quality together without raising change events.
        /// </summary>
        void SetValueSilent(object value, DataQuality quality);

        /// <summary>
        /// Writes the value even if it equals the current one.
        /// </summary>
        void SetValueForced(VariantValue newValue);

        /// <summary>
        /// Marks the quality unknown without changing the value.
        /// </summary>
        void SetQualityToUnknown();

        /// <summary>
        /// Reads the value from the controller now.
        /// </summary>
        void Read();

        /// <summary>
        /// Queues a read inside a batch started on the container; it has no effect until the batch
        /// is committed.
        /// </summary>
        void BatchRead();

        /// <summary>
        /// Queues a write inside a batch; the result says only whether it was queued.
        /// </summary>
        bool BatchWrite(object value);

        /// <summary>
        /// Raised by SetSetpointValue.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> SetpointValueChange;
    }
}
