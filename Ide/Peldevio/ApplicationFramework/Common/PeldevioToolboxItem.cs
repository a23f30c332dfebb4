namespace Peldevio.ApplicationFramework.Common
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Runtime.Serialization;

    /// <summary>
    /// Peldevio Toolbox item to set a custom type name
    /// </summary>
    [Serializable]
    public class PeldevioToolboxItem : ToolboxItem
    {
        /// <summary>
        /// Data format name of toolbox items
        /// </summary>
        public static readonly string ToolboxItemFormat = typeof(ToolboxItem).FullName;

        /// <summary>
        /// The initialization values.
        /// </summary>
        private IDictionary<string, object> initializationValues;

        /// <summary>
        /// Initializes a new instance of the PeldevioToolboxItem class.
        /// </summary>
        /// <param name="type">Name of the type.</param>
        public PeldevioToolboxItem(System.Type type)
            : base(type)
        {
            // Starts with an empty dictionary so the constructor below can add to it at once.
            this.initializationValues = new Dictionary<string, object>();
        }

        /// <summary>
        /// Initializes a new instance of the PeldevioToolboxItem class.
        /// </summary>
        /// <param name="type">Name of the type.</param>
        /// <param name="initializationValueKey">The initialization value key.</param>
        /// <param name="initializationValue">The initialization value.</param>
        public PeldevioToolboxItem(System.Type type, string initializationValueKey, object initializationValue)
            : this(type)
        {
            // Dictionary.Add throws on a null key.
            this.InitializationValues.Add(initializationValueKey, initializationValue);
        }

        /// <summary>
        /// Gets or sets the initialization values.
        /// </summary>
        /// <value>The initialization values.</value>
        public IDictionary<string, object> InitializationValues
        {
            get
            {
                return this.initializationValues;
            }

            // A null value can be set here and is serialized as it stands.
            set
            {
                this.initializationValues = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the PeldevioToolboxItem class.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">StreamingContext information.</param>
        protected PeldevioToolboxItem(SerializationInfo info, StreamingContext context)
        {
            // The values are restored before the base state, in the same order that Serialize
            // writes them; the key must match the one used in Serialize.
            this.initializationValues = (IDictionary<string, object>)info.GetValue("initializationValues", typeof(IDictionary<string, object>));
            base.Deserialize(info, context);
        }

        /// <summary>
        /// This is helper method to serialize the toolboxitem instance
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">StreamingContext information.</param>
        protected override void Serialize(SerializationInfo info, StreamingContext context)
        {
            // The dictionary and every value in it must be serializable, or serialization fails
            // here.
            info.AddValue("initializationValues", this.initializationValues);
            base.Serialize(info, context);
        }
    }
}
