/*
 * Represents a structured tag instance whose data items are described by an optional instance
 * mapping, and keeps the connected data item count in step with that mapping. Assigning a mapping
 * adds its whole item count and subscribes to its lists through a ConnectedDataItemsCounter.
 * ResetDataItemCount subtracts that count and detaches the mapping. Setting the controller pushes
 * it to each member of the instance's type.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Services;
using Peldevio.ApplicationFramework.Tools.StructuredType.Model;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Model
{
    public sealed class StructuredTagInstance : StructuredTypeReference, IStructuredTagInstance, IAddressDescripted
    {
        private readonly ConnectedDataItemsCounter m_ConnectedDataItemsCounter = new ConnectedDataItemsCounter();
        private IStructuredTagInstanceMapping m_InstanceMapping;
        private IGlobalController m_GlobalController;

        public StructuredTagInstance() : this(null, null, (IStructuredTagInstanceMapping)null)
        {
        }

        public StructuredTagInstance(IComponent owner, string instanceName, string typeName) :
            this(instanceName, typeName, null)
        {
        }

        public StructuredTagInstance(string instanceName, string typeName, IStructuredTagInstanceMapping mapping) :
            base(instanceName, typeName)
        {
            InstanceMapping = mapping;
        }

        public string ControllerName
        {
            get
            {
                // Looked up from the type service on every read, so it follows the current
                // TypeName.
                return m_StructuredTypeService.Value.GetType(TypeName).ControllerName;
            }
        }

        IStructuredTagInstanceMapping IStructuredTagInstance.InstanceMapping
        {
            [System.Diagnostics.DebuggerStepThrough]
            get => InstanceMapping;
            [System.Diagnostics.DebuggerStepThrough]
            set => InstanceMapping = value;
        }

        public IStructuredTagInstanceMapping InstanceMapping
        {
            get => m_InstanceMapping;
            set
            {
                // Reassigning the same mapping stops here, so its items are not counted or
                // subscribed a second time.
                if (m_InstanceMapping == value)
                    return;

                m_InstanceMapping = value;

                // Assigning null changes no counts; ResetDataItemCount removes them beforehand.
                if (m_InstanceMapping != null)
                {
                    m_ConnectedDataItemsCounter.AddAllConnectedDataItems(m_InstanceMapping);
                    m_ConnectedDataItemsCounter.SetupListChangedEvent(m_InstanceMapping);
                }
            }
        }

        private void SyncControllers()
        {
            // Each member of the type must be an ITag, or the cast in the foreach throws.
            foreach (ITag member in m_StructuredTypeService.Value.GetType(TypeName).Members)
                member.Controller = m_GlobalController;
        }

        protected override IGlobalController Controller
        {
            get
            {
                return m_GlobalController;
            }
            set
            {
                if (m_GlobalController != value)
                {
                    m_GlobalController = value;
                    SyncControllers();
                }
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        void IStructuredTagInstance.ResetDataItemCount()
        {
            if (InstanceMapping != null)
            {
                // Counts are removed while the mapping is still set. Clearing InstanceMapping
                // first would leave nothing to subtract, since the setter never removes counts.
                m_ConnectedDataItemsCounter.RemoveConnectedDataItems(InstanceMapping);
                InstanceMapping = null;
            }
        }

        protected override ICollection Items
        {
            get
            {
                if (InstanceMapping == null)
                    return Enumerable.Empty<object>().ToList();
                // Global data item mappings come first, then nested structured tag mappings.
                // Nested mappings are not expanded, so a mapping with 2 items and 1 nested mapping
                // yields 3 entries.
                return (InstanceMapping.GlobalDataItemMappings.OfType<object>()).Concat(InstanceMapping.StructuredTagMappings).ToList();
            }
        }

        IAddressDescriptor IAddressDescripted.AddressDescriptor
        {
            // Forwards to the mapping, which must be set and implement IAddressDescripted, or the
            // access throws.
            get { return ((IAddressDescripted)m_InstanceMapping).AddressDescriptor; }
            set { ((IAddressDescripted)m_InstanceMapping).AddressDescriptor = value; }
        }
    }
}
