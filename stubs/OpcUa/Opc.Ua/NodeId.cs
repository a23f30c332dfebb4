// Stand-in for the OPC UA stack (Opc.Ua): node identifiers, as the callers build, clone and compare them.
using System;

namespace Opc.Ua
{
    public enum IdType
    {
        Numeric = 0,
        String = 1,
        Guid = 2,
        Opaque = 3
    }

    public class NodeId : ICloneable, IEquatable<NodeId>
    {
        public NodeId(uint value)
            : this(value, 0)
        {
        }

        public NodeId(uint value, ushort namespaceIndex)
        {
            NamespaceIndex = namespaceIndex;
            IdType = IdType.Numeric;
            Identifier = value;
        }

        public NodeId(string value, ushort namespaceIndex)
        {
            NamespaceIndex = namespaceIndex;
            IdType = IdType.String;
            Identifier = value ?? string.Empty;
        }

        public NodeId(NodeId value)
        {
            NamespaceIndex = value.NamespaceIndex;
            IdType = value.IdType;
            Identifier = value.Identifier;
        }

        public NodeId(object value, ushort namespaceIndex)
        {
            NamespaceIndex = namespaceIndex;
            switch (value)
            {
                case null:
                    IdType = IdType.Numeric;
                    Identifier = 0u;
                    break;
                case string text:
                    IdType = IdType.String;
                    Identifier = text;
                    break;
                case Guid guid:
                    IdType = IdType.Guid;
                    Identifier = guid;
                    break;
                case byte[] bytes:
                    IdType = IdType.Opaque;
                    Identifier = bytes;
                    break;
                default:
                    IdType = IdType.Numeric;
                    Identifier = Convert.ToUInt32(value);
                    break;
            }
        }

        public ushort NamespaceIndex { get; }

        public IdType IdType { get; }

        public object Identifier { get; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public bool Equals(NodeId other)
        {
            return other is not null && NamespaceIndex == other.NamespaceIndex && IdType == other.IdType && Equals(Identifier, other.Identifier);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NodeId);
        }

        public override int GetHashCode()
        {
            return (NamespaceIndex * 397) ^ (Identifier?.GetHashCode() ?? 0);
        }

        public static bool operator ==(NodeId a, NodeId b)
        {
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(NodeId a, NodeId b)
        {
            return !(a == b);
        }

        /// <summary>The text form of the specification: "ns=2;s=Name", "i=2255".</summary>
        public override string ToString()
        {
            string prefix = NamespaceIndex == 0 ? string.Empty : "ns=" + NamespaceIndex + ";";
            switch (IdType)
            {
                case IdType.String:
                    return prefix + "s=" + Identifier;
                case IdType.Guid:
                    return prefix + "g=" + Identifier;
                case IdType.Opaque:
                    return prefix + "b=" + Convert.ToBase64String((byte[])Identifier);
                default:
                    return prefix + "i=" + Identifier;
            }
        }
    }
}
