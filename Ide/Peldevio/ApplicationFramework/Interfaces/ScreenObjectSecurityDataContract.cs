using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides support for serializing and deserializing an object security element into a data contract.
    /// </summary>
    [DataContract]
    public class ScreenObjectSecurityDataContract
    {
        /// <summary>
        /// Initializes an instance of the ScreenObjectSecurityDataContract class.
        /// </summary>
        public ScreenObjectSecurityDataContract()
        {
            // The group list starts empty, so a new instance never exposes null before
            // deserialization.
            m_SecurityGroups = new List<string>();
        }
        private List<string> m_SecurityGroups;
        [DataMember]
        public List<string> SecurityGroups
        {
            get { return m_SecurityGroups; }
            set { m_SecurityGroups = value; }
        }

        /// <summary>
        /// Kept as a string rather than the VisibilityModes enum.
        /// </summary>
        private string m_VisibilityMode;

        /// <summary>
        /// Gets or sets the audit visibility mode of the WPF element.
        /// </summary>
        [DataMember]
        public string VisibilityMode
        {
            get { return m_VisibilityMode; }
            set { m_VisibilityMode = value; }
        }
    }
}
