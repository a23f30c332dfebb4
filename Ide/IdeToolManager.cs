/*
 * Drives the lifecycle of every tool found through MEF composition. The constructor puts the
 * manager and the catalog into the shared service container. BeginStart then composes the imported
 * tools, raises the added event once and orders the tools by dependency. It then takes them
 * through service registration, feature-access registration, initialization and run, each phase
 * wrapped in a Stopwatch given the log4net logger. Stop walks the list backwards and logs each
 * tool's failure, so the remaining tools still stop.
 */
using Core.Api.Application;
using Core.Api.Service;
using Core.Api.Service.Exceptions;
using Core.Api.Tools;
using Core.Engine.ToolManager;
using Core.Utilities.Assertion;
using Core.Utility.ToolsCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

/// <summary>
/// IdeToolManager manages all tools related to the project. Load/Unload
/// tools are responsibilities of IdeToolManager, which implements
/// <see cref="IToolManagerIde"/> interface. IToolManagerIde is used
/// to query tools or initialize those that hasn't been initialized.
/// </summary>
[Export(typeof(IToolManagerIde))]
internal sealed class IdeToolManager : IToolManagerIde
{
    #region static_field
    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(IdeToolManager));
    #endregion

    private readonly Core.Api.Tools.IMefCatalogService _mefCatalog;

    private readonly IServiceContainerCF _services;

    private EventHandler _onToolInitialized;

    private EventHandler _onToolAdded;

    private EventHandler _onToolRegisteredServices;

    /// <summary>
    /// Only stored and returned through the interface; nothing in this class reads it.
    /// </summary>
    private ExitCode _exitCode;

    /// <summary>
    /// Filled by _mefCatalog.Compose during Init; Sort later assigns a new ordered list, so a
    /// reference taken from Tools before sorting still points to the unsorted list.
    /// </summary>
    [ImportMany(typeof(ITool))]
    internal IList<ITool> ImportedTools { get; private set; }

    /// <summary>
    /// Registers itself and the catalog in the singleton container, so tools composed later can
    /// resolve either from the container they are given as Owner.
    /// </summary>
    internal IdeToolManager(ICoreApplication application, IMefCatalogService mefCatalog)
    {
        Assert.IsNotNull(mefCatalog, Resource.ErrMefCatalogNotInitialized);
        Assert.IsNotNull(application, Resource.ErrMefCatalogNotInitialized);

        _mefCatalog = mefCatalog;
        _services = ServiceContainerCF.Instance;
        _services.AddService(typeof(IToolManagerIde), this);
        _services.AddService(typeof(IMefCatalogService), _mefCatalog);

        _mefCatalog.Add(mefCatalog);

        // Starts empty; the ImportMany attribute lets Compose in Init fill it.
        ImportedTools = new List<ITool>();
    }

    #region private_method
    private void Init()
    {
        using (Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholder = new(IdeToolManager.Log, Resource.ToolManagerStopWatch))
        {
            _mefCatalog.Compose(this);
        }

        // Fired once with the manager as sender, after composition and before any tool is sorted
        // or registered.
        EventHandlerExtensions.Fire(_onToolAdded, this, EventArgs.Empty);

        // Phases run in this order: every tool registers services before any tool initializes, and
        // every tool initializes before any runs. A ServiceNotAvailableException from any phase is
        // wrapped in a ToolException and skips the later phases; other exceptions pass through
        // unchanged.
        try
        {
            Sort();
            RegisterServices();
            RegisterFeatureAccess();
            InitializeTools();
            RunTools();
        }
        catch (ServiceNotAvailableException ex)
        {
            throw new ToolException(Resource.ServiceNotAvailableError, ex);
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void Stop()
    {
        // Enumerates the sorted list in reverse, so tools stop in the opposite order to the one
        // they ran in; a throwing tool does not prevent the rest from stopping.
        foreach (ITool tool in ImportedTools.Reverse())
        {
            try
            {
                tool.Stop();
            }
            catch (Exception ex)
            {
                IdeToolManager.Log.Error(System.StringExtensions.InvariantFormat(Resource.ToolManagerStopError, tool.Name), ex);
            }
        }
    }

    private void RunTools()
    {
        using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholder = new(IdeToolManager.Log, Resource.ToolRunStopWatch);
        // Each tool gets its own inner Stopwatch, whose label ends in the tool name, inside the
        // phase-wide one.
        foreach (ITool tool in ImportedTools)
        {
            using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholderInner = new(IdeToolManager.Log, Resource.ToolRunStopWatch1 + tool.Name);
            tool.Run();
        }
    }

    private void InitializeTools()
    {
        using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholder = new(IdeToolManager.Log, Resource.ToolInitializeStopWatch);
        foreach (ITool tool in ImportedTools)
        {
            using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholderInner = new(IdeToolManager.Log, Resource.ToolInitializeStopWatch1 + tool.Name);
            tool.Init();

            EventHandlerExtensions.Fire(_onToolInitialized, tool, EventArgs.Empty);
        }
    }

    private void RegisterServices()
    {
        using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholder = new(IdeToolManager.Log, Resource.ToolRegisterServicesStopWatch);
        foreach (ITool tool in ImportedTools)
        {
            using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholderInner = new(IdeToolManager.Log, Resource.ToolRegiserServicesStopWatch1 + tool.Name);
            // Owner must be set before RegisterServices so each tool registers into the same
            // container the manager registered itself in.
            tool.Owner = _services;
            tool.RegisterServices();

            // Raised once per tool, with that tool as sender rather than the manager.
            EventHandlerExtensions.Fire(_onToolRegisteredServices, tool, EventArgs.Empty);
        }
    }

    private void RegisterFeatureAccess()
    {
        using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholder = new(IdeToolManager.Log, Resource.ToolRegisterFeatureAccessStopWatch);
        // Only tools that also implement IToolIde take part; the cast back to ITool is needed to
        // read Name.
        foreach (IToolIde tool in ImportedTools.OfType<IToolIde>())
        {
            using Peldevio.ApplicationFramework.Common.Utilities.Stopwatch placeholderInner = new(IdeToolManager.Log, Resource.ToolRegisterFeatureAccessStopWatch1 + ((ITool)tool).Name);
            tool.RegisterFeatureAccess();
        }
    }

    private void Sort()
    {
        // Pre-orders ICoreTool instances first, then by Name, before the dependency sorter
        // receives them; for example non-core B, core A and non-core C reach the sorter as A, B,
        // C.
        ImportedTools = ToolDependencySorter.SortByDependencies(from t in ImportedTools
                                                                orderby (t is ICoreTool) descending, t.Name
                                                                select t).ToList();
    }
    #endregion

    #region IToolManager Region

    void IToolManagerIde.BeginStart()
    {
        // Runs the whole start sequence on the calling thread before returning.
        Init();
    }

    void IToolManagerIde.Stop()
    {
        Stop();
    }

    ExitCode IToolManagerIde.ExitCode
    {
        get
        {
            return _exitCode;
        }
        set
        {
            _exitCode = value;
        }
    }

    event EventHandler IToolManagerIde.OnToolAdded
    {
        add
        {
            _onToolAdded += value;
        }
        remove
        {
            _onToolAdded -= value;
        }
    }

    event EventHandler IToolManagerIde.ToolInitialized
    {
        add
        {
            _onToolInitialized += value;
        }
        remove
        {
            _onToolInitialized -= value;
        }
    }

    event EventHandler IToolManagerIde.ToolRegisteredServices
    {
        add
        {
            _onToolRegisteredServices += value;
        }
        remove
        {
            _onToolRegisteredServices -= value;
        }
    }

    event EventHandler<ExceptionEventArgs> IToolManagerIde.OnCompositionException
    {
        add
        {
            // Subscriptions go straight to the catalog's own event; the manager keeps no copy of
            // the handler.
            _mefCatalog.OnCompositionException += value;
        }
        remove
        {
            _mefCatalog.OnCompositionException -= value;
        }
    }

    IList<ITool> IToolManagerIde.Tools
    {
        get
        {
            // Returns the live list, not a copy: empty before BeginStart, the sorted list after
            // it.
            return ImportedTools;
        }
    }
    #endregion
}
