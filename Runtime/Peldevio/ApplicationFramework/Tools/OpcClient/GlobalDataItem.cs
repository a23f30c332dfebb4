/*
 * Represents a global tag that fronts a list of sub items, each of which can be linked to data
 * items on controllers. The tag keeps the shared settings and pushes scaling, data type,
 * expressions, offline state and activation down to every reachable data item. It also re-raises
 * the sub items' value, quality, on/off, setpoint and access events to its own subscribers. The
 * list's add and delete events drive all wiring: SubItems_ListChanged attaches the tag's handlers
 * as each sub item is added, and SourceItem_ItemDeleting detaches them again. Whether the data
 * items are active is recomputed whenever a tracked subscription changes, when AlwaysActive
 * changes, and at Run. Trigger and poll group are resolved by name from the controller, so the
 * controller must be set before InitTrigger, InitPollGroup or ControllerName are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

#pragma warning disable 649

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// A tag is an array tag when ArraySize is above one. In that case Value, its setter and
    /// DataItems do not reach sub item zero. For a scalar tag, sub item zero carries the value,
    /// internal value, trigger value, initial value and quality flag that the tag reports, so most
    /// accessors throw if the sub item list is empty.
    /// </summary>
    [OverrideInstanceDescriptorOnXmlSerialization]
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.GlobalDataItemTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.AuditTrail.PropertyPages.AuditTrailDescriptionPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "AuditTrailDescriptionPropertyPageTitle")]
    public class GlobalDataItem : DataItemBase, IGlobalDataItem, IValue, IBasicTag, ITag, IAddressDescripted, IConnectableTag, ITagActions, IStartup, IGlobalDataItemData, IGlobalDataItemBase, IDataItemProxySource, IScriptTag, IDataSourceValue
    {
        /// <summary>
        /// Same value that InitializeMembers and the ArraySize serializer default use, so one means
        /// a scalar tag.
        /// </summary>
        public const short DefaultArraySize = 1;
        /// <summary>
        /// Value of SynchId while no id has been given; int.MinValue keeps zero and every ordinary
        /// id distinct from the unassigned state.
        /// </summary>
        public const int   NoIdAssigned     = int.MinValue;

        /// <summary>
        /// Guards the event backing delegates so that changing a handler and the UpdateActiveState
        /// that follows it run as one step.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Owning controller, also returned as Parent; poll groups and triggers are looked up from
        /// it.
        /// </summary>
        private IGlobalController controller;
        /// <summary>
        /// Sub items in array order; index zero serves the scalar value, and each item's position
        /// at insertion is stored into it as its ArrayIndex.
        /// </summary>
        private IExtendedBindingList<IGlobalDataSubItem> globalDataSubItems;
        /// <summary>
        /// Per-controller access rights keyed by controller name, created on first read of the
        /// AccessRights property.
        /// </summary>
        private Dictionary<string, AccessRights> accessRights;
        private IDataTrigger trigger;

        private string description = string.Empty;
        private string triggerName;
        /// <summary>
        /// Resolved poll group, filled lazily by the PollGroup getter once a controller is present;
        /// pollGroupName keeps the name used to find it.
        /// </summary>
        private IPollGroup pollGroup;
        private string pollGroupName;
        private AccessRights accessRight;
        private BEDATATYPE globalDataType;
        private short arraySize;
        private bool nonVolatile;
        private bool alwaysActive;
        private bool isDisposed;
        /// <summary>
        /// True once this tag has added one to the counting service, so the tag adds and removes
        /// its single count at most once each way.
        /// </summary>
        private bool connectedItemsCounted;
        private int synchId = NoIdAssigned;
        /// <summary>
        /// Cached service lookups; a null result is not cached, so a missing counting service is
        /// looked up again on every access.
        /// </summary>
        private IDataItemCountingService dataItemCountingService;
        private IBatchService batchService;
        /// <summary>
        /// Controllers targeted by batch writes, computed on the first Values write and then
        /// reused; later changes to access rights or sub items do not recompute it.
        /// </summary>
        private IEnumerable<IDataSourceContainer> writableControllersInUse;
        /// <summary>
        /// Backing delegates for the custom event accessors below; which of these are non-null
        /// decides IsConnectionNeeded and so the data items' active state.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> qualityChanged;
        private EventHandler<ValueChangedEventArgs> valueChanged;
        private EventHandler<ValueChangedEventArgs> passiveValueChanged;
        private EventHandler<ValueChangedEventArgs> setpointChanged;
        private EventHandler<ValueChangedEventArgs> errorValueChanged;
        private EventHandler<ValueChangedEventArgs> notThreadSafeValueChanged;
        private EventHandler valueOff;
        private EventHandler valueOn;
        private EventHandler accessDeniedEvent;

        /// <summary>
        /// Adds one empty sub item so that index zero exists for Value, InitialValue,
        /// PreventDuplicateEvents and the other accessors that read GlobalDataSubItems[0].
        /// </summary>
        public GlobalDataItem()
        {
            InitializeMembers();
            // InitializeMembers must run first: it attaches SubItems_ListChanged, which wires this
            // sub item as the list raises ItemAdded.
            GlobalDataSubItems.Add(new GlobalDataSubItem());
        }

        /// <summary>
        /// Unlike the parameterless constructor, this chain adds no sub item, so sub items must be
        /// supplied, for example through Initialize, before any index-zero accessor is used.
        /// </summary>
        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, short arraySize)
            : base(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail)
        {
            InitializeMembers();
            // These assignments overwrite the defaults from InitializeMembers, so they must stay
            // after that call.
            this.triggerName = triggerName;
            this.arraySize = arraySize;
        }

        /// <summary>
        /// Each longer overload forwards to the next shorter one and then sets one more value, so
        /// every chain ends in the base constructor plus InitializeMembers.
        /// </summary>
        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, short arraySize)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, arraySize)
        {
            this.accessRight = accessRight;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, short arraySize)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, arraySize)
        {
            this.pollGroupName = pollGroupName;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, bool alwaysActive, short arraySize)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, pollGroupName, arraySize)
        {
            this.alwaysActive = alwaysActive;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, bool alwaysActive, bool nonVolatile, short arraySize)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, pollGroupName, alwaysActive, arraySize)
        {
            this.nonVolatile = nonVolatile;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, bool alwaysActive, bool nonVolatile, BEDATATYPE globalDataType, short arraySize)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, arraySize)
        {
            // Goes through the property, so a change notification is raised; the sub item loop in
            // the setter finds an empty list in this chain.
            GlobalDataType = globalDataType;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, bool alwaysActive, bool nonVolatile, BEDATATYPE globalDataType, string description, short arraySize)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, globalDataType, arraySize)
        {
            // Set through the property, which raises a change notification only when the text
            // differs from the empty default.
            Description = description;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, bool alwaysActive, bool nonVolatile, BEDATATYPE globalDataType, string description, short arraySize, string readExpression)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, globalDataType, description, arraySize)
        {
            // The override also pushes the expression to the data items of existing sub items;
            // none exist yet in this chain, so only the base value is set.
            ReadExpression = readExpression;
        }

        public GlobalDataItem(string name, BEDATATYPE dataType, short size, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail, string triggerName, AccessRights accessRight, string pollGroupName, bool alwaysActive, bool nonVolatile, BEDATATYPE globalDataType, string description, short arraySize, string readExpression, string writeExpression)
            : this(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail, triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, globalDataType, description, arraySize, readExpression)
        {
            WriteExpression = writeExpression;
        }

        /// <summary>
        /// Shared setup for all constructors: ReadWrite access, the None trigger, empty trigger and
        /// poll group names, scalar array size, and the new sub item list with its add and delete
        /// handlers.
        /// </summary>
        private void InitializeMembers()
        {
            accessRight = Core.Api.DataSource.AccessRights.ReadWrite;
            trigger = DataTrigger.None;
            globalDataSubItems = new ExtendedBindingList<IGlobalDataSubItem>();
            // Must be attached before any sub item is added, or added items would never be wired
            // to this tag.
            globalDataSubItems.ListChanged += SubItems_ListChanged;
            triggerName = string.Empty;
            pollGroupName = string.Empty;
            arraySize = 1;
            // The field already holds ReadWrite from above, so this property call returns early
            // without raising a change.
            AccessRight = Core.Api.DataSource.AccessRights.ReadWrite;
            // Lets the tag detach its handlers from a sub item before the list removes it.
            globalDataSubItems.ItemDeleting += Item_ItemDeleting;
        }

        private IDataItemCountingService DataItemCountingService
        {
            // Looked up once through the safe service lookup and cached; ConnectOrCountDataItems
            // and DisconnectOrStopCountDataItems treat a null service as nothing to count.
            get { return dataItemCountingService ?? (dataItemCountingService = ServiceContainerCF.GetServiceSafe<IDataItemCountingService>()); }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [DefaultValue(NoIdAssigned)]
        public int SynchId
        {
            get => synchId;
            // Raises a change with an empty property name, and only when the id actually differs.
            set
            {
                if (value == synchId)
                {
                    return;
                }
                synchId = value;
                FirePropertyChanged(string.Empty);
            }
        }

        public int UpdateRate
        {
            // Reads the interval of the resolved poll group; with no controller or no poll groups,
            // PollGroup is null and this throws NullReferenceException.
            get { return PollGroup.Interval; }
        }

        public IGlobalDataSubItem this[int index]
        {
            // Plain positional access into the sub item list; an index outside the list throws
            // from the list itself.
            get { return globalDataSubItems[index]; }
        }

        [PeldevioDisplayName("Property_Name")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [SupportMultiEdit(false)]
        public override string Name
        {
            // ReSharper disable once RedundantOverridenMember
            get { return base.Name; }
            // ReSharper disable once RedundantOverridenMember
            set { base.Name = value; }
        }

        protected virtual IGlobalController Controller
        {
            get { return controller; }
            // Setting a different controller also tries to register this tag at the counting
            // service; assigning the same instance again does nothing.
            set
            {
                if (controller == value)
                {
                    return;
                }
                controller = value;
                ConnectOrCountDataItems();
            }
        }

        protected override object Parent
        {
            get { return controller; }
        }

        protected override string ControllerName
        {
            // Throws NullReferenceException while no controller is set.
            get { return Controller.Name; }
        }

        /// <remarks>
        /// Value is hidden in order to break further value-links.<br/>
        /// This is due to the fact that the Value-property would implement the same link as <see cref="GlobalDataSubItems"/>.<br/>
        /// Thus, we receive two subscriptions to one item.
        /// </remarks>
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override VariantValue Value
        {
            get
            {
                // An array tag has no single value, so a zero with Bad quality is returned instead
                // of reading any sub item.
                if (IsArrayTag)
                {
                    return new VariantValue(0, DataQuality.Bad);
                }
                return GlobalDataSubItems[0].Value;
            }
            set
            {
                // Writes to an array tag are dropped without notice; element writes go through
                // Values instead.
                if (IsArrayTag)
                {
                    return;
                }
                GlobalDataSubItems[0].Value = value;
            }
        }

        /// <remarks>
        /// Value is hidden in order to break further value-links.<br/>
        /// This is due to the fact that the Value-property would implement the same link as <see cref="GlobalDataSubItems"/>.<br/>
        /// Thus, we receive two subscriptions to one item.
        /// </remarks>
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual VariantValue[] Values
        {
            get
            {
                // Builds a new array on every read with one entry per sub item in list order, so
                // index i matches the sub item at position i.
                var values = new VariantValue[globalDataSubItems.Count];

                for (int i = 0; i < globalDataSubItems.Count; i++)
                {
                    values[i] = globalDataSubItems[i].Value;
                }
                return values;
            }
            set
            {
                // In the designer the setter does nothing at all, not even a batch start.
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    // Opens one batch over the controllers in use, so all element writes go out
                    // together at BatchCommit.
                    BatchService.BatchStart(this.WritableControllersInUse);
                    // Stops at the shorter of the given array and the sub item list; for example
                    // three values against two sub items write only the first two, and a null
                    // array writes nothing but still opens and commits an empty batch.
                    for (int i = 0; value != null && i < value.Length && i < GlobalDataSubItems.Count; i++)
                    {
                        // Both flags false means neither a forced nor a data exchange write, so
                        // each sub item applies its own access checks.
                        GlobalDataSubItems[i].BatchWrite(value[i], false, false);
                    }
                    BatchService.BatchCommit(this.WritableControllersInUse);
                }
            }
        }

        private IBatchService BatchService
        {
            // Uses the plain GetService lookup, unlike the counting service, and caches the result
            // after the first call.
            get { return batchService ?? (batchService = ServiceContainerCF.GetService<IBatchService> ()); }
        }

        private IEnumerable<IDataSourceContainer> WritableControllersInUse
        {
            // Filled on the first call and then reused. When every AccessRights entry is None, or
            // the dictionary is empty (All returns true for it), all controllers in use are taken;
            // otherwise only the writable ones.
            get
            {
                if (writableControllersInUse != null)
                {
                    return writableControllersInUse;
                }
                if (AccessRights.Values.All(x => x == Core.Api.DataSource.AccessRights.None))
                {
                    writableControllersInUse = BatchService.GetControllersInUse(GlobalDataSubItems.OfType<IConnectableTag>());
                }
                else
                {
                    writableControllersInUse = BatchService.GetWritableControllersInUse(GlobalDataSubItems.OfType<IConnectableTag>());
                }
                return writableControllersInUse;
            }
        }

        protected virtual bool IsInternalVariable
        {
            get
            {
                // A tag is internal when it has no sub item list, no sub items, or a first sub
                // item linked to no data items; later sub items are not considered.
                return globalDataSubItems == null
                    || globalDataSubItems.Count() == 0
                    || globalDataSubItems[0].DataItems.Count == 0;
            }
        }

        protected virtual VariantValue InternalValue
        {
            // Read from sub item zero only; throws when the list is empty.
            get { return globalDataSubItems[0].InternalValue; }
        }

        protected virtual VariantValue TriggerValue
        {
            // Read from sub item zero only; throws when the list is empty.
            get { return globalDataSubItems[0].TriggerValue; }
        }

        [PeldevioDisplayName("Property_Description")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [ForceProjectSerialization]
        public virtual string Description
        {
            get { return description; }
            set
            {
                // Equal text returns early, so no notification fires for a repeated assignment.
                if (description == value)
                {
                    return;
                }
                description = value;
                FirePropertyChanged(string.Empty);
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [ClearOnDeserialization]
        public BindingList<IGlobalDataSubItem> GlobalDataSubItems
        {
            // Hands out the same list instance cast to BindingList, so items added through it
            // still reach SubItems_ListChanged.
            get { return (BindingList<IGlobalDataSubItem>)globalDataSubItems; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ActionHelpId
        {
            // Always an empty string.
            get { return string.Empty; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public BindingList<IDataItem> DataItems
        {
            get
            {
                // Null for array tags, so callers must check before using it; for scalars it is
                // the data item list of sub item zero.
                if (IsArrayTag)
                {
                    return null;
                }
                return GlobalDataSubItems[0].DataItems;
            }
        }

        private bool IsArrayTag
        {
            // Only values above one count; an ArraySize of zero or below is treated as scalar.
            get { return ArraySize > 1; }
        }

        private bool IsArrayTagValid
        {
            // Taken from sub item zero only.
            get { return GlobalDataSubItems[0].IsArrayTagValid; }
        }

        /// <summary>
        /// Key is the name of controller. Value is the access right.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public Dictionary<string, AccessRights> AccessRights
        {
            get
            {
                // Created on first access. In the designer every read also removes entries whose
                // right is None, so in that mode the dictionary holds only controllers with some
                // access.
                if (accessRights == null)
                {
                    accessRights = new Dictionary<string, AccessRights>();
                }
                if (PeldevioDesignerProperties.IsInDesignMode)
                {
                    DeleteAccessRightsCollectionFromDataBase();
                }
                return accessRights;
            }
        }

        private void DeleteAccessRightsCollectionFromDataBase()
        {
            // Keys are copied with ToArray before removal, because removing from a Dictionary
            // while enumerating it throws.
            foreach (var controllerName in accessRights.Where(x => x.Value == Core.Api.DataSource.AccessRights.None).Select(x => x.Key).ToArray())
            {
                accessRights.Remove(controllerName);
            }
        }

        /// <remarks>
        /// Name is hidden in order to break further value-links.<br/>
        /// This is due to the fact that the Value-property would implement the same link as <see cref="Trigger"/>.<br/>
        /// Thus, we receive two subscriptions to one item.
        /// </remarks>
        [PeldevioBrowsable(false)]
        [DefaultValue("Value Change")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        public virtual string TriggerName
        {
            // While a trigger object is set, its name wins over the stored text. InitializeMembers
            // sets trigger to DataTrigger.None, so until another trigger or null is assigned the
            // getter reports that object's name, and the setter only changes the stored text that
            // InitTrigger uses for lookup.
            get { return trigger == null ? triggerName : trigger.Name; }
            set { triggerName = value; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual IDataTrigger Trigger
        {
            get { return trigger; }
            set
            {
                // Assigning the same trigger again returns early; a different one, including null,
                // raises a change with an empty name.
                if (trigger == value)
                {
                    return;
                }
                trigger = value;
                FirePropertyChanged(string.Empty);
            }
        }

        /// <remarks>
        /// Name is hidden in order to break further value-links.<br/>
        /// This is due to the fact that the Value-property would implement the same link as <see cref="PollGroup"/>.<br/>
        /// Thus, we receive two subscriptions to one item.
        /// </remarks>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        [DefaultValue("PollGroup1")]
        public virtual string PollGroupName
        {
            get
            {
                // Reading has a side effect: when a poll group resolves and the stored name is
                // empty or differs from the group's name, the stored name is overwritten. Since
                // PollGroup itself may fall back to the first group, reading the name can bind the
                // tag to that group.
                if (PollGroup != null)
                {
                    if (string.IsNullOrEmpty(pollGroupName)
                        || string.Compare(PollGroup.Name, pollGroupName, StringComparison.Ordinal) != 0)
                    {
                        pollGroupName = PollGroup.Name;
                    }
                }
                // The stored name can be null after a fallback that found no group, so null is
                // turned into an empty string here.
                return pollGroupName ?? string.Empty;
            }
            // Only stores the text; an already resolved poll group stays in place and is not
            // looked up again.
            set { pollGroupName = value; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual IPollGroup PollGroup
        {
            get
            {
                // Resolved lazily, only while nothing is cached and a controller with a poll group
                // collection exists.
                if (pollGroup == null
                    && Controller != null
                    && Controller.PollGroups != null)
                {
                    if (!string.IsNullOrEmpty(pollGroupName))
                    {
                        // Ordinal name match against the stored name; the first match wins if
                        // names repeat.
                        pollGroup = Controller.PollGroups.FirstOrDefault(p => p.Name == pollGroupName);
                    }
                    if (pollGroup == null)
                    {
                        // Falls back to the controller's first poll group. With an empty
                        // collection both the group and the stored name become null, and the
                        // lookup is repeated on the next read.
                        pollGroup = Controller.PollGroups.FirstOrDefault();
                        // Adopting the fallback's name keeps PollGroupName in line with the group
                        // actually used.
                        PollGroupName = pollGroup?.Name;
                    }
                }
                return pollGroup;
            }
            set
            {
                if (pollGroup == value)
                {
                    // Re-setting the same group only refreshes a drifted stored name and raises no
                    // notification.
                    if (pollGroup != null && string.Compare(value.Name, pollGroupName, StringComparison.Ordinal) != 0)
                    {
                        PollGroupName = pollGroup.Name;
                    }
                    return;
                }
                // A new group, or null, stores its name and raises a change with an empty name.
                pollGroup = value;
                PollGroupName = pollGroup?.Name;
                FirePropertyChanged(string.Empty);
            }
        }

        [DefaultValue(true)]
        [PeldevioDescription("Changes the behavior of when ValueChange is triggered.")]
        [PeldevioCategory("Advanced")]
        [PeldevioDisplayName("Property_PreventDuplicateEvents")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public bool PreventDuplicateEvents
        {
            // Read from sub item zero but written to every sub item; sub items added later copy
            // the value from this getter in SubItems_ListChanged.
            get { return GlobalDataSubItems[0].PreventDuplicateEvents; }
            set
            {
                foreach (var subItem in GlobalDataSubItems)
                {
                    subItem.PreventDuplicateEvents = value;
                }
                FirePropertyChanged(string.Empty);
            }
        }

        [PeldevioDisplayName("Property_AlwaysActive")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [ForceProjectSerialization]
        public virtual bool AlwaysActive
        {
            get { return alwaysActive; }
            set
            {
                // Changing the flag recomputes the active state, because AlwaysActive alone makes
                // IsConnectionNeeded true.
                if (alwaysActive == value)
                {
                    return;
                }
                alwaysActive = value;
                UpdateActiveState();
                FirePropertyChanged(nameof(AlwaysActive));
            }
        }

        [PeldevioDisplayName("Property_NonVolatile")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        [DefaultValue(false)]
        public virtual bool NonVolatile
        {
            // Reports true only for internal variables; an external tag with the field set still
            // reads false.
            get { return IsInternalVariable && nonVolatile; }
            set
            {
                if (nonVolatile == value)
                {
                    return;
                }
                //Internal Variables can be converted from non persist to persist and the other way around
                //External Variables can only be converted from persist to non persist
                if (IsInternalVariable || !value)
                {
                    // A rejected change, such as true on a tag whose first sub item has data
                    // items, leaves the field unchanged and raises no notification.
                    nonVolatile = value;
                    FirePropertyChanged(nameof(NonVolatile));
                }
            }
        }

        private bool IsInternalNonVolatile
        {
            // Unlike NonVolatile, returns the stored field without the internal-variable check;
            // exposed to sub items through IGlobalDataItemData.
            get { return nonVolatile; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public VariantValue InitialValue
        {
            // Read from sub item zero but written to every sub item, and no change notification is
            // raised here.
            get { return GlobalDataSubItems[0].InitialValue; }
            set
            {
                foreach (var subDataItem in GlobalDataSubItems)
                {
                    subDataItem.InitialValue = value;
                }
            }
        }

        protected virtual bool IsQualityChanged
        {
            // Both directions use sub item zero only; UpdateInternalVariableValue sets and clears
            // it around one forced update.
            get { return GlobalDataSubItems[0].IsQualityChanged; }
            set { GlobalDataSubItems[0].IsQualityChanged = value; }
        }

        public override short IndexRegisterNumber
        {
            get { return base.IndexRegisterNumber; }

            set
            {
                short indexRegisterNumber = value;

                // Pushed down to the data items only when the number actually changes.
                if (base.IndexRegisterNumber != indexRegisterNumber)
                {
                    base.IndexRegisterNumber = indexRegisterNumber;
                    // FireActionOn applies the assignment to every data item reachable from every
                    // sub item.
                    FireActionOn(dataItem => dataItem.IndexRegisterNumber = indexRegisterNumber);
                }
            }
        }

        [PeldevioDisplayName("Property_Offset")]
        public override double Offset
        {
            get { return base.Offset; }

            set
            {
                // Unlike IndexRegisterNumber and Size, there is no equality check here: every
                // assignment, even of the same value, is pushed to all data items.
                double offset = value;

                base.Offset = offset;
                FireActionOn(dataItem => dataItem.Offset = offset);
            }
        }

        [PeldevioBrowsable(false)]
        [DefaultValue(false)]
        public override bool Offline
        {
            get { return base.Offline; }

            set
            {
                // Every assignment is pushed; ConnectToDataItems also repeats the true case for
                // data items connected later.
                bool offline = value;

                base.Offline = offline;
                FireActionOn(dataItem => dataItem.Offline = offline);
            }
        }

        [PeldevioDisplayName("Property_Gain")]
        public override double Gain
        {
            get { return base.Gain; }

            set
            {
                // Every assignment is pushed to all data items, with no equality check.
                double gain = value;

                base.Gain = gain;
                FireActionOn(dataItem => dataItem.Gain = gain);
            }
        }

		[PeldevioDisplayName("Property_ReadExpression")]
        public override string ReadExpression
        {
            get { return base.ReadExpression; }

            set
            {
                // Stored in the base and pushed to all data items on every assignment.
                string readExpression = value;

                base.ReadExpression = readExpression;
                FireActionOn(dataItem => dataItem.ReadExpression = readExpression);
            }
        }

		[PeldevioDisplayName("Property_WriteExpression")]
		public override string WriteExpression
		{
			get { return base.WriteExpression; }

			set
			{
				// Stored in the base and pushed to all data items on every assignment.
				string writeExpression = value;

				base.WriteExpression = writeExpression;
				FireActionOn(dataItem => dataItem.WriteExpression = writeExpression);
			}
		}

		[PeldevioBrowsable(false)]
        public override short Size
        {
            get { return base.Size; }

            set
            {
                short size = value;

                // Pushed down only when the size differs from the base value.
                if (base.Size != size)
                {
                    base.Size = size;
                    FireActionOn(dataItem => dataItem.Size = size);
                }
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        [DefaultValue((short)1)]
        public short ArraySize
        {
            get { return arraySize; }
            // Only stores the size and notifies; it neither adds nor removes sub items. Changing
            // it from 1 to 2 switches Value and DataItems to array behavior at once.
            set
            {
                if (arraySize == value)
                {
                    return;
                }
                arraySize = value;
                FirePropertyChanged(string.Empty);
            }
        }

        [PeldevioBrowsable(false)]
        public override BEDATATYPE DataType
        {
            get { return base.DataType; }
            set
            {
                var newDataType = value;
                var oldDataType = base.DataType;
                // Data items are changed before the base value. If any step, including the
                // internal value refresh, throws, the base and all data items are set back to the
                // old type and a new Exception is thrown, so callers see a failure rather than a
                // partly applied type.
                try
                {
                    FireActionOn (dataItem => dataItem.DataType = newDataType);
                    base.DataType = newDataType;

                    // GlobalDataType is the same on every pass: when it is anything but NONE the
                    // loop skips all sub items, and when it is NONE each sub item refreshes its
                    // internal value for the new type.
                    foreach (IGlobalDataSubItem item in GlobalDataSubItems)
                    {
                        if (GlobalDataType != BEDATATYPE.NONE)
                        {
                            continue;
                        }

                        item.UpdateInternalValue ();
                    }

                }
                catch (Exception exception)
                {
                    base.DataType = oldDataType;
                    FireActionOn(dataItem => dataItem.DataType = oldDataType);
                    throw new Exception();
                }
            }
        }


        [PeldevioBrowsable(false)]
        [DefaultValue(BEDATATYPE.NONE)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        public virtual BEDATATYPE GlobalDataType
        {
            get { return globalDataType; }
            set
            {
                // Equal values return early; otherwise every sub item refreshes its internal
                // value, whatever the new type is.
                if (globalDataType == value)
                {
                    return;
                }
                globalDataType = value;
                FirePropertyChanged(string.Empty);
                foreach (var subItem in GlobalDataSubItems)
                {
                    subItem.UpdateInternalValue();
                }
            }
        }

        [PeldevioDisplayName("Property_GlobalDataTypeFriendlyName")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual string GlobalDataTypeFriendlyName
        {
            // Converts between the enum and its display text through BEDATATYPENameConverter, in
            // both directions.
            get { return BEDATATYPENameConverter.DataTypeToFriendlyName(GlobalDataType); }
            set { GlobalDataType = BEDATATYPENameConverter.DataTypeFromFriendlyName(value); }
        }

        [PeldevioBrowsable(false)]
        protected virtual BEDATATYPE GlobalDataTypeOrDataTypeIfDefault
        {
            // NONE means no override: with GlobalDataType NONE the base DataType is reported,
            // otherwise the GlobalDataType itself.
            get { return GlobalDataType == BEDATATYPE.NONE ? DataType : GlobalDataType; }
        }

        [PeldevioDisplayName("Property_LogToAuditTrail")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override bool LogToAuditTrail
        {
            get { return base.LogToAuditTrail; }

            set
            {
                bool logToAuditTrail = value;

                // Stored in the base and pushed to all data items on every assignment.
                base.LogToAuditTrail = logToAuditTrail;
                FireActionOn(dataItem => dataItem.LogToAuditTrail = logToAuditTrail);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioBrowsable(false)]
        [DefaultValue(Core.Api.DataSource.AccessRights.ReadWrite)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        public virtual AccessRights AccessRight
        {
            // Tag-wide right, separate from the per-controller AccessRights dictionary; BatchWrite
            // checks this one.
            get { return accessRight; }
            set
            {
                if (accessRight == value)
                {
                    return;
                }
                accessRight = value;
                FirePropertyChanged(string.Empty);
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [ForceProjectSerialization]
        [DefaultValue(null)]
        public IAddressDescriptor AddressDescriptor { get; set; }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual event EventHandler AccessDenied
        {
            // Unlike the value events, not locked and not counted by IsConnectionNeeded, so
            // subscribing does not activate data items.
            add { accessDeniedEvent += value; }
            remove { accessDeniedEvent -= value; }
        }

        /// <summary>
        /// Occurs whenever the value of the item transitions from "Off" to "On".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override event EventHandler ValueOn
        {
            add
            {
                // Adding or removing a handler recomputes the active state under the lock: the
                // first tracked subscriber activates the data items and removing the last one can
                // deactivate them.
                lock (lockObject)
                {
                    valueOn += value;
                    UpdateActiveState();
                }
            }
            remove
            {
                lock (lockObject)
                {
                    valueOn -= value;
                    UpdateActiveState();
                }
            }
        }

        /// <summary>
        /// Occurs whenever the value of the item transitions from "On" to "Off".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override event EventHandler ValueOff
        {
            add
            {
                // Same pattern as ValueOn: each change of subscription recomputes the active
                // state.
                lock (lockObject)
                {
                    valueOff += value;
                    UpdateActiveState();
                }
            }
            remove
            {
                lock (lockObject)
                {
                    valueOff -= value;
                    UpdateActiveState();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override event EventHandler<ValueChangedEventArgs> ValueChangeOrError
        {
            add
            {
                // Counted by IsConnectionNeeded, so subscribing here also keeps the data items
                // active.
                lock (lockObject)
                {
                    errorValueChanged += value;
                    UpdateActiveState();
                }
            }
            remove
            {
                lock (lockObject)
                {
                    errorValueChanged -= value;
                    UpdateActiveState();
                }
            }
        }

        protected override event EventHandler<ValueChangedEventArgs> QualityChange
        {
            add
            {
                // Locked but not counted by IsConnectionNeeded, so the active state is left as is.
                lock (lockObject)
                {
                    qualityChanged += value;
                }
            }
            remove
            {
                lock (lockObject)
                {
                    qualityChanged -= value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioMappedCFEvent("ValueChange")]
        public virtual event EventHandler<ValueChangedEventArgs> ValueChange
        {
            add
            {
                // Counted by IsConnectionNeeded; handlers are called on the thread where
                // InvokeRequired is false, through FireValueChange.
                lock (lockObject)
                {
                    valueChanged += value;
                    UpdateActiveState();
                }
            }
            remove
            {
                lock (lockObject)
                {
                    valueChanged -= value;
                    UpdateActiveState();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioMappedCFEvent("ValueChangePassive")]
        public virtual event EventHandler<ValueChangedEventArgs> ValueChangePassive
        {
            add
            {
                // Not counted by IsConnectionNeeded, so subscribing here neither activates data
                // items nor keeps them active.
                lock (lockObject)
                {
                    passiveValueChanged += value;
                }
            }
            remove
            {
                lock (lockObject)
                {
                    passiveValueChanged -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> NotThreadSafeValueChange
        {
            add
            {
                // Backs IValue.ValueChange and IDataSourceValue.ValueChanged;
                // FireNotThreadSafeValueChange calls its handlers directly on the raising thread,
                // without marshaling.
                lock (lockObject)
                {
                    notThreadSafeValueChanged += value;
                    UpdateActiveState();
                }
            }
            remove
            {
                lock (lockObject)
                {
                    notThreadSafeValueChanged -= value;
                    UpdateActiveState();
                }
            }
        }

        private event EventHandler<ValueChangedEventArgs> SetpointValueChange
        {
            add
            {
                lock (lockObject)
                {
                    // Checked before adding, so the sub items are connected once, on the first
                    // handler; removing the last handler disconnects them. Sub items added after
                    // that first handler are not connected by SubItems_ListChanged.
                    if (setpointChanged == null)
                    {
                        ConnectOrCountSetpointChanged();
                    }
                    setpointChanged += value;
                }
            }
            remove
            {
                lock (lockObject)
                {
                    setpointChanged -= value;
                    if (setpointChanged == null)
                    {
                        DisconnectOrStopCountSetpointChanged();
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Read()
        {
            // Each sub item's RecursiveActionOnReadAndNoneAccess chooses which of its data items
            // get the Read call.
            FireActionOnReadAndNoneAccess(dataItem => dataItem.Read());
        }

        protected override void Toggle()
        {
            ToggleTag();
        }

        protected override void IncrementAnalogValue(VariantValue deltaValue)
        {
            IncrementAnalog(deltaValue);
        }

        protected void BatchRead()
        {
            FireActionOnReadAndNoneAccess(dataItem => dataItem.BatchRead());
        }

        protected virtual bool BatchWrite(object value)
        {
            // Default write: neither forced nor a data exchange write.
            return BatchWrite(value, false, false);
        }

        protected bool BatchWrite(object value, bool forceWrite, bool isDataExchange)
        {
            // A tag-wide Read right refuses the write and raises AccessDenied, unless the write is
            // forced or a data exchange write.
            if (AccessRight == Core.Api.DataSource.AccessRights.Read && !forceWrite && !isDataExchange)
            {
                FireAccessDenied();
                return false;
            }

            // Starts true, so a tag with no sub items reports success.
            bool returnValue = true;

            foreach (var subItem in GlobalDataSubItems)
            {
                // Every sub item receives the same value and all are attempted; the result is
                // false if any one of them refused.
                if (!subItem.BatchWrite(value, forceWrite, isDataExchange))
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }

        protected virtual bool BatchWriteForDataExchange(object value)
        {
            // The data exchange flag skips the tag-wide Read check above.
            return BatchWrite(value, false, true);
        }

        protected virtual void UpdateInternalValueOnBatchWrite(object value)
        {
            foreach (var subItem in GlobalDataSubItems)
            {
                // Forwards the value to every sub item without any access check.
                subItem.UpdateInternalValueOnBatchWrite(value);
            }
        }

        protected virtual AccessRights GetAccessRight(IDataItem dataItem)
        {
            // Throws when the data item has no DataSourceContainer.
            return GetAccessRight(dataItem.DataSourceContainer.Name);
        }

        protected virtual AccessRights GetAccessRight(string controllerName)
        {
            // A controller without an entry has None access; in the designer, entries stored as
            // None have already been removed by the AccessRights getter.
            if (AccessRights.TryGetValue(controllerName, out var value))
            {
                return value;
            }
            return Core.Api.DataSource.AccessRights.None;
        }

        protected bool UpdateValue(VariantValue value, IDataItem valueSource, bool forceReadOnlyUpdate, bool forceValueUpdate)
        {
            // Only sub item zero is updated, also for array tags.
            return GlobalDataSubItems[0].UpdateValue(value, valueSource, forceReadOnlyUpdate, forceValueUpdate);
        }

        /// <summary>
        /// Resets the Quality and causes one Notification to be fired manually
        /// Operation by the GlobalController may already be running and may fire Notifications at the same time.
        /// There seems to be no per se thread safety implemented among the Notifications
        /// Thread safety can be guaranteed by only providing access to one GlobalDataItem from one Thread
        /// This is not true for internal Variables on the Gateway
        /// </summary>
        private void UpdateInternalVariableValue()
        {
            if (!IsInternalVariable)
            {
                return;
            }

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // The flag is set around the forced update and cleared after it, so the sub item sees
            // this one update as a quality change; if UpdateValue throws, the flag stays set.
            IsQualityChanged = true;

            // No source data item is passed; the final true is the force-value flag.
            UpdateValue(InternalValue, null, false, true);

            IsQualityChanged = false;
        }

        private void UpdateActiveState()
        {
            // All data items become ACTIVE while any tracked subscriber or AlwaysActive exists,
            // otherwise INACTIVE.
            BEACTIVETYPE activeState = BEACTIVETYPE.INACTIVE;
            if (IsConnectionNeeded)
            {
                activeState = BEACTIVETYPE.ACTIVE;
            }

            FireActionOn(dataItem => dataItem.ActiveState = activeState);

            // Even when inactive, a tag set up for data exchange re-activates the data items
            // reached through read access.
            if (activeState == BEACTIVETYPE.INACTIVE)
            {
                ActivateItemsForDataExchange();
            }
        }

        protected virtual bool IsSetupForDataExchange
        {
            get
            {
                // One entry or none can never exchange data between controllers.
                if (AccessRights.Count <= 1)
                {
                    return false;
                }

                // Read and Write may come from different controllers; for example, {A: Read, B:
                // Write} qualifies, while {A: Read, B: Read} does not.
                bool hasRead = false;
                bool hasWrite = false;
                foreach (AccessRights controllerAccessRight in AccessRights.Values)
                {
                    if ((controllerAccessRight & Core.Api.DataSource.AccessRights.Read) == Core.Api.DataSource.AccessRights.Read)
                    {
                        hasRead = true;
                    }
                    if ((controllerAccessRight & Core.Api.DataSource.AccessRights.Write) == Core.Api.DataSource.AccessRights.Write)
                    {
                        hasWrite = true;
                    }
                }
                return hasRead && hasWrite;
            }
        }

        private void ActivateItemsForDataExchange ()
        {
            // Returns early for a tag that is not set up for data exchange, leaving every data
            // item as UpdateActiveState set it.
            if (!IsSetupForDataExchange)
            {
                return;
            }

            FireActionOnReadAccess(dataItem => dataItem.ActiveState = BEACTIVETYPE.ACTIVE);
        }

        private bool IsConnectionNeeded
        {
            get
            {
                // ValueChangePassive, QualityChange, AccessDenied and setpoint handlers do not
                // count here.
                return  alwaysActive || notThreadSafeValueChanged != null || valueChanged != null || errorValueChanged != null || valueOn != null || valueOff != null;
            }
        }

        private void ConnectOrCountSetpointChanged()
        {
            // Subscribes the tag to the setpoint event of each sub item present at this moment.
            foreach (var subItem in GlobalDataSubItems)
            {
                subItem.SetpointValueChange += Item_SetpointValueChange;
            }
        }

        private void DisconnectOrStopCountSetpointChanged()
        {
            // Removes the tag's setpoint handler from each sub item now in the list.
            foreach (var subItem in GlobalDataSubItems)
            {
                subItem.SetpointValueChange -= Item_SetpointValueChange;
            }
        }

        private void FireSetpointValueChange(object newValue)
        {
            if (setpointChanged == null)
            {
                return;
            }

            // Raised with the whole values array as the payload, not the single changed element.
            setpointChanged(this, new ValueChangedEventArgs(newValue));
        }

        private void FireAccessDenied()
        {
            if (accessDeniedEvent == null)
            {
                return;
            }
            // Off the right thread it queues itself asynchronously and returns, so handlers run
            // only where InvokeRequired is false; the null check is repeated on that later call.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(FireAccessDenied);
                return;
            }

            accessDeniedEvent(this, EventArgs.Empty);
        }

        private void FireValueOn()
        {
            if (valueOn == null)
            {
                return;
            }
            // Same marshaling pattern as FireAccessDenied.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(FireValueOn);
                return;
            }

            valueOn(this, EventArgs.Empty);
        }

        private void FireValueOff()
        {
            if (valueOff == null)
            {
                return;
            }
            // Same marshaling pattern as FireAccessDenied.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(FireValueOff);
                return;
            }

            valueOff(this, EventArgs.Empty);
        }

        private void FireNotThreadSafeValueChange(VariantValue newValue)
        {
            if (notThreadSafeValueChanged == null)
            {
                return;
            }
            // Called directly on the raising thread, with no InvokeRequired check.
            notThreadSafeValueChanged(this, new ValueChangedEventArgs(newValue));
        }

        private void FireValueChange(VariantValue newValue)
        {
            if (valueChanged == null)
            {
                return;
            }
            // Queues itself with the value when marshaling is needed, so the handlers get the
            // value captured at this moment.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(FireValueChange, newValue);
                return;
            }

            valueChanged(this, new ValueChangedEventArgs(newValue));
        }

        private void FirePassiveValueChange(VariantValue newValue)
        {
            if (passiveValueChanged == null)
            {
                return;
            }
            // Same marshaling pattern as FireValueChange.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(FirePassiveValueChange, newValue);
                return;
            }
            passiveValueChanged(this, new ValueChangedEventArgs(newValue));
        }

        private void FireErrorValueChange(object newValue)
        {
            if (errorValueChanged == null)
            {
                return;
            }
            // Same marshaling pattern as FireValueChange; the payload stays an object, not a
            // VariantValue.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(FireErrorValueChange, newValue);
                return;
            }
            errorValueChanged(this, new ValueChangedEventArgs(newValue));
        }

        private void FireQualityChange(VariantValue newValue)
        {
            // Raised directly on the calling thread, without marshaling.
            if (qualityChanged == null)
            {
                return;
            }
            qualityChanged(this, new ValueChangedEventArgs(newValue));
        }

        private void FireActionOn(Action<IDataItem> action)
        {
            // Iterates a copy of the list, so an action that adds or removes sub items does not
            // break the enumeration; the cast throws InvalidCastException for any sub item that is
            // not a GlobalDataSubItem.
            foreach (var subDataItem in GlobalDataSubItems.ToList())
            {
                ((GlobalDataSubItem) subDataItem).SetPropertyInDataItemsRecursively(action);
            }
        }

        private void FireActionOnReadAccess(Action<IDataItem> action)
        {
            // Iterates a copy; each sub item decides which data items count as read access.
            foreach (var subItem in GlobalDataSubItems.ToList())
            {
                subItem.RecursiveActionOnReadAccess(action);
            }
        }

        private void FireActionOnReadAndNoneAccess(Action<IDataItem> action)
        {
            // Iterates a copy; each sub item picks its data items with read or no access.
            foreach (var subItem in GlobalDataSubItems.ToList())
            {
                subItem.RecursiveActionOnReadAndNoneAccess(action);
            }
        }

        /// <summary>
        /// Setting all needed properties for filling in values from XML
        /// </summary>
        private void Initialize(IGlobalDataItemMapping mapping)
        {
            // SubItems_ListChanged reacts only to additions, so clearing rewires nothing.
            GlobalDataSubItems.Clear();

            // Set before the items are added, so the tag-wide right is in place when the sub items
            // are wired.
            AccessRight = mapping.AccessRight;

            foreach (IGlobalDataSubItem item in mapping.GlobalDataSubItems)
            {
                // Each added item is wired by SubItems_ListChanged and gets its position as
                // ArrayIndex.
                GlobalDataSubItems.Add(item);
            }
        }

        private void SourceItem_ItemDeleting(IGlobalDataSubItem arg)
        {
            // Null arguments are ignored.
            if (arg == null)
            {
                return;
            }

            // Reverses each subscription made in SubItems_ListChanged.
            arg.ValueChange -= Item_ValueChange;
            arg.AccessDenied -= Item_AccessDenied;
            arg.ValueOff -= Item_ValueOff;
            arg.ValueOn -= Item_ValueOn;
            arg.ValueChangeOrError -= Item_ErrorValueChange;
            arg.QualityChange -= Item_QualityChange;
            ((INotifyPropertyChanged) arg).PropertyChanged -= Item_PropertyChanged;
            // Both data item handlers are removed because which one was attached depended on the
            // list count when the item was added; removing a handler that is not attached does
            // nothing.
            arg.DataItems.ListChanged -= Item_DataItemsListChanged;
            arg.DataItems.ListChanged -= Item_DataItemsCountChanged;
        }

        private void Item_ItemDeleting(object sender, ItemEventArgs<IGlobalDataSubItem> e)
        {
            // Unwraps the event argument so Dispose can reuse the same detach logic.
            SourceItem_ItemDeleting(e.Item);
        }

        private void SubItems_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions need wiring; deletions are handled through ItemDeleting.
            if (e.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            }

            // The item that makes the count one gets the handler that also raises a property
            // change; later items only affect counting. For example, adding a third item attaches
            // Item_DataItemsCountChanged to index two.
            if (GlobalDataSubItems.Count == 1)
            {
                GlobalDataSubItems[0].DataItems.ListChanged += Item_DataItemsListChanged;
            }
            else
            {
                GlobalDataSubItems[e.NewIndex].DataItems.ListChanged += Item_DataItemsCountChanged;
            }

            // The list position at insertion; it is not updated when earlier items are removed
            // later.
            GlobalDataSubItems[e.NewIndex].ArrayIndex = e.NewIndex;

            // Back reference through which the sub item can reach the members of
            // IGlobalDataItemData.
            this.GlobalDataSubItems[e.NewIndex].GlobalDataItemData = this;
            // For the first sub item this getter reads sub item zero, which is the new item
            // itself, so it keeps its own value.
            this.GlobalDataSubItems[e.NewIndex].PreventDuplicateEvents = this.PreventDuplicateEvents;
            this.GlobalDataSubItems[e.NewIndex].ValueChange += this.Item_ValueChange;
            this.GlobalDataSubItems[e.NewIndex].AccessDenied += this.Item_AccessDenied;
            this.GlobalDataSubItems[e.NewIndex].ValueOff += this.Item_ValueOff;
            this.GlobalDataSubItems[e.NewIndex].ValueOn += this.Item_ValueOn;
            this.GlobalDataSubItems[e.NewIndex].ValueChangeOrError += this.Item_ErrorValueChange;
            this.GlobalDataSubItems[e.NewIndex].QualityChange += this.Item_QualityChange;
            ((INotifyPropertyChanged)this.GlobalDataSubItems[e.NewIndex]).PropertyChanged += this.Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the sub item's property name on unchanged.
            FirePropertyChanged(e.PropertyName);
        }

        private void Item_QualityChange(object sender, ValueChangedEventArgs e)
        {
            // The cast throws if a sub item reports a payload that is not a VariantValue.
            FireQualityChange((VariantValue) e.Value);
        }

        private void Item_ErrorValueChange(object sender, ValueChangedEventArgs e)
        {
            // Passes the payload on without casting.
            FireErrorValueChange(e.Value);
        }

        private void Item_ValueOn(object sender, EventArgs e)
        {
            // FireValueOn does the marshaling, if needed.
            FireValueOn();
        }

        private void Item_ValueOff(object sender, EventArgs e)
        {
            // FireValueOff does the marshaling, if needed.
            FireValueOff();
        }

        private void Item_AccessDenied(object sender, EventArgs e)
        {
            // A refusal in any sub item is reported as an AccessDenied of the whole tag.
            FireAccessDenied();
        }

        private void Item_ValueChange(object sender, ValueChangedEventArgs e)
        {
            // One sub item change fans out to three events in this fixed order: marshaled
            // ValueChange, unmarshaled NotThreadSafeValueChange, then marshaled
            // ValueChangePassive. Each cast throws if the payload is not a VariantValue.
            FireValueChange((VariantValue) e.Value);
            FireNotThreadSafeValueChange((VariantValue) e.Value);
            FirePassiveValueChange((VariantValue) e.Value);
        }

        private void Item_SetpointValueChange(object sender, ValueChangedEventArgs e)
        {
            // Takes a fresh Values snapshot and replaces only the sender's element; for example,
            // values [5, 7] with sub item 1 reporting 9 are raised as [5, 9]. A sender that is not
            // a sub item leaves item null and throws.
            VariantValue[] newValues = Values;
            IGlobalDataSubItem item = sender as IGlobalDataSubItem;
            newValues[item.ArrayIndex] = e.Value as VariantValue;
            FireSetpointValueChange(newValues);
        }

        private void Item_DataItemsListChanged(object sender, ListChangedEventArgs e)
        {
            // Attached only to the first sub item's data item list: counting runs first, then a
            // change with an empty name is raised.
            Item_DataItemsCountChanged(sender, e);
            FirePropertyChanged(string.Empty);
        }

        private void Item_DataItemsCountChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions and deletions change the count; resets and item changes are ignored.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                RegisterArray();
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                UnregisterArray();
            }
        }

        private void RegisterArray()
        {
            // Adding a data item to any sub item ends in the same count check on the first sub
            // item.
            ConnectOrCountDataItems();
        }

        private void UnregisterArray()
        {
            // Removing a data item from any sub item ends in the same uncount check on the first
            // sub item.
            DisconnectOrStopCountDataItems();
        }

        /// <summary>
        /// Counts the connected data item at the counting service
        /// </summary>
        private void ConnectOrCountDataItems()
        {
            // Counts only once a controller is set and only if not already counted.
            if (Controller == null || connectedItemsCounted)
                return;

            if (DataItemCountingService == null)
                return;

            if (!GlobalDataSubItems.Any())
                return;

            // Only the first sub item is checked, even for array tags. Going from zero to one data
            // item counts the tag, adding a second leaves it counted, and a tag whose first sub
            // item starts with two is never counted.
            if (this[0].DataItems.Count != 1)
                return;

            DataItemCountingService.AddConnectedDataItems(1);

            this.connectedItemsCounted = true;
        }

        /// <summary>
        /// Stops counting the connected data item at the counting service
        /// </summary>
        private void DisconnectOrStopCountDataItems()
        {
            // Unlike counting, this needs no controller.
            if (!connectedItemsCounted)
                return;

            if (DataItemCountingService == null)
                return;

            // Held until the first sub item has no data items left, so removing one of two keeps
            // the count.
            if (this[0].DataItems.Count != 0)
                return;

            DataItemCountingService.RemoveConnectedDataItems (1);
            this.connectedItemsCounted = false;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void IncrementAnalog(VariantValue deltaValue)
        {
            // The expected result is computed from the current DoubleValue; sub item zero gets it
            // together with an action that adds the delta to each data item, rather than the
            // absolute value.
            VariantValue newValue = (VariantValue) DoubleValue + deltaValue;
            GlobalDataSubItems[0].SetValue(newValue, true, dataItem => dataItem.IncrementAnalogValue(deltaValue));
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void DecrementAnalog(VariantValue deltaValue)
        {
            // Reuses IncrementAnalogValue with the negated delta; for example, a delta of 2
            // becomes an increment of -2.
            VariantValue newValue = (VariantValue) DoubleValue - deltaValue;
            GlobalDataSubItems[0].SetValue(newValue, true, dataItem => dataItem.IncrementAnalogValue(-deltaValue));
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void SetAnalog(VariantValue newValue)
        {
            // The action reads sub item zero's InternalValue only when it runs, so each data item
            // is forced to whatever value the sub item holds then, not to the raw argument.
            GlobalDataSubItems[0].SetValue(newValue, true, dataItem =>
            {
                dataItem.SetValueForced(globalDataSubItems[0].InternalValue);
            });
        }

        #region Action stuff

        /// <summary>
        /// Obsolete as an error, so any call fails to compile; the empty body does nothing.
        /// </summary>
        [Obsolete("Use the method SetAnalog instead! (It's now doing the same thing)", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SetAnalogForced(VariantValue newValue)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void SetTag()
        {
            // Sets 1 and forces each data item to sub item zero's internal value at the time the
            // action runs.
            GlobalDataSubItems[0].SetValue(1, true, dataItem =>
            {
                dataItem.SetValueForced(globalDataSubItems[0].InternalValue);
            });
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void ResetTag()
        {
            // Sets 0 and forces each data item to sub item zero's internal value at the time the
            // action runs.
            GlobalDataSubItems[0].SetValue(0, true, dataItem =>
            {
                dataItem.SetValueForced(globalDataSubItems[0].InternalValue);
            });
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void ToggleTag()
        {
            // Only exactly 0 toggles to 1; any other value, including negatives and fractions,
            // toggles to 0. Data items run their own Toggle instead of taking the computed value.
            VariantValue newValue = DoubleValue == 0 ? 1 : 0;
            GlobalDataSubItems[0].SetValue(newValue, true, dataItem => dataItem.Toggle());
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void SetString(string newValue)
        {
            // Same forced pattern as SetAnalog, with a string payload.
            GlobalDataSubItems[0].SetValue(newValue, true, dataItem =>
            {
                dataItem.SetValueForced(globalDataSubItems[0].InternalValue);
            });
        }

        #endregion

        internal void SetController(IGlobalController controller)
        {
            // Goes through the property, so a new controller also triggers the count check.
            Controller = controller;
        }

        internal void InitTrigger()
        {
            //During LOAD active states are assigned to Data Items, therefore the initialization of the trigger is delayed, because it activates the data items.
            //Separate init method can be called later.
            if (string.IsNullOrEmpty(TriggerName))
            {
                return;
            }

            // The emptiness check above uses the TriggerName getter, which reports the current
            // trigger's name, while this lookup uses the stored field. Throws when no controller
            // is set; an unknown name leaves the trigger unchanged.
            IDataTrigger t = Controller.Triggers.FirstOrDefault(dt => dt.Name == triggerName);
            if (t == null) return;

            // Only at runtime is the tag added to the trigger's list; in the designer the trigger
            // is only assigned.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                t.GlobalDataItems.Add(this);
            }
            Trigger = t;
        }

        internal void InitPollGroup()
        {
            // Unlike the PollGroup getter there is no fallback to the first group: an empty or
            // unknown name leaves the group as it is. Throws when no controller is set.
            IPollGroup pg = Controller.PollGroups.FirstOrDefault(p => p.Name == pollGroupName);
            if (pg == null) return;
            PollGroup = pg;
        }

        protected virtual void Init()
        {
        }

        protected virtual void Run()
        {
            // The active state is set before the internal value is pushed.
            UpdateActiveState();
            UpdateInternalVariableValue();
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a second disposing pass; the flag is set only on the disposing path.
            if (isDisposed)
            {
                return;
            }
            if (disposing)
            {
                // LINQ Reverse buffers the list first, so sub items are disposed last to first and
                // each one loses the tag's handlers.
                foreach (var globalDataSubItem in GlobalDataSubItems.Reverse())
                {
                    globalDataSubItem.Dispose();
                    SourceItem_ItemDeleting(globalDataSubItem);
                }
                // The list handlers are detached after all sub items, so no wiring runs during
                // teardown.
                globalDataSubItems.ListChanged -= SubItems_ListChanged;
                globalDataSubItems.ItemDeleting -= Item_ItemDeleting;
                isDisposed = true;
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        #region IGlobalDataItem impl

        /// <summary>
        /// The explicit interface members below only forward to the class members above, so
        /// behavior changes belong in those members.
        /// </summary>
        IList<IDataItem> IGlobalDataItem.DataItems
        {
            get { return DataItems; }
        }


        Dictionary<string, AccessRights> IGlobalDataItem.AccessRights
        {
            get { return AccessRights; }
        }

        AccessRights IGlobalDataItem.AccessRight
        {
            [DebuggerStepThrough] get { return AccessRight; }
            [DebuggerStepThrough] set { AccessRight = value; }
        }

        IDataTrigger IGlobalDataItem.Trigger
        {
            [DebuggerStepThrough] get { return Trigger; }
            [DebuggerStepThrough] set { Trigger = value; }
        }

        IPollGroup IGlobalDataItem.PollGroup
        {
            [DebuggerStepThrough] get { return PollGroup; }
            [DebuggerStepThrough] set { PollGroup = value; }
        }

        bool IGlobalDataItem.NonVolatile
        {
            [DebuggerStepThrough] get { return NonVolatile; }
            [DebuggerStepThrough] set { NonVolatile = value; }
        }

        bool IGlobalDataItem.IsQualityChanged
        {
            get { return IsQualityChanged; }
        }

        short IGlobalDataItem.ArraySize
        {
            get { return ArraySize; }
            set { ArraySize = value; }
        }

        VariantValue[] IGlobalDataItem.Values
        {
            get { return Values; }
            set { Values = value; }
        }

        VariantValue IGlobalDataItem.InitialValue
        {
            [DebuggerStepThrough] get { return InitialValue; }
            [DebuggerStepThrough] set { InitialValue = value; }
        }

        VariantValue IGlobalDataItem.InternalValue
        {
            [DebuggerStepThrough] get { return InternalValue; }
        }

        VariantValue IGlobalDataItem.TriggerValue
        {
            [DebuggerStepThrough] get { return TriggerValue; }
        }

        BEDATATYPE IGlobalDataItem.GlobalDataType
        {
            [DebuggerStepThrough] get { return GlobalDataType; }
            [DebuggerStepThrough] set { GlobalDataType = value; }
        }

        string IGlobalDataItem.GlobalDataTypeFriendlyName
        {
            [DebuggerStepThrough] get { return GlobalDataTypeFriendlyName; }
            [DebuggerStepThrough] set { GlobalDataTypeFriendlyName = value; }
        }

        bool IGlobalDataItem.PreventDuplicateEvents
        {
            [DebuggerStepThrough] get { return PreventDuplicateEvents; }
            [DebuggerStepThrough] set { PreventDuplicateEvents = value; }
        }

        bool IGlobalDataItem.IsSetupForDataExchange
        {
            [DebuggerStepThrough] get { return IsSetupForDataExchange; }
        }

        [DebuggerStepThrough]
        bool IGlobalDataItem.BatchWriteForDataExchange(object obj)
        {
            return BatchWriteForDataExchange(obj);
        }

        [DebuggerStepThrough]
        AccessRights IGlobalDataItem.GetAccessRight(IDataItem dataItem)
        {
            return GetAccessRight(dataItem);
        }

        [DebuggerStepThrough]
        AccessRights IGlobalDataItem.GetAccessRight(string controllerName)
        {
            return GetAccessRight(controllerName);
        }

        event EventHandler IGlobalDataItem.AccessDenied
        {
            [DebuggerStepThrough]
            add { AccessDenied += value; }
            [DebuggerStepThrough]
            remove { AccessDenied -= value; }
        }

        [DebuggerStepThrough]
        void ITagActions.IncrementAnalog(VariantValue value)
        {
            IncrementAnalog(value);
        }
        
        void ITagActions.DecrementAnalog(VariantValue value)
        {
            DecrementAnalog(value);
        }

        [DebuggerStepThrough]
        void ITagActions.SetAnalog(VariantValue value)
        {
            SetAnalog(value);
        }

        [DebuggerStepThrough]
        void ITagActions.SetTag()
        {
            SetTag();
        }

        [DebuggerStepThrough]
        void ITagActions.ResetTag()
        {
            ResetTag();
        }

        [DebuggerStepThrough]
        void ITagActions.ToggleTag()
        {
            ToggleTag();
        }

        [DebuggerStepThrough]
        void ITagActions.SetString(string value)
        {
            SetString(value);
        }

        [DebuggerStepThrough]
        void IGlobalDataItem.Initialize(IGlobalDataItemMapping mapping)
        {
            Initialize(mapping);
        }

        BindingList<IGlobalDataSubItem> IGlobalDataItem.GlobalDataSubItems
        {
            [DebuggerStepThrough] get { return GlobalDataSubItems; }
        }

        IGlobalDataSubItem IGlobalDataItem.this[int index]
        {
            [DebuggerStepThrough] get { return this[index]; }
        }

        bool IGlobalDataItem.IsArrayTag
        {
            [DebuggerStepThrough] get { return IsArrayTag; }
        }

        bool IGlobalDataItem.IsArrayTagValid
        {
            [DebuggerStepThrough] get { return IsArrayTagValid; }
        }

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            // IValue subscribers get the unmarshaled NotThreadSafeValueChange, not the marshaled
            // public ValueChange.
            add { NotThreadSafeValueChange += value; }
            remove { NotThreadSafeValueChange -= value; }
        }

        void IStartup.Init()
        {
            Init();
        }

        void IStartup.Run()
        {
            this.Run();
        }

        bool IGlobalDataItemData.IsInternalNonVolatile
        {
            get { return IsInternalNonVolatile; }
        }

        AccessRights IGlobalDataItemData.GetAccessRight(IDataItem dataItem)
        {
            return GetAccessRight(dataItem);
        }

        bool IGlobalDataItemData.IsSetupForDataExchange
        {
            get { return IsSetupForDataExchange; }
        }

        IPollGroup IGlobalDataItemBase.PollGroup
        {
            get { return PollGroup; }
        }

        AccessRights IGlobalDataItemBase.AccessRight
        {
            get { return AccessRight; }
        }

        double IGlobalDataItemBase.Offset
        {
            get { return Offset; }
        }

        double IGlobalDataItemBase.Gain
        {
            get { return Gain; }
        }

        IDataTrigger IGlobalDataItemBase.Trigger
        {
            get { return Trigger; }
        }

        string IGlobalDataItemBase.Name
        {
            // Uses base.Name directly, bypassing the override.
            get { return base.Name; }
        }

        BEDATATYPE IGlobalDataItemBase.GlobalDataTypeOrDataTypeIfDefault
        {
            get { return GlobalDataTypeOrDataTypeIfDefault; }
        }

        BEDATATYPE IGlobalDataItemBase.DataType
        {
            get { return DataType; }
        }

        bool IGlobalDataItemBase.LogToAuditTrail
        {
            get { return LogToAuditTrail; }
        }

        bool IGlobalDataItemBase.AlwaysActive
        {
            get { return AlwaysActive; }
        }

        bool ITag.IsStructured
        {
            // This tag type always reports false here.
            get { return false; }
        }

        IGlobalController ITag.Controller
        {
            get { return Controller; }
            set { Controller = value; }
        }

        VariantValue[] IDataItemProxySource.Values
        {
            get { return Values; }
            set { Values = value; }
        }

        BEDATATYPE IDataItemProxySource.GlobalDataTypeOrDataTypeIfDefault
        {
            get { return GlobalDataTypeOrDataTypeIfDefault; }
        }

        bool IDataItemProxySource.IsQualityChanged
        {
            get { return IsQualityChanged; }
        }

        short IDataItemProxySource.ArraySize
        {
            get { return ArraySize; }
        }

        VariantValue IScriptTag.Value
        {
            get { return Value; }
            set { Value = value; }
        }

        bool IBasicTag.AlwaysActive
        {
            [DebuggerStepThrough]
            get { return AlwaysActive; }
            [DebuggerStepThrough]
            set { AlwaysActive = value; }
        }

        string IBasicTag.Description
        {
            [DebuggerStepThrough]
            get { return Description; }
            [DebuggerStepThrough]
            set { Description = value; }
        }

        BEDATATYPE IBasicTag.GlobalDataTypeOrDataTypeIfDefault
        {
            [DebuggerStepThrough]
            get { return GlobalDataTypeOrDataTypeIfDefault; }
        }

        int IBasicTag.SynchId
        {
            [DebuggerStepThrough]
            get { return SynchId; }
            [DebuggerStepThrough]
            set { SynchId = value; }
        }

        event EventHandler<ValueChangedEventArgs> IBasicTag.SetpointValueChange
        {
            add { SetpointValueChange += value; }
            remove { SetpointValueChange -= value; }
        }

        void IConnectableTag.ConnectToDataItems(IDictionary<string, IDictionary<string, IDataItem>> dataItemsByCtrlName, IDictionary<string, TagOverrideInfo> overrideInfo)
        {
            // OfType skips any sub item that is not a GlobalDataSubItem.
            foreach (GlobalDataSubItem x in this.GlobalDataSubItems.OfType<GlobalDataSubItem>())
            {
                ((IConnectableTag)x).ConnectToDataItems(dataItemsByCtrlName, overrideInfo);
            }

            // An offline tag marks every data item offline, including the ones just connected.
            if (Offline)
            {
                FireActionOn(dataItem => dataItem.Offline = true);
            }
        }

        void IConnectableTag.DisconnectDataItems(IDictionary<string, IDictionary<string, IDataItem>> dataItemsByCtrlName, IDictionary<string, TagOverrideInfo> overrideInfo)
        {
            foreach (GlobalDataSubItem x in this.GlobalDataSubItems.OfType<GlobalDataSubItem>())
            {
                ((IConnectableTag)x).DisconnectDataItems(dataItemsByCtrlName, overrideInfo);
            }
        }

        IEnumerable<IDataItem> IConnectableTag.GetConnectedDataItems(AccessRights filter)
        {
            // ToArray fixes the result at call time, so later changes to sub items do not alter
            // it.
            return this.GlobalDataSubItems.OfType<IConnectableTag>().SelectMany(x => x.GetConnectedDataItems(filter)).ToArray();
        }

        void IConnectableTag.Read()
        {
            Read();
        }

        void IConnectableTag.BatchRead()
        {
            BatchRead();
        }

        bool IConnectableTag.BatchWrite(object obj)
        {
            // Calls the virtual one-argument overload, so overrides in derived classes apply.
            return BatchWrite(obj);
        }

        Type IDataSourceValue.DataType
        {
            // Runtime type of the current payload; for an array tag this is the boxed 0 that Value
            // returns, and a null payload throws.
            get { return Value.Value.GetType(); }
        }

        AccessRights IDataSourceValue.AccessRights
        {
            get { return AccessRight; }
        }

        DataQuality IDataSourceValue.Quality
        {
            // For an array tag this is always Bad, from the placeholder that Value returns.
            get { return Value.Quality; }
        }

        object IDataSourceValue.Value
        {
            get { return Value.Value; }
            // Goes through SetVariantValue rather than the Value setter.
            set { SetVariantValue(value); }
        }

        event EventHandler<ValueChangedEventArgs> IDataSourceValue.ValueChanged
        {
            // Maps to the unmarshaled NotThreadSafeValueChange, as IValue.ValueChange does.
            add { this.NotThreadSafeValueChange += value; }
            remove { this.NotThreadSafeValueChange -= value; }
        }

        #endregion
    }
}
