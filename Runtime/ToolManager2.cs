/*
 * Loads, initializes, runs and stops a set of tools on behalf of the IToolManager interface. The
 * constructor registers the instance in the shared service container and builds the ToolManager3
 * collection from an XML info reader and a loader. Start times Init and then RunTools. Init loads
 * the tools once from the assembly path, wires each one through AddTool, and then initializes any
 * tool that is not yet initialized. Caught load, init and run failures are reported through
 * ErrorOnToolWireUp rather than rethrown. The _initialized and _isRunning flags let AddTool bring
 * a tool up to whatever stage the manager has already reached.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.Event;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.ToolManager;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Measurement;
using log4net;

internal sealed class ToolManager2 : IToolManager
{
    private static readonly ILog Logger = LogManager.GetLogger(typeof (ToolManager2));

    /// <summary>
    /// Holds the loaded tools; LoadTools fills it, and every other loop iterates it in load order.
    /// </summary>
    [NonSerialized] private readonly ToolManager3 _tools;
    /// <summary>
    /// Set only after InitTools finishes; AddTool then initializes a tool itself.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Set by RunTools and cleared by Stop; guards against running the tools twice and makes
    /// AddTool run a new tool.
    /// </summary>
    private bool _isRunning;
    private readonly ServiceContainerCF serviceContainer;
    private readonly bool _isRuntimeParam;

    /// <summary>
    /// Asserts that application is not null and that assemblyName names an existing file; the path
    /// is kept for LoadTools.
    /// </summary>
    public ToolManager2(bool isRuntime, ICoreApplication application, string assemblyName)
    {
        Assert.IsNotNull(application, "The value cannot be null");
        Assert.IsTrue(File.Exists(assemblyName), "The condition cannot be false");

        _isRuntimeParam = isRuntime;
        ExitCode = ExitCode.Success;
        this._assemblyPath = assemblyName;

        // The loader is given this manager, so it can reach the manager while it loads.
        _tools = new ToolManager3(new XmlToolInfoReader(), new ToolLoader(this));

        serviceContainer = ServiceContainerCF.Instance;
        // Registers this instance in the process-wide container as the IToolManager service.
        serviceContainer.AddService(typeof(IToolManager), this);
    }

    private bool Runtime
    {
        get { return this._isRuntimeParam; }
    }

    private ExitCode ExitCode { get; set; }

    private string GetToolsPath()
    {
        return Path.GetDirectoryName(GetType().Assembly.ManifestModule.FullyQualifiedName);
    }

    /// <summary>
    /// Nests the Init and RunTools timings inside a Total timing. The check flag is set to
    /// ShowContextTime while the stages run and is reset to None once both finish.
    /// </summary>
    private void Start()
    {
        StopWatchCF.CheckFlag = StopWatchCF.Flags.ShowContextTime;
        StopWatchCF.SetTimestamp("ToolManager", "Start", "Total");
        StopWatchCF.SetTimestamp("ToolManager", "Init", "Total");
        Init();
        StopWatchCF.ReportAndRemoveTimestamp("ToolManager", "Init", "Total");
        StopWatchCF.SetTimestamp("ToolManager", "RunTools", "Total");
        RunTools();
        StopWatchCF.ReportAndRemoveTimestamp("ToolManager", "RunTools", "Total");
        StopWatchCF.ReportAndRemoveTimestamp("ToolManager", "Start", "Total");
        StopWatchCF.CheckFlag = StopWatchCF.Flags.None;
    }

    private void Init()
    {
        Logger.Info("Initializing ToolManager");
        Logger.DebugFormat("ToolManager.Runtime:{0}", Runtime);

        // Only a missing file or an invalid operation during loading is turned into an
        // ErrorOnToolWireUp event; InitTools still runs on whatever was loaded.
        try
        {
            LoadTools();
        }
        catch (FileNotFoundException e)
        {
            ErrorOnToolWireUp.Fire(this, new EventArgs<Exception>(e));
        }
        catch (InvalidOperationException e)
        {
            ErrorOnToolWireUp.Fire(this, new EventArgs<Exception>(e));
        }

        InitTools();
        _initialized = true;
        Logger.Debug("Initializing finished");
    }

    public void LoadTools()
    {
        // Returns at once when any tool is already present. If a load produced zero tools, a later
        // call loads again.
        if (_tools.Any())
        {
            return; //tools already loaded
        }

        OnLoadTools.Fire(this, new EventArgs<string>("Loading tools"));
        this._tools.LoadTools(_assemblyPath);
        // Each loaded tool gets its owner set and its services registered before any tool is
        // initialized.
        foreach (var tool in _tools)
        {
            AddTool(tool);
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void InitTools()
    {
        Logger.Debug("Init tools");
        OnInitTools.Fire(this, new EventArgs<string>("Initiating Tools"));
        foreach (ITool tool in _tools)
        {
            try
            {
                // Skips tools that are already initialized, so a tool is not initialized twice.
                if (!(tool.IsInitialized()))
                {
                    var toolName = tool.Name;
                    StopWatchCF.SetTimestamp("ToolManager", "Init", toolName);
                    tool.Init();
                    ToolInitialized.Fire(tool, EventArgs.Empty);
                    StopWatchCF.ReportAndRemoveTimestamp("ToolManager", "Init", toolName);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = "Failed to init {0} tool.".InvariantFormat(tool.Name);
                if (StopWatchCF.ShowToolManagerTimes)
                    StopWatchCF.Send(errorMessage);
                ErrorOnToolWireUp.Fire(this, new EventArgs<Exception>(ex));
            }
        }
    }

    private void RunTools()
    {
        if (_isRunning)
        {
            return;
        }

        Logger.Debug("Run tools");
        OnRunTools.Fire(this, new EventArgs<string>("Starting Tools"));
        // Set before any tool runs, so a repeated call returns early even if some Run calls fail.
        _isRunning = true;
        foreach (ITool tool in _tools)
        {
            try
            {
                StopWatchCF.SetTimestamp("ToolManager", "RunTools", tool.Name);
                tool.Run();
                StopWatchCF.ReportAndRemoveTimestamp("ToolManager", "RunTools", tool.Name);
            }
            catch (ToolException e)
            {
                string errorMessage = "Exception while calling Run on tool: {0}".InvariantFormat(tool.Name);
                if (StopWatchCF.ShowToolManagerTimes)
                    StopWatchCF.Send(errorMessage);
                Logger.Error(errorMessage, e);
                ErrorOnToolWireUp.Fire(this, new EventArgs<Exception>(e));
            }
        }
    }

    private void StopTools()
    {
        Logger.Debug("Stop tools");
        foreach (ITool tool in _tools)
        {
            tool.Stop();
        }
    }

    private void Stop()
    {
        OnStopTools.Fire(this, new EventArgs<string>("Stopping tools"));
        // Cleared before the tools are stopped, so AddTool no longer runs new tools.
        _isRunning = false;
        StopTools();
    }

    private void StopStoppableTools()
    {
        Logger.Debug("Stop stoppable tools");
        // Unlike StopTools, this calls Stop only on tools that implement IStoppable and leaves the
        // others untouched.
        foreach (ITool tool in _tools)
        {
            var stoppable = tool as IStoppable;
            if (stoppable != null)
            {
                stoppable.Stop();
            }
        }
    }

    private void AddTool(ITool pTool)
    {
        OnToolAdded.Fire(this, EventArgs.Empty);
        // The owner is assigned before RegisterServices.
        pTool.Owner = ServiceContainerCF.Instance;
        pTool.RegisterServices();
        ToolRegisteredServices.Fire(pTool, EventArgs.Empty);

        // During the first load the flag is still false, so those tools are initialized later by
        // InitTools.
        if (_initialized)
        {
            pTool.Init();
            ToolInitialized.Fire(pTool, EventArgs.Empty);
        }

        if (_isRunning)
        {
            pTool.Run();
        }
    }

    private event EventHandler OnToolAdded;

    private event EventHandler ToolInitialized;

    private event EventHandler ToolRegisteredServices;

    #region IToolManager Members

    ExitCode IToolManager.ExitCode
    {
        [DebuggerStepThrough]
        get { return ExitCode; }
        [DebuggerStepThrough]
        set { ExitCode = value; }
    }

    private readonly string _assemblyPath;

    /// <summary>
    /// Each explicit interface event forwards its subscriptions to the matching private event that
    /// this class fires.
    /// </summary>
    event EventHandler IToolManager.OnToolAdded
    {
        add { OnToolAdded += value; }
        remove { OnToolAdded -= value; }
    }

    event EventHandler IToolManager.ToolInitialized
    {
        add { ToolInitialized += value; }
        remove { ToolInitialized -= value; }
    }

    event EventHandler IToolManager.ToolRegisteredServices
    {
        add { ToolRegisteredServices += value; }
        remove { ToolRegisteredServices -= value; }
    }

    bool IToolManager.Runtime
    {
        [DebuggerStepThrough]
        get { return Runtime; }
    }

    public event EventHandler<EventArgs<string>> OnLoadTools;

    public event EventHandler<EventArgs<string>> OnInitTools;

    /// <summary>
    /// Receives the exceptions that were caught while loading, initializing or running tools.
    /// </summary>
    public event EventHandler<EventArgs<Exception>> ErrorOnToolWireUp;

    public event EventHandler<EventArgs<string>> OnRunTools;

    public event EventHandler<EventArgs<string>> OnStopTools;

    [DebuggerStepThrough]
    void IToolManager.Stop()
    {
        Stop();
    }

    [DebuggerStepThrough]
    void IToolManager.StopStoppable()
    {
        StopStoppableTools();
    }

    [DebuggerStepThrough]
    void IToolManager.Start()
    {
        Start();
    }

    [DebuggerStepThrough]
    string IToolManager.GetToolsPath()
    {
        return GetToolsPath();
    }

    #endregion
}
