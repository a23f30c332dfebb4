/*
 * Stores a URI reference in a form XML can carry. The Uri is split into its absoluteness flag and
 * original string, which serialize as attributes, and the Uri property rebuilds it on demand.
 */
using System;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    [XmlType("UriItem")]
    public class UriCrossReferenceItem : CrossReferenceItem
    {
        private bool isAbsoluteUri;
        private string originalString;

        /// <summary>
        /// Parameterless constructor required for XML serialization
        /// </summary>
        public UriCrossReferenceItem() {}

        /// <summary>
        /// The source name is set to empty. The uri argument must be non-null because its members
        /// are read immediately.
        /// </summary>
        public UriCrossReferenceItem(string targetFullName, string targetPropertyName, Uri uri)
            : base(targetFullName, targetPropertyName, string.Empty)
        {
            IsAbsoluteUri = uri.IsAbsoluteUri;
            OriginalString = uri.OriginalString;
        }

        [XmlAttribute]
        public virtual bool IsAbsoluteUri
        {
            get { return isAbsoluteUri; }
            set { isAbsoluteUri = value; }
        }

        [XmlAttribute]
        public virtual string OriginalString
        {
            get { return originalString; }
            set { originalString = value; }
        }

        public Uri Uri
        {
            // Builds a new Uri on each read; for example, Images/a.png stored with IsAbsoluteUri
            // false comes back relative. A null OriginalString makes the Uri constructor throw.
            get { return new Uri(OriginalString, IsAbsoluteUri ? UriKind.Absolute : UriKind.Relative); }
        }
    }
}
