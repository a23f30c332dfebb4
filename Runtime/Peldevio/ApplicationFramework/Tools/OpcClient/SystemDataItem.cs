using System;
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	/// <summary>
	/// This class represents system data item. An instance of this class is created for each system data item.
	/// </summary>
	[PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.SystemDataItemTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public class SystemDataItem : GlobalDataItem, ISystemDataItem
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public SystemDataItem()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="initialValue">Initial Value.</param>
		public SystemDataItem(
			string systemTagInfoName,
			VariantValue initialValue)
		{
			// Only the tag info name and initial value are set; base state stays as the
			// parameterless base constructor leaves it.
			SystemTagInfoName = systemTagInfoName;
			InitialValue = initialValue;
		}
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			VariantValue initialValue,
			short arraySize)
			: base(name, dataType, size, offset, gain, indexRegisterNumber, 
			logToAuditTrail, triggerName, arraySize)
		{
			// Adds the sub item at index 0 before anything else, because UpdateSystemValue reads
			// this[0].DataItems to push new values to linked data items.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			// SystemTagInfoName is the key returned through ISystemDataItem, so every constructor
			// sets it.
			SystemTagInfoName = systemTagInfoName;
			// The initial value is stored after the base part is built, so it overrides any
			// default the base constructor set.
			InitialValue = initialValue;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="initialValue">Initial value</param>
		/// <param name="arraySize">Array Size</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			VariantValue initialValue,
			short arraySize)
			: base(name, dataType, size, offset, gain, indexRegisterNumber,
			logToAuditTrail, triggerName, accessRight, arraySize)
		{
			// Same as the other overloads: index 0 must exist before UpdateSystemValue runs, or
			// this[0] has nothing to read.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			SystemTagInfoName = systemTagInfoName;
			InitialValue = initialValue;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="initialValue">Initial value</param>
		/// <param name="arraySize">Array Size</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			VariantValue initialValue,
			short arraySize)
			: base(name, dataType, size, offset, gain, indexRegisterNumber,
			logToAuditTrail, triggerName, accessRight, pollGroupName, arraySize)
		{
			// Index 0 holds the data items that UpdateSystemValue updates, so it is created here
			// with the base settings already in place.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			SystemTagInfoName = systemTagInfoName;
			InitialValue = initialValue;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="arraySize">Array Size</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			short arraySize)
			:
			base(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive, arraySize)
		{
			// This overload takes no initial value, so InitialValue keeps whatever the base
			// constructor gave it.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			SystemTagInfoName = systemTagInfoName;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="initialValue">Initial value</param>
		/// <param name="arraySize">Array Size</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			VariantValue initialValue,
			short arraySize)
			:
			base(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive, arraySize)
		{
			// The sub item at index 0 is what UpdateSystemValue iterates when it pushes values to
			// linked items.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			SystemTagInfoName = systemTagInfoName;
			InitialValue = initialValue;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="nonVolatile">Non Volatile</param>
		/// <param name="initialValue">Initial value</param>
		/// <param name="arraySize">Array Size</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			bool nonVolatile,
			VariantValue initialValue,
			short arraySize)
			:
			base(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, arraySize)
		{
			// The nonVolatile flag goes to the base only; this class adds just the index-0 sub
			// item, the tag info name and the initial value.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			SystemTagInfoName = systemTagInfoName;
			InitialValue = initialValue;
		}
		
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="nonVolatile">Non Volatile</param>
		/// <param name="initialValue">Initial value</param>
		/// <param name="globalDataType">GlobalDataType</param>
		/// <param name="arraySize">Array size of tag group.</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			bool nonVolatile,
			VariantValue initialValue,
			BEDATATYPE globalDataType,
			short arraySize)
			: base(
			name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, globalDataType,
			arraySize)
		{
			// The globalDataType is handled by the base; this class adds only the index-0 sub item
			// and its own two fields.
			GlobalDataSubItems.Add(new GlobalDataSubItem());

			SystemTagInfoName = systemTagInfoName;
			InitialValue = initialValue;
		}


		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="nonVolatile">Non Volatile</param>
		/// <param name="globalDataType">GlobalDataType</param>
		/// <param name="arraySize">Array size of tag group.</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			bool nonVolatile,
			BEDATATYPE globalDataType,
			short arraySize)
			: base(
			name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive, nonVolatile, globalDataType,
			arraySize)
		{
			// This overload adds no sub item here, so any later this[0] access depends on what the
			// base constructor set up.
			SystemTagInfoName = systemTagInfoName;
		}

		
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="nonVolatile">Non Volatile</param>
		/// <param name="globalDataType">GlobalDataType</param>
		/// <param name="description">Tag description</param>
		/// <param name="arraySize">Array size of tag group.</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name, 
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			bool nonVolatile,
			BEDATATYPE globalDataType,
			string description,
			short arraySize)
			: base(
			name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive,
			nonVolatile, globalDataType, description, arraySize)
		{
			// Like the overload above, this adds no sub item and sets no initial value; only the
			// tag info name is stored.
			SystemTagInfoName = systemTagInfoName;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="nonVolatile">Non Volatile</param>
		/// <param name="globalDataType">GlobalDataType</param>
		/// <param name="description">Tag description</param>
		/// <param name="arraySize">Array size of tag group.</param>
		/// <param name="readExpression">Read Expression</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			bool nonVolatile,
			BEDATATYPE globalDataType,
			string description,
			short arraySize,
			string readExpression)
			: base(
			name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive,
			nonVolatile, globalDataType, description, arraySize, readExpression)
		{
			// The read expression is passed to the base; this class stores only the tag info name.
			SystemTagInfoName = systemTagInfoName;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="systemTagInfoName">Name of Systemtaginfo.</param>
		/// <param name="name">Name of variable.</param>
		/// <param name="dataType">DataType of Variable.</param>
		/// <param name="size">Size</param>
		/// <param name="offset">Offset</param>
		/// <param name="gain">Gain</param>
		/// <param name="indexRegisterNumber">Index register number</param>
		/// <param name="logToAuditTrail">Log to Audit Trail</param>
		/// <param name="triggerName">Trigger name</param>
		/// <param name="accessRight">Access right</param>
		/// <param name="pollGroupName">Poll group name</param>
		/// <param name="alwaysActive">Always Active</param>
		/// <param name="nonVolatile">Non Volatile</param>
		/// <param name="globalDataType">GlobalDataType</param>
		/// <param name="description">Tag description</param>
		/// <param name="arraySize">Array size of tag group.</param>
		/// <param name="readExpression">Read Expression</param>
		/// <param name="writeExpression">Write Expression</param>
		public SystemDataItem(
			string systemTagInfoName,
			string name,
			BEDATATYPE dataType,
			short size,
			double offset,
			double gain,
			short indexRegisterNumber,
			bool logToAuditTrail,
			string triggerName,
			AccessRights accessRight,
			string pollGroupName,
			bool alwaysActive,
			bool nonVolatile,
			BEDATATYPE globalDataType,
			string description,
			short arraySize,
			string readExpression,
			string writeExpression)
			: base(
			name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail,
			triggerName, accessRight, pollGroupName, alwaysActive,
			nonVolatile, globalDataType, description, arraySize, readExpression, writeExpression)
		{
			// The write expression is passed to the base; this class stores only the tag info
			// name.
			SystemTagInfoName = systemTagInfoName;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Name of the system tag info.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public virtual string SystemTagInfoName { get; set; }

		/// <summary>
		/// Returning true marks every system tag as internal to the base class, whatever the
		/// constructor arguments were.
		/// </summary>
		protected override bool IsInternalVariable { get { return true; } }

		#endregion

		#region System Data Item BatchWrite Methods

		/// <summary>
		/// Updates Value.
		/// Typically used by runtime. Uses GwBatchWrite.
		/// </summary>
		/// <param name="value">value</param>
		/// <returns>true on successful write.</returns>
		protected override bool BatchWrite(object value)
		{
			// Runtime writes go through the shared three-argument overload with the data exchange
			// flag set to false.
			return BatchWrite(value, true, false);
		}

		/// <summary>
		/// Updates Value.
		/// Typically used by data exchange. Uses GwBatchWrite
		/// </summary>
		/// <param name="value">value</param>
		/// <returns>true on successful write.</returns>
		protected override bool BatchWriteForDataExchange(object value)
		{
			// Same path as a runtime write, except the last flag is true so the base can tell data
			// exchange writes apart.
			return BatchWrite(value, true, true);
		}

		/// <summary>
		/// Not used anyway. Leave empty.
		/// </summary>
		/// <param name="value">value</param>
		protected override void UpdateInternalValueOnBatchWrite(object value)
		{
		}


		/// <summary>
		/// Updates System data item value.
		/// It Updates Global data item and its write expression data items (Private variables may be hidden into write expression)
		/// </summary>
		/// <param name="newValue">value type of Global Data Item.</param>
		/// <param name="forceValueUpdate">This parameter specifies if the value has to be forced for the value items irrespective of
		/// the UpdateEnabled flag being set to false or not.</param>
		protected virtual void UpdateSystemValue(
			VariantValue newValue, bool forceValueUpdate)
		{
			// The item's own value is updated first, so linked data items never hold a value newer
			// than this one.
			UpdateValue(newValue, null, true, forceValueUpdate);

			// update the write expression data items.
			foreach (IDataItem dataItem in (this[0].DataItems))
			{
				// The force flag is passed through unchanged, so linked items get the same
				// treatment as this item: forced past a disabled UpdateEnabled, or assigned
				// normally.
				if (forceValueUpdate)
				{
					// SetValueForced writes even when the linked item has updates disabled.
					dataItem.SetValueForced(newValue);
				}
				else
				{
					// A plain assignment is subject to the linked item's own update rules.
					dataItem.Value = newValue;
				}
			}
		}

		#endregion

		#region ISystemDataItem explicit interface implementations

		/// <summary>
		/// Updates System data item value.
		/// It Updates Global data item and its write expression data items (Private variables may be hidden into write expression)
		/// </summary>
		/// <param name="newValue">value type of Global Data Item.</param>
		/// <param name="forceValueUpdate">This parameter specifies if the value has to be forced for the value items irrespective of
		/// the UpdateEnabled flag being set to false or not.</param>
		void ISystemDataItem.UpdateSystemValue(VariantValue newValue, bool forceValueUpdate)
		{
			// The explicit interface member forwards to the protected virtual method, so subclass
			// overrides also apply to calls made through ISystemDataItem.
			UpdateSystemValue(newValue, forceValueUpdate);
		}

		/// <summary>
		/// Returns system tag info name.
		/// </summary>
		string ISystemDataItem.SystemTagInfoName
		{
			// Returns the virtual property, so a subclass override is also seen by callers using
			// the interface.
			get { return SystemTagInfoName; }
		}

		#endregion
	}
}
