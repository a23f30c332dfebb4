/*
 * Serializable data for one action: a string-keyed property bag plus a list of parameter sets,
 * each of which is itself a string-keyed dictionary.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [DataContract]
    public class ActionDataContract
    {
        private Dictionary<string, object> _properties;
        private List<ActionParameters> _actionParameterInfo;

        public ActionDataContract()
        {
            // Both collections start empty only for objects built in code; DataContractSerializer
            // does not run this constructor, and the setters accept any value, null included.
            _properties = new Dictionary<string, object>();
            _actionParameterInfo = new List<ActionParameters>();
        }

        [DataMember]
        public Dictionary<string, object> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        [DataMember]
        public List<ActionParameters> ActionParameterInfo
        {
            get { return _actionParameterInfo; }
            set { _actionParameterInfo = value; }
        }
    }

    [DataContract]
    public class ActionParameters
    {
        private Dictionary<string, object> _Parameters;
        public ActionParameters()
        {
            _Parameters = new Dictionary<string, object>();
        }

        [DataMember]
        public Dictionary<string, object> Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }
    }
}
