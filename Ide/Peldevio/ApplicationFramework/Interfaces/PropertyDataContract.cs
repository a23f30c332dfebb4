using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This class is used to serialize and deserialize the runtime properties of a WPF element.
    /// </summary>
    [DataContract]
    [KnownType(typeof(VariantValue))]
    [KnownType(typeof(VariantValue[]))]
    [KnownType(typeof(FileDirectory))]
    public class PropertyDataContract
    {
        /// <summary>
        /// The values are serialized as object, so any concrete type in them must be a known type;
        /// three are declared on the class.
        /// </summary>
        private Dictionary<string, object> m_Properties;

        /// <summary>
        /// Actions of the element keyed by name, each in its serialized contract form.
        /// </summary>
        private Dictionary<string, ActionDataContract> m_Actions;

        /// <summary>
        /// Initializes a new instance of the PropertyDataContract class.
        /// </summary>
        public PropertyDataContract()
        {
            // Both dictionaries start empty, so a new contract never exposes null before
            // deserialization.
            m_Properties = new Dictionary<string, object>();
            m_Actions = new Dictionary<string, ActionDataContract>();
        }

        /// <summary>
        /// Gets or sets a list of properties of a WPF element.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> Properties
        {
            get { return m_Properties; }
            set { m_Properties = value; }
        }
        /// <summary>
        /// Gets a list of actions of a WPF element
        /// </summary>
        [DataMember]
        public Dictionary<string, ActionDataContract> Actions
        {
            get { return m_Actions; }
            set { m_Actions = value; }
        }
    }//end of PropertyDataContract
}
