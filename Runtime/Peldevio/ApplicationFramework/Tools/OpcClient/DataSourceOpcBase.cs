using System;
using System.Collections.Generic;
using log4net;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.OpcClient.Utilities;

namespace Peldevio.ApplicationFramework.Tools.OpcClient;

/// <summary>
/// This class is a base class for all synchronous DataSources.
/// When implementing an custom opc client using synchronized writes,
/// all functionality that is provided by this class should be implemneted
/// in the subclass. The class contains abstract methods that must be overriden
/// in order to compile.
/// </summary>
public abstract partial class DataSourceOpcBase : IDataSourceOpc, IStoppable, IDisposable
{
    private static readonly ILog log = LogManager.GetLogger(typeof(DataSourceOpcBase));

    /// <summary>
    /// Gets a value indicating whether this instance is disposed.
    /// </summary>
    protected bool m_IsDisposed = false;

    #region Others

    private readonly DataSourceQualityReporter m_DataSourceQualityReporter;

    Dictionary<int, IDataItem> m_DataItemsDictionary;

    private int m_ReportUnconnectedCounter = 0;

    private bool m_IsDriverSettingsOpen = false;
    private IDataSourceContainer m_DataSourceContainer;
    private EventHandler<UnconnectedDataItemsChangedEventArgs> m_UnconnectedDataItemsChanged;

    #endregion Others

    #region Member variables

    private readonly object m_DataItemsDictionaryLock = new object();
    private readonly object m_BatchActivationActiveTypeLock = new object();
    private int m_batchActivationActiveCounter;
    private readonly List<IDataItem> m_batchActivationActive;
    private readonly List<IDataItem> m_batchActivationNotActive;

    private bool m_ControllerActive;
    #endregion Member variables
}
