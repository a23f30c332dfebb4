/*
 * Turns one OPC UA node into structured type info, one node at a time.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public interface IOpcUaNodeToStructuredTypeConverter
    {
        IStructuredTypeInfo Convert(IOpcUaNode node);
    }
}
