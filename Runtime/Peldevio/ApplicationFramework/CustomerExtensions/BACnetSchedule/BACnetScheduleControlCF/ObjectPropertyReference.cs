/*
 * Wraps a BACnet device object property reference so that its property id, object instance and
 * object type can be read, and the first two edited, as plain values. It also carries a display
 * name that is kept separately from the wrapped reference.
 */
using System;
using System.IO.BACnet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    public class ObjectPropertyReference
    {
        private BacnetDeviceObjectPropertyReference value;
        /// <summary>
        /// Not part of the wrapped reference; it stays null until ObjectName is set.
        /// </summary>
        private string objectName;

        public ObjectPropertyReference(BacnetDeviceObjectPropertyReference reference)
        {
            this.value = reference;
        }

        public string Property
        {
            get
            {
                switch (this.value.PropertyId)
                {
                    // Only the present value property gets a readable name.
                    case BacnetPropertyIds.PROP_PRESENT_VALUE:
                        return "PresentValue";
                    default:
                        // Other ids come back as decimal text, so an id with numeric value 77
                        // yields "77".
                        return (((uint)this.value.PropertyId).ToString() ?? "");
                }
            }
            set
            {
                // "PresentValue" maps back to its id; uint.Parse throws on any other non-numeric text,
                // so only that name and numeric ids round-trip through this setter.
                this.value.PropertyId = value == "PresentValue" ? BacnetPropertyIds.PROP_PRESENT_VALUE : ((BacnetPropertyIds)((int)uint.Parse(value)));
            }
        }

        public uint Instance
        {
            get
            {
                return this.value.objectIdentifier.Instance;
            }
            set
            {
                this.value.objectIdentifier.Instance = value;
            }
        }

        public string Type
        {
            get
            {
                // Enum ToString gives the member name, or digits for an unnamed value.
                return this.value.ObjectId.Type.ToString();
            }
        }

        public string ObjectName
        {
            get
            {
                return this.objectName;
            }
            set
            {
                this.objectName = value;
            }
        }
    }
}
