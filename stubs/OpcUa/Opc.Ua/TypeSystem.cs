// Stand-in for the OPC UA stack (Opc.Ua): value ranks, access levels, node id lists and the system type of a data type, with the numbers of the specification.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Opc.Ua
{
    /// <summary>The value ranks of the specification.</summary>
    public static class ValueRanks
    {
        public const int OneOrMoreDimensions = 0;
        public const int Scalar = -1;
        public const int OneDimension = 1;
    }

    /// <summary>The bits of a node's (user) access level.</summary>
    [Flags]
    public enum AccessLevels : byte
    {
        None = 0,
        CurrentRead = 1,
        CurrentWrite = 2,
        HistoryRead = 4,
        HistoryWrite = 8
    }

    public class NodeIdCollection : List<NodeId>
    {
        public NodeIdCollection()
        {
        }

        public NodeIdCollection(IEnumerable<NodeId> collection) : base(collection)
        {
        }
    }

    /// <summary>Well-known variable nodes of every server, by the name the tag import uses.</summary>
    public static class VariableIds
    {
        public static readonly NodeId Server_NamespaceArray = Variables.Server_NamespaceArray;
    }

    /// <summary>Makes the objects of structured types; this stand-in knows no structured type.</summary>
    public interface IEncodeableFactory
    {
    }

    public class EncodeableFactory : IEncodeableFactory
    {
        public static IEncodeableFactory Create()
        {
            return new EncodeableFactory();
        }
    }

    public static class DataTypes
    {
        /// <summary>
        /// The .NET type of the values of a data type: the built-in types (ids 1 to 21 of namespace 0)
        /// have one; any other data type gives null.
        /// </summary>
        public static Type GetSystemType(NodeId datatypeId, IEncodeableFactory factory)
        {
            if (datatypeId is null || datatypeId.NamespaceIndex != 0 || datatypeId.IdType != IdType.Numeric)
            {
                return null;
            }

            switch ((BuiltInType)(uint)datatypeId.Identifier)
            {
                case BuiltInType.Boolean: return typeof(bool);
                case BuiltInType.SByte: return typeof(sbyte);
                case BuiltInType.Byte: return typeof(byte);
                case BuiltInType.Int16: return typeof(short);
                case BuiltInType.UInt16: return typeof(ushort);
                case BuiltInType.Int32: return typeof(int);
                case BuiltInType.UInt32: return typeof(uint);
                case BuiltInType.Int64: return typeof(long);
                case BuiltInType.UInt64: return typeof(ulong);
                case BuiltInType.Float: return typeof(float);
                case BuiltInType.Double: return typeof(double);
                case BuiltInType.String: return typeof(string);
                case BuiltInType.DateTime: return typeof(DateTime);
                case BuiltInType.Guid: return typeof(Guid);
                case BuiltInType.ByteString: return typeof(byte[]);
                case BuiltInType.XmlElement: return typeof(XmlElement);
                case BuiltInType.NodeId: return typeof(NodeId);
                case BuiltInType.ExpandedNodeId: return typeof(ExpandedNodeId);
                case BuiltInType.StatusCode: return typeof(StatusCode);
                case BuiltInType.QualifiedName: return typeof(QualifiedName);
                case BuiltInType.LocalizedText: return typeof(LocalizedText);
                default: return null;
            }
        }
    }
}
