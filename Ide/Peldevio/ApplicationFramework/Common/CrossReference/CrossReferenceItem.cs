using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Common.CrossReference
{
	/// <summary>
	/// One binding entry: the source that feeds a target property. The three public string
	/// properties map to XML attributes Target, TargetProperty and Source.
	/// </summary>
	public class CrossReferenceItem : Core.Api.CrossReference.ICrossReferenceItem
	{
		/// <summary>
		/// Initializes a new instance of the CrossReferenceItem class.
		/// </summary>
		public CrossReferenceItem()
		{	
		}

		/// <summary>
		/// Initializes a new instance of the CrossReferenceItem class.
		/// </summary>
		/// <param name="targetFullName">Value used to for the TargetFullName property.</param>
		/// <param name="targetPropertyName">Value used to for the TargetPropertyName property.</param>
		/// <param name="sourceFullName">Value used to for the SourceFullName property.</param>
		public CrossReferenceItem(
			string targetFullName,
			string targetPropertyName,
			string sourceFullName)
		{
			// The values are stored as given, with no null or format checks. The derived target
			// names read TargetFullName and need it set before use.
			TargetFullName = targetFullName;
			TargetPropertyName = targetPropertyName;
			SourceFullName = sourceFullName;
		}

		/// <summary>
		/// Gets the target of the binding.
		/// </summary>
		/// <value>
		/// The target of the binding.
		/// </value>
		[XmlAttribute(AttributeName = "Target")]
		public string TargetFullName { get; set; }

		/// <summary>
		/// Gets or sets the name of the target property of the binding.
		/// </summary>
		[DefaultValue("")]
		[XmlAttribute(AttributeName = "TargetProperty")]
		public string TargetPropertyName { get; set; }

		/// <summary>
		/// Gets the target of the binding without the Entity name.
		/// </summary>
		/// <value>
		/// The target of the binding without the Entity name.
		/// </value>
		protected string TargetName => TargetFullName.Contains(Constants.DotChar)
			                               ? string.Format(
				                               CultureInfo.InvariantCulture,
				                               "{0}.{1}",
				                               TargetDesignerName,
				                               TargetFullName.Split(Constants.DotChar).Last())
			                               : TargetFullName;

		/// <summary>
		/// Gets the name of the Designer portion of the target.
		/// </summary>
		/// <remarks>
		/// The targets of a binding always have a designer name and then maybe
		/// specific designer name.  If there is only one name in the targetname
		/// then there is no designerA.designerB portion and the target itself
		/// must be the designer.
		/// </remarks>
		protected string TargetDesignerName => TargetFullName.Contains(Constants.DotChar)
			                                       ? TargetFullName.Split(Constants.DotChar).First()
			                                       : TargetFullName;

		/// <summary>
		/// Gets a value indicating whether a broken crossreference item 
		/// should be ignored and manual validation should be used instead.
		/// </summary>
		/// <value>
		/// a value indicating whether a broken crossreference item 
		/// should be ignored and manual validation should be used instead.
		/// </value>
		/// <remarks>
		/// In some cases the specific validation algorithm is not sufficient
		/// and applications may need to specify that this validation should
		/// be bypassed.  In most cases this property should be false.
		/// </remarks>
		protected virtual bool IgnoreValidation => false;

		/// <summary>
		/// Gets the name of the source for the binding.
		/// </summary>
		/// <value>
		/// The name of the source for the binding.
		/// </value>
		[DefaultValue("")]
		[XmlAttribute(AttributeName = "Source")]
		public string SourceFullName { get; set; }

		/// <summary>
		/// Returns a string representation of this object.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString()
		{
			// Example: source "S", target "A.B", property "Prop" gives "S <- A.B.Prop". The
			// culture is fixed so the text does not vary by machine.
			return string.Format(CultureInfo.InvariantCulture,
			                     "{0} <- {1}.{2}",
			                     SourceFullName,
			                     TargetFullName,
			                     TargetPropertyName);
		}

		/// <summary>
		/// Gets the SummaryText use in for display in parent pakcages.
		/// </summary>
		/// <value>
		/// The summary text use in for display in parent pakcages.
		/// </value>
		public virtual string SummaryText => ToString();

		#region ICrossReferenceItem Members

		/// <summary>
		/// The interface members below are explicit. They give callers of the interface read-only
		/// access, including to the protected TargetName, TargetDesignerName and IgnoreValidation,
		/// which are otherwise hidden from them.
		/// </summary>
		string Core.Api.CrossReference.ICrossReferenceItem.TargetFullName
		{
			[DebuggerStepThrough]
			get { return TargetFullName; }
		}

		string Core.Api.CrossReference.ICrossReferenceItem.TargetPropertyName
		{
			[DebuggerStepThrough]
			get { return TargetPropertyName; }
		}

		string Core.Api.CrossReference.ICrossReferenceItem.TargetName
		{
			[DebuggerStepThrough]
			get { return TargetName; }
		}

		string Core.Api.CrossReference.ICrossReferenceItem.TargetDesignerName
		{
			[DebuggerStepThrough]
			get { return TargetDesignerName; }
		}

		string Core.Api.CrossReference.ICrossReferenceItem.SourceFullName
		{
			[DebuggerStepThrough]
			get { return SourceFullName; }
		}

		bool Core.Api.CrossReference.ICrossReferenceItem.IgnoreValidation
		{
			[DebuggerStepThrough]
			get { return IgnoreValidation; }
		}

		#endregion

		#region Nested type: Constants

		/// <summary>
		/// Separator between the designer part and the rest of a target name.
		/// </summary>
		private static class Constants
		{
			public const char DotChar = '.';
		}

		#endregion
	}
}
