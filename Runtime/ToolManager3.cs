/*
 * Builds the tool list by reading descriptors from a directory and creating one tool per
 * descriptor through the factory. Each created tool raises ToolAdded. A creation failure of one of
 * four exception types is recorded as a ConfigurableTool carrying the error message, and loading
 * continues. After every descriptor is handled, the list is reordered so IPlatformFactoryTool
 * instances come first. Enumeration then yields that order. Each phase is timed with StopWatchCF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Core.Api.Event;
using Peldevio.ApplicationFramework.Measurement;
using log4net;
using Core.Api.Tools;

internal sealed class ToolManager3 : IToolCollection, IEnumerable<ITool>
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(ToolManager3));
    List<ITool> tools;
    readonly IDescriptorReader toolLoader;
    readonly IToolFactory toolCreater;
    public event EventHandler<EventArgs<ITool>> ToolAdded;

    public ToolManager3(IDescriptorReader toolLoader, IToolFactory toolCreater)
    {
        this.tools = new List<ITool>();
        this.toolLoader = toolLoader;
        this.toolCreater = toolCreater;
    }

    /// <summary>
    /// The interface event is forwarded to ToolAdded, so subscribers through either name get the
    /// same notifications.
    /// </summary>
    event EventHandler<EventArgs<ITool>> IToolCollection.ToolsChanged
    {
        add
        {
            ToolAdded += value;
        }
        remove
        {
            ToolAdded -= value;
        }
    }

    private void AddTool(ITool tool)
    {
        tools.Add(tool);
        // The event fires during loading, before the reorder, so subscribers see tools in
        // descriptor order.
        ToolAdded.Fire(this, new EventArgs<ITool>(tool));
    }
    public void LoadTools(string toolDirectory)
    {
        // Reloading discards earlier tools without raising any event for them.
        tools.Clear();
        StopWatchCF.SetTimestamp("Tools", "LoadTools", "LoadToolInfos");
        IEnumerable<IDescriptor> toolInfos = toolLoader.ParseDescriptors(toolDirectory);
        StopWatchCF.ReportAndRemoveTimestamp("Tools", "LoadTools", "LoadToolInfos");
        InitAndAddTools(toolInfos);

    }
    private void InitAndAddTools(IEnumerable<IDescriptor> toolInfos)
    {
        foreach (IDescriptor toolInfo in toolInfos)
        {
            StopWatchCF.SetTimestamp("Tools", "CreateTool", toolInfo.Value);
            AddTool(toolInfo);
            StopWatchCF.ReportAndRemoveTimestamp("Tools", "CreateTool", toolInfo.Value);
        }
        // Ordering on a bool puts true before false, and LINQ ordering is stable. For descriptors
        // A, P1, B, P2, where P1 and P2 are platform factories, the result is P1, P2, A, B.
        this.tools = tools.OrderByDescending(t => t is IPlatformFactoryTool).ToList();}



    private void AddTool(IDescriptor toolInfo)
    {
        try
        {
            ITool tool;
            tool = toolCreater.CreateTool(toolInfo);
            if (tool == null)
            {
                // A null result from the factory is skipped with no placeholder and no log entry.
                return;
            }
            AddTool(tool);
            Log.InfoFormat("Loaded tool: {0}", tool.Name);
        }
        catch (IOException e)
        {
            AddTool(toolInfo, e);
        }
        catch (XmlException e)
        {
            AddTool(toolInfo, e);
        }
        catch (TypeLoadException e)
        {
            AddTool(toolInfo, e);
        }
        catch (InvalidOperationException e)
        {
            AddTool(toolInfo, e);
        }
    }
    private void AddTool(IDescriptor toolInfo, Exception e)
    {
        // Exceptions of any other type are not caught here. They leave LoadTools and stop the
        // remaining descriptors from loading.
        AddTool(new ConfigurableTool(e.Message));
        if (StopWatchCF.ShowToolManagerTimes)
        {
            StopWatchCF.Send("Bad Tool {0} in {1}".InvariantFormat(toolInfo.Value, toolInfo.Name));
        }
    }
    public IEnumerator<ITool> GetEnumerator()
    {
        return tools.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return tools.GetEnumerator();
    }
}
