/*
 * Holds a Created and a Modified time, set either through the two-argument constructor or through
 * the properties. ToString puts both times into one sentence, which ReferenceSampleControl copies
 * into its Description. The type converter is named by an assembly-qualified string and is
 * resolved when it is first needed.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.ReferenceSample.Control
{
    [TypeConverter("Peldevio.ApplicationFramework.Controls.ReferenceSample.Control.ReferenceSampleCustomValueTypeConverter, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class ReferenceSampleCustomValue
    {
        private DateTime _created;

        public ReferenceSampleCustomValue()
        {
        }

        public ReferenceSampleCustomValue(DateTime created, DateTime modified)
        {
            Created = created;
            Modified = modified;
        }

        /// <summary>
        /// RefreshProperties.All tells a property grid to re-read every property after Created
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        private DateTime _modified;

        public DateTime Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        public override string ToString()
        {
            // Both times are formatted with the current culture's default DateTime format.
            return string.Format("The new value was changed as {0} at {1}", Created, Modified);
        }

    }
}
