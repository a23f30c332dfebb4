/*
 * Refers to a screen by its numeric ID and name. XmlSerializer never sees the nullable ID
 * directly: ScreenIDForSerialization writes it as a string attribute, with an empty string
 * standing for no ID. Interface callers get read-only access to both values.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Utilities;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
	/// <summary>
	/// Cross reference item for objects that refer to a screen using its ID
    /// <see cref="CrossReferenceItem"/>
	/// </summary>

	[XmlType("ScreenIDItem")]
	public class ScreenIDCrossReferenceItem: CrossReferenceItem, IScreenIDCrossReferenceItem
    {
	    private UInt16? _screenId;
        private string _screenName;

        public ScreenIDCrossReferenceItem()
        {}
        
        /// <summary>
        /// Sets no target names on the base; only the screen ID and name are filled.
        /// </summary>
        public ScreenIDCrossReferenceItem(string screenName, UInt16? screenID)
        {
            ScreenID = screenID;
            ScreenName = screenName;
        }

		[XmlIgnore]
		public virtual UInt16? ScreenID
		{
			get { return _screenId; }
			set { _screenId = value; }
		}

		[XmlAttribute("ScreenID")]
		public string ScreenIDForSerialization
		{
			get { return ScreenID != null ? XmlConvert.ToString(ScreenID.Value) : string.Empty; }
			set 
			{
				 // An empty or missing value gives null; text that is not a 16-bit unsigned
				 // number, such as 70000, makes XmlConvert.ToUInt16 throw.
				 ScreenID = string.IsNullOrEmpty(value) ? default(UInt16?) : XmlConvert.ToUInt16(value);
			}
		}

		protected override bool IgnoreValidation
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// Gets or sets the ScreenName
        /// </summary>
        public virtual string ScreenName
        {
            get { return _screenName; }
            set { _screenName=value; }
        }

        UInt16? IScreenIDCrossReferenceItem.ScreenID
        {
            get {return ScreenID;}
        }

        string IScreenIDCrossReferenceItem.ScreenName
        {
            get { return ScreenName; }
        }
	}
}
