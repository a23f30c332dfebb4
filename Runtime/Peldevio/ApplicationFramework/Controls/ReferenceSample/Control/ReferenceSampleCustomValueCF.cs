/*
 * Holds a pair of creation and modification timestamps and formats them as "(created, modified)".
 * The attribute names its type converter by an assembly-qualified string rather than by a type
 * reference.
 */
namespace Peldevio.ApplicationFramework.Controls.ReferenceSample.Control
{
    using Core.Component.Api.ComponentModel;
    using System;

    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Controls.ReferenceSample.Control.ReferenceSampleCustomValueCFTypeConverter, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class ReferenceSampleCustomValueCF
    {
        private DateTime created;

        private DateTime modified;

        public ReferenceSampleCustomValueCF(DateTime created, DateTime modified)
        {
            this.Created = created;
            this.Modified = modified;
        }

        public DateTime Created
        {
            get
            {
                return this.created;
            }
            set
            {
                this.created = value;
            }
        }

        public DateTime Modified
        {
            get
            {
                return this.modified;
            }
            set
            {
                this.modified = value;
            }
        }

        /// <summary>
        /// string.Format writes each DateTime in the current culture's default format;
        /// ReferenceSampleControlCF copies this text into its Text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0}, {1})", this.Created, this.Modified);
        }
    }
}
