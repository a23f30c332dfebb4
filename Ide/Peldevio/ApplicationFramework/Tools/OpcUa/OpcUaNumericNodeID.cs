/*
 * Wraps a numeric OPC UA identifier in a class with value equality, and defines the node-id kind
 * that uses it. That kind reports Numeric as its type name and is handled by a dedicated type
 * converter.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public class Numeric
	{
		public Numeric()
		{
		}

		public Numeric(uint value)
		{
			Value = value;
		}

		public uint Value { get; set; }

		public override string ToString()
		{
			return Value.ToString();
		}

		/// <summary>
		/// Equality and hashing both use only Value. Two instances holding 5 are equal and share a
		/// dictionary key, while null or another type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			var numeric = obj as Numeric;

			return numeric != null && numeric.Value == Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}

	[TypeConverter(typeof(OpcUaNumericNodeIdTypeConverter))]
	public class OpcUaNumericNodeID : OpcUaNodeId<Numeric>
	{
		public OpcUaNumericNodeID(string nameSpacePrefix, Numeric identifier, string browseName) : base(nameSpacePrefix, identifier, browseName)
		{
		}

		protected override string GetTypeName()
		{
			return NodeIdType.Numeric.ToString();
		}
	}
}
