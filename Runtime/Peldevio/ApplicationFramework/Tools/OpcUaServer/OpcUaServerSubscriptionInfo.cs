/*
 * Holds the per-update-rate record used by OpcUaServerTagInfo: a count of subscribers at that
 * rate, and a flag that is set when the tag value changes and cleared once that rate has handled
 * the change.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    public class OpcUaServerSubscriptionInfo
    {
        private int referenceCount;
        private bool hasValueChanged;
        public OpcUaServerSubscriptionInfo()
        {
            ReferenceCount = 0;
        }
        public int ReferenceCount
        {
            get
            {
                return referenceCount;
            }
            set
            {
                referenceCount = value;
            }
        }
        public bool HasValueChanged
        {
            get
            { 
                return hasValueChanged; 
            } 
            set
            { 
                hasValueChanged = value; 
            } 
        }        
    }
}
