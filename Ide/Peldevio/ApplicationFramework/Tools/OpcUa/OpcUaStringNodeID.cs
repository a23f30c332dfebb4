/*
 * Defines the string-identifier kind of OPC UA node id, which hands its parts to the generic base
 * and reports String as its type name.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	[TypeConverter(typeof(OpcUaStringNodeIdTypeConverter))]
	public class OpcUaStringNodeID : OpcUaNodeId<string>
	{
		public OpcUaStringNodeID(string nameSpacePrefix, string identifier, string browseName) : base(nameSpacePrefix, identifier, browseName)
		{
		}

		protected override string GetTypeName()
		{
			return NodeIdType.String.ToString();
		}
	}
}
