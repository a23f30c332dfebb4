/*
 * Turns one OPC UA node into a tag import reference, the element type that
 * ITagImportService.CreateTags takes in its array.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public interface IOpcUaNodeToStructuredReferenceBaseConverter
    {
        ITagImportReference Convert(IOpcUaNode node);
    }
}
