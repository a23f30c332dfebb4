namespace Peldevio.ApplicationFramework.Controls.Script
{
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.Windows;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Tools;

    /// <summary>
    /// Represents windows content adapter.
    /// </summary>
    public class WindowsContentControlAdapter : ColorElementAdapter
    {
        /// <summary>
        /// Set only through AdaptedObject; Text and Name throw until then.
        /// </summary>
        private ContentControl control;

        /// <summary>
        /// Gets or sets the text of string table that serves as index for string.
        /// </summary>
        /// <value>A string which serves as index for string.</value>
        /// <remarks>
        /// <para>The index string will look up the string table for the text in the default language.</para>
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string Text
        {
            get
            {
                // Direct cast: if Content holds a non-string object this throws
                // InvalidCastException. Null content returns null.
                return (string)this.control.Content;
            }

            set
            {
                this.control.Content = value;
            }
        }

        /// <summary>
        /// Gets the name of element.
        /// </summary>
        /// <value>The name of element.</value>
        /// <remarks>
        /// <para>This value must be set before any members of the object are used. The type of this object depends on the derived class. 
        /// You must send in the correct object type.</para>
        /// </remarks>
        public override string Name
        {
            // Read-only here; the name comes from the wrapped control, not from the adapter base.
            get { return this.control.Name; }
        }

        /// <summary>
        /// Gets or sets the object adapted by the Adapter.
        /// </summary>
        /// <value>The adapted object.</value>
        /// <remarks>
        /// <para>This value must be set before any members of the object are used. The type of this object depends on the derived class. 
        /// You must send in the correct object type.</para>
        /// </remarks>
        public override object AdaptedObject
        {
            get
            {
                return this.control;
            }

            set
            {
                // Throws InvalidCastException unless the value is a ContentControl, before the
                // base is updated.
                this.control = (ContentControl)value;
                base.AdaptedObject = value;
            }
        }
    }
}
