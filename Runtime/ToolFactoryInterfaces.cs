/*
 * Internal contracts for building tools: a reader turns XML, given as text or as a parsed
 * document, into name and value descriptors, a factory creates a tool from each descriptor, and a
 * collection enumerates tools and exposes a tool-carrying change event.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Core.Api.Event;
using Core.Api.Tools;

internal interface IToolFactory
{
   ITool CreateTool(IDescriptor descriptor);
}

internal interface IDescriptor
{
   string Name { get; set; }
   string Value { get; set; }
}

internal interface IDescriptorReader
{
   IEnumerable<IDescriptor> ParseDescriptors(string xml);
   IEnumerable<IDescriptor> ParseDescriptors(XDocument xml);
}

internal interface IToolCollection : IEnumerable<ITool>
{
   event EventHandler<EventArgs<ITool>> ToolsChanged;
}
