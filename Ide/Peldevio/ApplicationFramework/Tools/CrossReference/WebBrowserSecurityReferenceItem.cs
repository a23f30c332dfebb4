using System;
using System.Xml;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    /// <summary>
    /// information about the web browser security relationship of an object in Peldevio
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute("WebBrowserSecurityItem")]
    public class WebBrowserSecurityReferenceItem : Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem
    {
        private bool _securityGroupsRequired;
        private VisibilityModes _visibilityModeOnAccessDenied;

        /// <summary>
        /// serialization
        /// <see cref="Core.Api.CrossReference.ICrossReferenceItem"/>
        /// </summary>
        public WebBrowserSecurityReferenceItem() 
        { 

        }

        /// <summary>
        /// The source full name is always empty for this item.
        /// </summary>
        public WebBrowserSecurityReferenceItem(string targetFullName, String targetPropertyName, 
			bool securityGroupsRequired, VisibilityModes visibilityModeOnAccessDenied)
            : base(targetFullName, targetPropertyName, String.Empty)
        {
			SecurityGroupsRequired = securityGroupsRequired;
            VisibilityModeOnAccessDenied = visibilityModeOnAccessDenied;
        }

		/// <summary>
		/// Security groups required
		/// </summary>
		[XmlAttribute]
		public virtual bool SecurityGroupsRequired
		{
			get { return _securityGroupsRequired; }
			set { _securityGroupsRequired = value; }
		}


		/// <summary>
		/// The visibility mode that should be applied in case of access denied
		/// </summary>
		[XmlAttribute]
		public virtual VisibilityModes VisibilityModeOnAccessDenied
        {
            get { return _visibilityModeOnAccessDenied; }
            set { _visibilityModeOnAccessDenied = value; }
        }
    }
}
