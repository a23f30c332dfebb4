/*
 * Finds installed controller drivers, groups them into brands with one protocol entry per driver,
 * and answers lookups filtered by a target terminal's platform and communication flags. A browse
 * runs under m_LockObject, either on a background thread (Init) or on the caller's thread
 * (Initialize). It first builds a controller list from m_allDriversInfos after
 * BrowseForODPInstalled runs, then rebuilds the sorted brand list and adds to the ProgId-to-brand
 * map that image lookups use. The brand, protocol and controller queries in the interface section
 * take the same lock. OPC server browsing for a named node pairs a worker thread that fetches the
 * list with a watcher thread that runs a cancellable progress task.
 */
#region Using directives

using System.Collections.Generic;
using log4net;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Core.Api.DI;
using DriverType = Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat;

#endregion

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    public partial class ControllerManager
          : IControllerManagerService, IControllerManagerServiceCF
    {
        /// <summary>
        /// Shared by all instances; the browse and the GEN2 lookup write their debug, warning and
        /// error messages here.
        /// </summary>
        protected static readonly ILog m_Log = LogManager.GetLogger(typeof(ControllerManager));

        #region Private Consts

        private const int cBrandImageIndex = 1;

        #endregion // Private Consts

        #region Private Member Variables

        /// <summary>
        /// Driver descriptions read by both browse steps and by the ProgId and product-name
        /// lookups; while null, a browse yields an empty controller list and an empty brand list.
        /// </summary>
        private OPCDriverManager.DriverInfo[] m_allDriversInfos;
        /// <summary>
        /// Replaced by a new list on each browse, and GetControllers hands out this reference
        /// itself.
        /// </summary>
        private IList<IController> m_Controllers;
        /// <summary>
        /// Keyed by brand name, so brands come out in key order; rebuilt from scratch on each
        /// browse and filled on demand by GetBrandFromIController.
        /// </summary>
        private SortedList<string, IControllerBrand> m_ControllerBrands;

        /// <summary>
        /// Progress task of the current OPC browse; its IsAborting flag is how the watcher thread
        /// learns of a cancel.
        /// </summary>
        private IProgressTask m_Task;

        /// <summary>
        /// Worker thread that fetches the OPC server list; the watcher polls its state and aborts
        /// it on cancel.
        /// </summary>
        private Thread m_BrowseThread;
        /// <summary>
        /// Watcher thread that the caller joins, so its return marks the end of an OPC browse.
        /// </summary>
        private Thread m_BrowseForOPCServersThread;

        /// <summary>
        /// Carries the node from BrowseForInstalledOPCServers to the worker thread, because a
        /// ThreadStart delegate takes no arguments.
        /// </summary>
        private string browseNode;

        /// <summary>
        /// Result of the latest OPC browse: cleared when a browse starts and replaced by the worker
        /// on success.
        /// </summary>
        private IList<IOPCServer> m_OpcServerList;

        /// <summary>
        /// Serializes a browse with the queries that read the controller and brand collections.
        /// </summary>
        private readonly object m_LockObject = new object();

        /// <summary>
        /// contains all ProgId with its brand; is basis for GetBrandImageFromProgID()
        /// </summary>
        private readonly Dictionary<string, IControllerBrand> m_ProgIdToBrand;

        private readonly ILazy<IApplicationSettings> m_appDataService;

        private readonly ILazy<IBrandService> m_brandService;

        private readonly ILazy<IIDEOptionsService> m_ideOptionsService;

        #endregion // Private Member Variables

        private string BrowseNode
        {
            get { return browseNode; }
            set { browseNode = value; }
        }

        /// <summary>
        /// Resolves all three dependencies as lazy handles from ServiceContainerCF and passes them
        /// to the injecting constructor.
        /// </summary>
        public ControllerManager()
            : this(
                ServiceContainerCF.GetServiceLazy<IApplicationSettings>(),
                ServiceContainerCF.GetServiceLazy<IBrandService>(), ServiceContainerCF.GetServiceLazy<IIDEOptionsService>())
        {

        }

        public ControllerManager(
            ILazy<IApplicationSettings> appDataService,
            ILazy<IBrandService> brandService, ILazy<IIDEOptionsService> ideOptionsService)
        {

            // A null handle fails these assertions before any field is set.
            Assert.IsNotNull(appDataService, "appDataService");
            Assert.IsNotNull(brandService, "brandService");
            Assert.IsNotNull(ideOptionsService, "ideOptionsService");
            m_brandService = brandService;
            m_ideOptionsService = ideOptionsService;

            m_appDataService = appDataService;

            // Created here so the Clear call at the start of an OPC browse has a list to work on;
            // m_ProgIdToBrand is also created only once and is never emptied between browses.
            m_OpcServerList = new List<IOPCServer>();

            // MultipleProgIdInternallyInExcelToolboxTree start
            m_ProgIdToBrand = new Dictionary<string, IControllerBrand>();
            // MultipleProgIdInternallyInExcelToolboxTree end
        }

        /// <summary>
        /// Returns at once; queries that take m_LockObject wait only if the browse thread already
        /// holds the lock. IsBackground keeps the thread from holding the process open.
        /// </summary>
        private void BrowseForControllers()
        {
            var thread = new Thread(Browse) { IsBackground = true };
            thread.Start();
        }

        private void Browse()
        {
            // Both steps run inside one lock, so a locked query sees either the old or the new
            // state. The order matters: the first step calls BrowseForODPInstalled before the
            // second step reads m_allDriversInfos.
            lock (m_LockObject)
            {
                BrowseForODPControllersAndOPCDriversInternal();
                m_Log.Debug("BrowseForODPControllersAndOPCDriversInternal() was not started: successfully ended.");
                BrowseForControllersThread();
                m_Log.Debug("BrowseForODPControllersAndOPCDriversInternal() was not started: already running.");
                m_Log.Debug("BrowseForODPControllersAndOPCDriversInternal() was not started: thread is aborting.");
            }
        }

        private void BrowseForODPControllersAndOPCDriversInternal()
        {
            // A fresh list rather than Clear, so a list returned earlier by GetControllers keeps
            // its old contents.
            m_Controllers = new List<IController>();

            BrowseForODPInstalled();

            if (m_allDriversInfos != null)
            {
                foreach (var driverInfo in m_allDriversInfos)
                {
                    // One controller per driver entry, built from its brand and driver name;
                    // entries that repeat yield repeated controllers.
                    IController controller = new Controller(driverInfo.BrandName, driverInfo.DriverName);
                    m_Controllers.Add(controller);
                }
            }
        }

        private void BrowseForControllersThread()
        {
            // Protocols from an earlier browse are dropped with the old brand list, while
            // m_ProgIdToBrand keeps brands from earlier browses.
            m_ControllerBrands = new SortedList<string, IControllerBrand>();

            // only do if ODP was found
            if (m_allDriversInfos != null)
            {
                foreach (OPCDriverManager.DriverInfo controllerInfo in m_allDriversInfos)
                {
                    // Returns the existing brand or creates and registers it, so three drivers of
                    // brand "A" end up as three protocols on one shared brand object.
                    IControllerBrand controllerBrand = GetBrandFromIController(controllerInfo.BrandName);

                    // MultipleProgIdInternallyInExcelToolboxTree start
                    var csp = new ControllerProtocol(controllerInfo.Name, controllerInfo.ProtocolName,
                                                     controllerInfo.BrandName)
                                  {
                                      Clsid = controllerInfo.Clsid,
                                      DriverName = controllerInfo.DriverName,
                                      FileName = controllerInfo.FileName,
                                      ProgId = controllerInfo.ProgId,
                                      ProtocolName = controllerInfo.ProtocolName,
                                      Version = controllerInfo.Version,
                                      AppFlags = controllerInfo.AppFlags.ToString(),
                                      PlatformFlags = controllerInfo.PlatformFlags.ToString(),
                                      ComFlags = controllerInfo.ComFlags.ToString(),
                                      DriverInitializationString = controllerInfo.DriverInitializationString,
                                      DriverFormat = controllerInfo.DriverFormat,
                                      IsQualityAssured = controllerInfo.IsQualityAssured,
                                      Corresponding2xProgId = controllerInfo.Corresponding2xProgID
                                  };

                    // The three flag values are kept as strings and parsed back by the target
                    // checks; IsComFlagSupportedForTarget accepts ComFlags only when its string
                    // parses as an integer.
                    controllerBrand.AddControllerProtocol(csp);

                    // adding driver to dictionary
                    if (!m_ProgIdToBrand.ContainsKey(controllerInfo.ProgId))
                    {
                        m_ProgIdToBrand.Add(controllerInfo.ProgId, controllerBrand);
                    }

                    // MultipleProgIdInternallyInExcelToolboxTree ende
                }
            }
        }

        /// <summary>
        /// A null target returns the sorted list's Values view itself, not a copy. Otherwise a
        /// brand is kept when at least one of its protocols passes the target check, and it is
        /// returned with all of its protocols, not only the matching ones.
        /// </summary>
        private IList<IControllerBrand> GetFilteredControllerBrands(ITerminal target)
        {
            if (target == null)
            {
                return m_ControllerBrands.Values;
            }

            var filteredControllerBrands = new List<IControllerBrand>();
            foreach (var controllerBrand in m_ControllerBrands.Values)
            {
                if (controllerBrand.ControllerProtocolCollection.Any(csp => IsDriverSupportedForCurrentTarget(target, csp)))
                {
                    filteredControllerBrands.Add(controllerBrand);
                }
            }
            return filteredControllerBrands;
        }

        /// <summary>
        /// Platform first, then com flags. A protocol whose platform flags fail is still accepted
        /// when it is GEN2, without a com-flag check. For a platform match with ComFlags "4" and
        /// target.ComFlags 3, 4 &amp; 3 = 0 and the protocol is rejected.
        /// </summary>
        private bool IsDriverSupportedForCurrentTarget(ITerminal target, IControllerProtocol csp)
        {

            if (!IsDriverSupportedForCurrentTarget(target, csp.PlatformFlags))
            {
                return (csp.DriverFormat == DriverType.GEN2);
            }
            return IsComFlagSupportedForTarget(target, csp.ComFlags);
        }

        /// <summary>
        /// An unparsable string rejects the protocol, 0 accepts any target, and any other value
        /// needs at least one bit shared with the target: "6" against a target value of 2 gives 6
        /// &amp; 2 = 2, which is accepted.
        /// </summary>
        private bool IsComFlagSupportedForTarget(ITerminal target, string comFlags)
        {
            int comFlagAsInt;

            if (!int.TryParse(comFlags, out comFlagAsInt))
            {
                return false;
            }
            if (comFlagAsInt == 0)
            {
                // protocol does not care about com-flags
                return true;
            }

            // do the com flags fit the project?
            if (((target.ComFlags & comFlagAsInt) > 0) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null terminal accepts every driver. Enum.TryParse accepts flag names, comma-separated
        /// names or a number, and any other string rejects the driver.
        /// </summary>
        protected bool IsDriverSupportedForCurrentTarget(ITerminal terminal, string platformFlagsString)
        {

            if (terminal == null)
                return true;

            PlatformFlags platformFlags;
            if (!Enum.TryParse(platformFlagsString, out platformFlags))
            {
                return false;
            }

            // Windows targets are matched on Win32Intel alone; other targets are matched by CPU,
            // and any CPU other than x86 or ARM supports no driver.
            if (terminal.Platform == TargetPlatform.Windows)
            {
                return platformFlags.HasFlag(PlatformFlags.Win32Intel);
            }

            var cpu = terminal.CpuArchitecture;
            switch (cpu)
            {
                case Core.Api.DI.PlatformFactory.CpuArchitecture.x86: return platformFlags.HasFlag(PlatformFlags.Windows32Intel);
                case Core.Api.DI.PlatformFactory.CpuArchitecture.ArmV4I:
                case Core.Api.DI.PlatformFactory.CpuArchitecture.ArmV7: return platformFlags.HasFlag(PlatformFlags.WinARM);
                default: return false;
            }
        }

        /// <summary>
        /// GetBrandFromIController creates missing brands, so an unknown brand name adds an empty
        /// brand to m_ControllerBrands and yields an empty list. Protocols keep the order of
        /// ControllerProtocolList.
        /// </summary>
        protected IList<IControllerProtocol> GetSortedProtocolListForBrandAndTarget(string brandName, ITerminal terminal)
        {

            var cBrand = GetBrandFromIController(brandName);
            if (cBrand == null)
            {
                return null;
            }
            return cBrand.ControllerProtocolList.Where(csp => IsDriverSupportedForCurrentTarget(terminal, csp)).ToList();
        }

        /// <summary>
        /// Exact, case-sensitive match on ProtocolName; the first match wins and null is returned
        /// when none match.
        /// </summary>
        protected IController GetController(string protocolName)
        {
            return GetControllers().FirstOrDefault(controller => protocolName == controller.ProtocolName);
        }

        /// <summary>
        /// Lookup-or-create, so the result is never null; m_ControllerBrands must already be built
        /// by a browse.
        /// </summary>
        private IControllerBrand GetBrandFromIController(string brandName)
        {
            IControllerBrand brand;
            m_ControllerBrands.TryGetValue(brandName, out brand);
            if (brand == null)
            {
                brand = new ControllerBrand(brandName);
                m_ControllerBrands.Add(brandName, brand);
            }
            return brand;
        }

        /// <summary>
        /// The lock guards only the read of the field; callers get the live list, which is null
        /// before the first browse.
        /// </summary>
        protected IList<IController> GetControllers()
        {
            lock (m_LockObject)
            {
                return m_Controllers;
            }
        }

        /// <summary>
        /// Copies the filtered brands into a new collection, so adding to or removing from it
        /// leaves m_ControllerBrands alone, though the brand objects are shared.
        /// </summary>
        protected ObservableCollection<IControllerBrand> GetControllerBrandAndTargetCollection(ITerminal terminal)
        {
            ObservableCollection<IControllerBrand> deviceCollection = new ObservableCollection<IControllerBrand>();
            foreach (IControllerBrand deviceItem in GetFilteredControllerBrands(terminal))
            {
                deviceCollection.Add(deviceItem);
            }
            return deviceCollection;
        }

        /// <summary>
        /// A null or empty node is browsed synchronously on the caller's thread with no progress
        /// task. Any other node starts the worker and the watcher, and the Join blocks the caller
        /// until the worker stops or the user cancels. Clear empties the list object that the
        /// previous call returned, because GetListOfInstalledOPCServers hands out this field
        /// itself.
        /// </summary>
        private void BrowseForInstalledOPCServers(string node)
        {
            BrowseNode = node;
            m_OpcServerList.Clear();
            if (string.IsNullOrEmpty(node))
            {
                m_OpcServerList = GetListOfInstalledOPCServersInternal(node);
                return;
            }


            var startOpcBrowsingThread = new ThreadStart(BrowseThread);
            m_BrowseForOPCServersThread = new Thread(startOpcBrowsingThread);
            var startMainBrowsingThread = new ThreadStart(QuickBrowseThread);
            m_BrowseThread = new Thread(startMainBrowsingThread);

            // The names only label the threads, for example in a debugger thread list.
            m_BrowseThread.Name = "BrowseFromProjectBrowser()";
            m_BrowseThread.IsBackground = true;

            m_BrowseForOPCServersThread.Name = "BrowseThread()";
            m_BrowseForOPCServersThread.IsBackground = true;

            m_BrowseThread.Start();
            m_BrowseForOPCServersThread.Start();
            m_BrowseForOPCServersThread.Join();
        }

        /// <summary>
        /// Polls every 100 ms. It ends the progress task and returns once the worker's state has
        /// the Stopped bit or the task reports an abort. BeginTask sets m_Task before the loop
        /// reads it.
        /// </summary>
        private void BrowseThread()
        {
            BeginTask();

            while (true)
            {
                if ((m_BrowseThread.ThreadState & ThreadState.Stopped) == ThreadState.Stopped)
                {
                    EndTask();
                    return;
                }

                // On a cancel the worker is aborted; if this happens before its assignment,
                // m_OpcServerList stays the cleared list and the caller gets an empty result.
                if (m_Task.IsAborting)
                {
                    m_BrowseThread.Abort();
                    EndTask();
                    return;
                }

                Thread.Sleep(100);
            }
        }

        private void QuickBrowseThread()
        {
            try
            {
                // Any exception is swallowed, so a failed browse also leaves the cleared, empty
                // list in place.
                m_OpcServerList = GetListOfInstalledOPCServersInternal(BrowseNode);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any earlier task is ended before a new one replaces it, so at most one progress task
        /// from this manager stays open.
        /// </summary>
        private void BeginTask()
        {
            if (m_Task != null)
            {
                m_Task.End();
            }
            IInformationProgressService informationProgress = ServiceContainerCF.GetService<IInformationProgressService>();
            m_Task = informationProgress.BeginTask(TextsIde.BrowsingForOPCServers, true, null, true);
        }

        /// <summary>
        /// m_Task is not cleared here, so the next BeginTask calls End on the same finished task
        /// again.
        /// </summary>
        private void EndTask()
        {
            if (m_Task != null)
            {
                m_Task.End();
            }
        }

        /// <summary>
        /// Don't remove this method - it is used for testing, too.
        /// </summary>
        protected virtual IList<IOPCServer> GetListOfInstalledOPCServersInternal(string node)
        {
            // Returns one server with a fixed name on the given node; being virtual, a subclass
            // can override it to return a different list.
            IList<IOPCServer> opcServerList = new List<IOPCServer>();
            opcServerList.Add(new OPCServer("TEST.OPC.Server", node));
            return opcServerList;
        }

        /// <summary>
        /// Blocks until the OPC browse finishes, then returns the field's list itself rather than a
        /// copy.
        /// </summary>
        protected virtual IList<IOPCServer> GetListOfInstalledOPCServers(string node)
        {
            BrowseForInstalledOPCServers(node);
            return m_OpcServerList;

        }


        /// <summary>
        /// Returns an IControllerSupportedProtocol of the ControllerProtocolCollection.
        /// </summary>
        /// <param name="progId">The ProgId of the protocol.</param>
        protected virtual IControllerProtocol GetControllersProtocol(string progId, ITerminal terminal)
        {
            // Searches only brands that pass the terminal filter and returns the first protocol
            // with an exactly equal ProgId that also passes the driver check, or null. The loop
            // casts each entry to ControllerProtocol, which is the only protocol type the browse
            // adds.
            foreach (IControllerBrand cc in GetControllerBrandAndTargetCollection(terminal))
            {
                foreach (ControllerProtocol csp in cc.ControllerProtocolCollection)
                {
                    if (csp != null)
                    {
                        if (csp.ProgId == progId)
                        {
                            if (terminal == null)
                            {
                                return csp;
                            }

                            if (IsDriverSupportedForCurrentTarget(terminal, csp))
                            {
                                return csp;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the target service or its current target info is missing; otherwise
        /// searches with the current terminal. The lock is taken by the interface wrapper, not
        /// here.
        /// </summary>
        protected virtual IControllerProtocol GetControllersProtocol(string progId)
        {
            ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();

            if ((targetService == null) ||
               (targetService.CurrentTargetInfo == null)
               )
            {
                return null;
            }
            var currentTerminal = targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
            return GetControllersProtocol(progId, currentTerminal);
        }

        /// <summary>
        /// Considers only GEN2 protocols and matches the initialization string case-insensitively.
        /// The brand query goes through the interface method, so it takes m_LockObject even though
        /// this method does not.
        /// </summary>
        public IControllerProtocol GetGEN2Controller(string driverInitializationString)
        {
            ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();

            if ((targetService == null) ||
               (targetService.CurrentTargetInfo == null)
               )
            {
                m_Log.Debug("Warning in GetGEN2Controller-method. There is no Target-service and/or current target info.");
                return null;
            }
            var currentTerminal = targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
            foreach (IControllerBrand cc in ((IControllerManagerService)this).GetControllerBrandAndTargetCollection(currentTerminal))
            {
                foreach (ControllerProtocol csp in cc.ControllerProtocolCollection.Where(ctrl => ctrl.DriverFormat == DriverType.GEN2))
                {
                    if (csp != null)
                    {
                        if (csp.DriverInitializationString.Equals(driverInitializationString, StringComparison.OrdinalIgnoreCase))
                        {
                            if (currentTerminal == null)
                            {
                                return csp;
                            }

                            if (IsDriverSupportedForCurrentTarget(currentTerminal, csp))
                            {
                                return csp;
                            }
                        }
                    }
                }
            }

            // On a miss the log message depends on the argument: a string that names an existing
            // file is logged as an error that the driver is not installed, and anything else as a
            // warning that no port is assigned.
            if (File.Exists(driverInitializationString))
            {
                m_Log.Error("GEN2 Driver -\'" + driverInitializationString + "\' is not installed. Please install the driver to your computer.");
            }
            else
            {
                m_Log.Warn("There is no port assigned to Driver -\'" + driverInitializationString + "\', did you forget to add the driver to your Project?");
            }

            return null;
        }

        public string GetProgIdFromCorresponding2xProgId(string oldProgId)
        {
            // These lookups read m_allDriversInfos without the lock and return null if no browse
            // has filled it yet; when several drivers match, the first one wins.
            var driverInfo = m_allDriversInfos?.FirstOrDefault(a => a.Corresponding2xProgID == oldProgId);
            if (driverInfo == null)
            {
                return null;
            }
            return driverInfo.ProgId;
        }
        public string GetProgIdFromNativePredecessorProgId(string nativeProgId)
        {
            var driverInfo = m_allDriversInfos?.FirstOrDefault(a => a.NativePredecessorProgId == nativeProgId);
            if (driverInfo == null)
            {
                return null;
            }
            return driverInfo.ProgId;
        }

        /// <summary>
        /// Matches the argument against NativePredecessorProgId and returns that driver's
        /// initialization string, or null.
        /// </summary>
        public string GetInitStringFromProgId(string progId)
        {
            var driverInfo = m_allDriversInfos?.FirstOrDefault(a => a.NativePredecessorProgId == progId);
            if (driverInfo == null)
            {
                return null;
            }
            return driverInfo.DriverInitializationString;
        }


        /// <summary>
        /// Get driver according to external vendor's old product name. Because they have matching table between product and driver,
        /// so not matched completely with each other.
        /// </summary>
        public IControllerProtocol GetControllerFromCorrespondingProductName(string productName)
        {
            // Product names match case-insensitively, and the first matching driver is used. GEN2
            // drivers are resolved through their initialization string, others through the locked
            // ProgId lookup for the current target.
            var driverInfo = m_allDriversInfos?.FirstOrDefault(a => a.CorrespondingOldProductName.Equals(productName, StringComparison.OrdinalIgnoreCase));
            if (driverInfo == null)
            {
                return null;
            }
            if (driverInfo.DriverFormat == DriverType.GEN2)
            {
                return GetGEN2Controller(driverInfo.DriverInitializationString);
            }
            return ((IControllerManagerServiceCF)this).GetControllersProtocol(driverInfo.ProgId);
        }
        /// <summary>
        /// Gives an empty string instead of null when no GEN2 driver matches.
        /// </summary>
        public string GetCompatibleGde(string initializationString)
        {
            var driver = GetGEN2Controller(initializationString);
            return driver == null ? "" : driver.ProgId;
        }
        /// <summary>
        /// Reads m_ProgIdToBrand without the lock and returns null for a null or empty ProgId, an
        /// unknown ProgId or any exception raised during the lookup.
        /// </summary>
        protected virtual ImageSource GetBrandImageFromProgID(string progID)
        {
            try
            {
                if (string.IsNullOrEmpty(progID))
                {
                    return null;
                }
                if (m_ProgIdToBrand.TryGetValue(progID, out var brand) && brand != null)
                {
                    return brand.ImageSource;
                }
            }
            catch
            {
            }
            return null;
        }

        #region IControllerManagerService implementation

        /// <summary>
        /// GetControllers also takes m_LockObject, so this waits while a browse holds it.
        /// </summary>
        IList<IController> IControllerManagerService.GetControllers()
        {
            lock (this)
            {
                return GetControllers();
            }
        }
        ObservableCollection<IControllerBrand> IControllerManagerService.GetControllerBrandAndTargetCollection(ITerminal terminal)
        {
            lock (m_LockObject)
            {
                return GetControllerBrandAndTargetCollection(terminal);
            }
        }
        IList<IControllerProtocol> IControllerManagerService.GetSortedProtocolListForBrandAndTarget(string brandName, ITerminal target)
        {
            lock (m_LockObject)
            {
                return GetSortedProtocolListForBrandAndTarget(brandName, target);
            }
        }
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these thin wrappers. This one takes no
        /// lock and blocks for the whole OPC browse.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        IList<IOPCServer> IControllerManagerService.GetListOfInstalledOPCServers(string node)
        {
            return GetListOfInstalledOPCServers(node);
        }
        [System.Diagnostics.DebuggerStepThrough]
        IControllerProtocol IControllerManagerServiceCF.GetControllersProtocol(string provider)
        {
            lock (m_LockObject)
            {
                return GetControllersProtocol(provider);
            }
        }
        [System.Diagnostics.DebuggerStepThrough]
        ImageSource IControllerManagerService.GetBrandImageFromProgID(string progID)
        {
            return GetBrandImageFromProgID(progID);
        }
        [System.Diagnostics.DebuggerStepThrough]
        IControllerProtocol IControllerManagerService.GetControllersProtocol(string provider, ITerminal terminal)
        {
            lock (m_LockObject)
            {
                return GetControllersProtocol(provider, terminal);
            }
        }
        /// <summary>
        /// Init browses on a background thread and returns at once, while Initialize runs the same
        /// locked browse on the caller's thread.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void IControllerManagerService.Init()
        {
            BrowseForControllers();
        }
        [System.Diagnostics.DebuggerStepThrough]
        void IControllerManagerService.Initialize()
        {
            Browse();
        }

        #endregion // IControllerManagerService implementation
    }
}
