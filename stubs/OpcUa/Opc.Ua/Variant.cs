// Stand-in for the OPC UA stack (Opc.Ua): Variant, DataValue and the built-in type of a value.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Opc.Ua
{
    /// <summary>The built-in data types; the numbers are the ids of the specification.</summary>
    public enum BuiltInType
    {
        Null = 0,
        Boolean = 1,
        SByte = 2,
        Byte = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Float = 10,
        Double = 11,
        String = 12,
        DateTime = 13,
        Guid = 14,
        ByteString = 15,
        XmlElement = 16,
        NodeId = 17,
        ExpandedNodeId = 18,
        StatusCode = 19,
        QualifiedName = 20,
        LocalizedText = 21,
        ExtensionObject = 22,
        DataValue = 23,
        Variant = 24,
        DiagnosticInfo = 25,
        Number = 26,
        Integer = 27,
        UInteger = 28,
        Enumeration = 29
    }

    public sealed class TypeInfo
    {
        public TypeInfo(BuiltInType builtInType)
            : this(builtInType, ValueRanks.Scalar)
        {
        }

        public TypeInfo(BuiltInType builtInType, int valueRank)
        {
            BuiltInType = builtInType;
            ValueRank = valueRank;
        }

        public BuiltInType BuiltInType { get; }

        /// <summary>Scalar (-1) for a single value, OneDimension (1) for an array.</summary>
        public int ValueRank { get; }

        /// <summary>The built-in type of a .NET value.</summary>
        public static TypeInfo Construct(object value)
        {
            switch (value)
            {
                case null: return null;
                case bool _: return new TypeInfo(BuiltInType.Boolean);
                case sbyte _: return new TypeInfo(BuiltInType.SByte);
                case byte _: return new TypeInfo(BuiltInType.Byte);
                case short _: return new TypeInfo(BuiltInType.Int16);
                case ushort _: return new TypeInfo(BuiltInType.UInt16);
                case int _: return new TypeInfo(BuiltInType.Int32);
                case uint _: return new TypeInfo(BuiltInType.UInt32);
                case long _: return new TypeInfo(BuiltInType.Int64);
                case ulong _: return new TypeInfo(BuiltInType.UInt64);
                case float _: return new TypeInfo(BuiltInType.Float);
                case double _: return new TypeInfo(BuiltInType.Double);
                case string _: return new TypeInfo(BuiltInType.String);
                case DateTime _: return new TypeInfo(BuiltInType.DateTime);
                case Guid _: return new TypeInfo(BuiltInType.Guid);
                case byte[] _: return new TypeInfo(BuiltInType.ByteString);
                case NodeId _: return new TypeInfo(BuiltInType.NodeId);
                case StatusCode _: return new TypeInfo(BuiltInType.StatusCode);
                case Array _: return new TypeInfo(BuiltInType.ExtensionObject, ValueRanks.OneDimension);
                default: return new TypeInfo(BuiltInType.ExtensionObject);
            }
        }

        /// <summary>
        /// The built-in type of a data type node: the ids 1 to 29 of namespace 0 are the built-in types;
        /// any other type is followed up its super types in the type table.
        /// </summary>
        public static async Task<BuiltInType> GetBuiltInTypeAsync(NodeId datatypeId, ITypeTable typeTree, CancellationToken ct = default)
        {
            NodeId typeId = datatypeId;
            while (typeId is not null)
            {
                ct.ThrowIfCancellationRequested();
                if (typeId.NamespaceIndex == 0 && typeId.IdType == IdType.Numeric)
                {
                    uint id = (uint)typeId.Identifier;
                    if (id >= 1 && id <= (uint)BuiltInType.Enumeration)
                    {
                        return (BuiltInType)id;
                    }
                }

                if (typeTree is null)
                {
                    break;
                }

                typeId = await typeTree.FindSuperTypeAsync(typeId, ct).ConfigureAwait(false);
            }

            return BuiltInType.Null;
        }
    }

    /// <summary>The type hierarchy known to a session.</summary>
    public interface ITypeTable
    {
        Task<NodeId> FindSuperTypeAsync(NodeId typeId, CancellationToken ct = default);

        ITypeTable AsTypeTable();

        /// <summary>The reference type with the id, as the table knows it; null when it knows none.</summary>
        NodeId FindReferenceType(NodeId referenceTypeId);

        /// <summary>True when the type is the other type or one of its sub types.</summary>
        bool IsTypeOf(NodeId subTypeId, NodeId superTypeId);

        /// <summary>The data type of a variable type, with its built-in type and enumerated values.</summary>
        ExpandedDataType GetExpandedDataType(ExpandedNodeId typeDefinitionId);
    }

    /// <summary>A data type as the type table describes it.</summary>
    public class ExpandedDataType
    {
        public NodeId NodeId { get; set; }

        public BuiltInType BuiltInType { get; set; }

        /// <summary>The values of an enumerated data type; null for any other.</summary>
        public System.Collections.Generic.IList<EnumValue> EnumValues { get; set; }
    }

    /// <summary>One value of an enumerated data type, with the type of its value.</summary>
    public class EnumValue
    {
        public TypeInfo Value { get; set; }
    }

    public struct Variant : IEquatable<Variant>
    {
        public static readonly Variant Null = default(Variant);

        public Variant(object value)
        {
            Value = value is Variant variant ? variant.Value : value;
        }

        public object Value { get; }

        public TypeInfo TypeInfo => TypeInfo.Construct(Value);

        public bool Equals(Variant other)
        {
            return Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is Variant other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }

        public static bool operator ==(Variant a, Variant b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Variant a, Variant b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return Value?.ToString() ?? "(null)";
        }
    }

    public class DataValue
    {
        public Variant WrappedValue { get; set; }

        public object Value
        {
            get { return WrappedValue.Value; }
            set { WrappedValue = new Variant(value); }
        }

        public StatusCode StatusCode { get; set; }

        public DateTime SourceTimestamp { get; set; }

        public DateTime ServerTimestamp { get; set; }
    }

    public class DataValueCollection : System.Collections.Generic.List<DataValue>
    {
    }
}
