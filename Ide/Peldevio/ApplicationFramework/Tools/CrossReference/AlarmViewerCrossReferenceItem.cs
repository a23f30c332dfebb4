/*
 * Records an alarm viewer's link to an alarm server: the server ID, port and maximum alarm event
 * count, each written as an XML attribute of an element typed AlarmViewerItem. The public virtual
 * properties serve XmlSerializer. The explicit IAlarmViewerCrossReferenceItem members give
 * read-only access by forwarding to those properties, so interface callers see any override a
 * subclass makes. The parameterless constructor exists for deserialization, and the other
 * constructor fills every field in one call.
 */
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    /// <summary>
    /// Cross reference for AlarmGridEx
    /// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem" />
    /// </summary>
    [XmlTypeAttribute("AlarmViewerItem")]
    public class AlarmViewerCrossReferenceItem : CrossReferenceItem, IAlarmViewerCrossReferenceItem
    {
        private string _serverID;
        private int _serverPort;
        private int _maximumAlarmEvents;
        /// <summary>
        /// serialization
        /// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem" />
        /// </summary>
        public AlarmViewerCrossReferenceItem()
        {
            // Starts ServerID as an empty string, so an item read from XML without a ServerID
            // attribute reports empty rather than null; port and event count stay 0.
            ServerID = string.Empty;
        }
        /// <summary>
        /// Passes empty target property and source names to the base; port and event count are
        /// stored as given, with no range check.
        /// </summary>
        public AlarmViewerCrossReferenceItem(string targetFullName, string serverID, int serverPort, int maximumAlarmEvents)
            : base(targetFullName, string.Empty, string.Empty)
        {
            ServerID = serverID;
            ServerPort = serverPort;
            MaximumAlarmEvents = maximumAlarmEvents;
        }

        /// <summary>
        /// Gets the specified ServerID<see cref="IAlarmViewerCrossReferenceItem"/> .
        /// </summary>
        /// <value>The specified ServerID<see cref="IAlarmViewerCrossReferenceItem"/></value>
        [XmlAttribute(AttributeName="ServerID")]
        public virtual string ServerID
        {
            get { return _serverID; }
            set { _serverID = value; }
        }

        /// <summary>
        /// Gets the specified ServerPort<see cref="IAlarmViewerCrossReferenceItem"/> .
        /// </summary>
        /// <value>The specified ServerPort<see cref="IAlarmViewerCrossReferenceItem"/></value>
        [XmlAttribute(AttributeName = "ServerPort")]
        public virtual int ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }

        /// <summary>
        /// Gets the specified MaximumAlarmEvents<see cref="IAlarmViewerCrossReferenceItem"/> .
        /// </summary>
        /// <value>The specified MaximumAlarmEvents<see cref="IAlarmViewerCrossReferenceItem"/></value>
        [XmlAttribute(AttributeName = "MaximumAlarmEvents")]
        public virtual int MaximumAlarmEvents
        {
            get { return _maximumAlarmEvents; }
            set { _maximumAlarmEvents = value; }
        }

        #region overrides

        public override string ToString()
        {
            // Shows only TargetFullName and ServerID; port and maximum event count do not appear.
            return string.Format("TargetDependency: TargetFullName='{0}', ServerID{1}'", TargetFullName, ServerID);
        }
        #endregion

        /// <summary>
        /// Getter only, so interface callers cannot change the server ID.
        /// </summary>
        string IAlarmViewerCrossReferenceItem.ServerID
        {
            get { return ServerID; }
        }

        int IAlarmViewerCrossReferenceItem.ServerPort
        {
            get { return ServerPort; }
        }

        int IAlarmViewerCrossReferenceItem.MaximumAlarmEvents
        {
            get { return MaximumAlarmEvents; }
        }
	}

}
