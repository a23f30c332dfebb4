/*
 * Finds OPC driver modules loaded into the running process and reports them in the output window,
 * with a warning box when incompatible ones are present. When its feature is activated, Run
 * subscribes to project open and close events. Opening a project queries each controller through
 * the driver properties service and reports the collected module paths. It then arms a one-shot 20
 * s timer; each tick re-reads the modules, reports only if the set changed, and re-arms itself.
 * Closing a project stops the timer, and mLock serialises reporting and the stored previous list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Brand;


namespace Peldevio.ApplicationFramework.CustomerExtensions.SideBySideInstallation
{
   [PeldevioTool]
   [DependentUpon(typeof(BrandToolIde))]
   public class SideBySideInstallationInfoToolIde : ToolBaseIde
   {
      /// <summary>
      /// The four folder entries in mOpcDriverFolders are compared case-insensitively against
      /// module and file names to recognise driver modules.
      /// </summary>
      private const string OPC_FOLDER_NAME_E700 = @"Common Files\Beijers Shared";
      private const string OPC_FOLDER_NAME_E700_OPC_DRIVER = OPC_FOLDER_NAME_E700 + @"\OPC Drivers";
      private const string OPC_FOLDER_NAME_PB800 = @"Panel Builder 800 Version 6\common files";
      private const string OPC_FOLDER_NAME_PB800_OPC_DRIVER = OPC_FOLDER_NAME_PB800 + @"\OPC Drivers";
      /// <summary>
      /// Delay before each timer check: 20000 ms, so a changed module set is reported about 20 s
      /// after the previous check at the earliest.
      /// </summary>
      private const int TIMER_DUE_TIME_MS = 20000;
      /// <summary>
      /// Time spent pumping UI messages after each controller query starts, before the module list
      /// is read.
      /// </summary>
      private const int THROTTLE_HELPER_MS = 1000;


      private readonly string[] mOpcDriverFolders =
      {
         OPC_FOLDER_NAME_E700,
         OPC_FOLDER_NAME_E700_OPC_DRIVER,
         OPC_FOLDER_NAME_PB800,
         OPC_FOLDER_NAME_PB800_OPC_DRIVER,
      };


      private readonly ILazy<IBrandService> mBrandService;
      private readonly ILazy<IFeatureSecurityServiceIde> mFeatureSecurityService;
      private readonly ILazy<IProjectManager> mProjectManager;
      private readonly ILazy<IOpcClientServiceIde> mOpcClientService;
      private readonly ILazy<IDriverPropertiesService> mDriverPropertiesService;
      private readonly ILazy<IWindowServiceIde> mWindowService;
      private readonly ILazy<IOutputWindowService> mOutputWindowService;
      private readonly ILazy<IMessageBoxService> mMessageBoxService;
      /// <summary>
      /// Set by the worker once the driver properties Show call returns;
      /// ControllableDriverInternalNameList waits on it before moving to the next controller.
      /// </summary>
      private readonly AutoResetEvent mWorkaroundAutoResetEvent;
      /// <summary>
      /// Set by the worker as soon as it starts, so the querying thread knows the Show call is
      /// about to run.
      /// </summary>
      private readonly AutoResetEvent mOpcServerControllerQueryingAutoResetEvent;
      /// <summary>
      /// Holds this process's own ID; ProcessModuleList reads the modules of this process.
      /// </summary>
      private readonly int mParentProcessID;
      private readonly System.Threading.Timer mTimer;
      /// <summary>
      /// Module paths from the last timer-driven report, used to suppress repeated reports of an
      /// unchanged set.
      /// </summary>
      private readonly IList<string> mPreviousInstalledOpcDriverList;
      private readonly object mLock;

      /// <summary>
      /// Lazily cached brand comparison; null until isPb800 is first read.
      /// </summary>
      private bool? mIsPb800;
      /// <summary>
      /// Gates every Print, ClearOutputWindow and message box call; DoShowInfo switches it on for a
      /// report and off again at the end.
      /// </summary>
      private bool mShowOutput;


      /// <summary>
      /// Resolves each dependency lazily from the service container and passes it to the injecting
      /// constructor.
      /// </summary>
      public SideBySideInstallationInfoToolIde()
         : this(brandService: ServiceContainerCF.GetServiceLazy<IBrandService>(),
                featureSecurityService: ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                projectManager: ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                opcClientService: ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                driverPropertiesService: ServiceContainerCF.GetServiceLazy<IDriverPropertiesService>(),
                windowService: ServiceContainerCF.GetServiceLazy<IWindowServiceIde>(),
                outputWindowService: ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                messageBoxService: ServiceContainerCF.GetServiceLazy<IMessageBoxService>())
      {
      }


      public SideBySideInstallationInfoToolIde(ILazy<IBrandService> brandService,
                                               ILazy<IFeatureSecurityServiceIde> featureSecurityService,
                                               ILazy<IProjectManager> projectManager,
                                               ILazy<IOpcClientServiceIde> opcClientService,
                                               ILazy<IDriverPropertiesService> driverPropertiesService,
                                               ILazy<IWindowServiceIde> windowService,
                                               ILazy<IOutputWindowService> outputWindowService,
                                               ILazy<IMessageBoxService> messageBoxService)
      {
         mBrandService = brandService;
         mFeatureSecurityService = featureSecurityService;
         mProjectManager = projectManager;
         mOpcClientService = opcClientService;
         mDriverPropertiesService = driverPropertiesService;
         mWindowService = windowService;
         mOutputWindowService = outputWindowService;
         mMessageBoxService = messageBoxService;
         mWorkaroundAutoResetEvent = new AutoResetEvent(initialState: false);
         mOpcServerControllerQueryingAutoResetEvent = new AutoResetEvent(initialState: false);
         mParentProcessID = Process.GetCurrentProcess().Id;
         // No due time is given, so the timer stays idle until StartTimer calls Change.
         mTimer = new System.Threading.Timer(ShowInfoViaTimerEventCallback);
         mPreviousInstalledOpcDriverList = new List<string>();
         mLock = new object();
      }


      protected override void RegisterFeatureAccess()
      {
         base.RegisterFeatureAccess();
         // Registers the feature whose activation Run checks before hooking any events.
         RegisterFeatureAccess(securedFeature: new SideBySideInstallationInfoFeature());
      }


      protected override void Run()
      {
         base.Run();
         // Without the feature activated, no handlers are attached, so the tool never queries
         // drivers or reports.
         if (!mFeatureSecurityService.Value.IsActivated<SideBySideInstallationInfoFeature>()) return;


         mProjectManager.Value.ProjectOpened += ProjectOpenedEventHandler;
         mProjectManager.Value.ProjectClosed += ProjectClosedEventHandler;
      }


      //---

      private bool isPb800
      {
         get
         {
            // The brand is read once on first access and reused, so later brand changes are not
            // seen.
            if (!mIsPb800.HasValue)
               mIsPb800 = mBrandService.Value.PanelBrandID == BrandMatchingCF.PELDEVIO_PANEL_BUILDER_BRAND_ID;


            return mIsPb800.Value;
         }
      }


      //---

      private void ProjectClosedEventHandler(object sender,
                                             EventArgs e)
      {
         StopTimer();
      }


      private void ProjectOpenedEventHandler(object sender,
                                             EventArgs e)
      {
         // The project-open report uses the controller-querying list and does not update
         // mPreviousInstalledOpcDriverList, so the first timer tick reports again if any driver
         // modules are present.
         ShowInfo(ControllableDriverInternalNameList);
         StartTimer();
      }


      private void ShowInfoViaTimerEventCallback(object state)
      {
         // Timer callbacks run on a thread pool thread and only re-read the process modules,
         // without querying controllers.
         ShowInfoViaTimerEvent(GetControllableDriverNameList());
         // Re-arming after the work keeps the timer one-shot, so a slow check cannot overlap the
         // next tick.
         StartTimer();
      }


      //---

      private void StartTimer()
      {
         // A period of Timeout.Infinite makes the timer fire once; each tick re-arms it through
         // ShowInfoViaTimerEventCallback.
         mTimer.Change(dueTime: TIMER_DUE_TIME_MS,
                       period: Timeout.Infinite);
      }


      private void StopTimer()
      {
         mTimer.Change(dueTime: Timeout.Infinite,
                       period: Timeout.Infinite);
      }


      //---

      private void ShowInfoViaTimerEvent(IList<string> driverInternalNameList)
      {
         lock (mLock)
         {
            // Set comparison: if every previous path is in the new list and the counts match,
            // nothing changed. Example: previous {a,b}, new {b,a} gives an intersection of 2,
            // equal to both counts, so it returns; new {a,b,c} differs in count and is reported.
            // Empty previous and new {a} gives 0 == 0 but 0 != 1, so it is reported.
            if (mPreviousInstalledOpcDriverList.Intersect(driverInternalNameList).ToList().Count == mPreviousInstalledOpcDriverList.Count &&
                mPreviousInstalledOpcDriverList.Count == driverInternalNameList.Count)
               return;


            ShowInfo(driverInternalNameList);


            // The stored list is replaced only after a report, so the next tick compares against
            // what was last shown.
            mPreviousInstalledOpcDriverList.Clear();
            mPreviousInstalledOpcDriverList.AddRange(driverInternalNameList);
         }
      }


      //---

      private void ShowInfo(IList<string> driverInternalNameList)
      {
         lock (mLock)
         {
            // Output and message box calls must run on the UI thread; off it, the call is posted
            // asynchronously back to ShowInfo, which re-enters on the UI thread.
            if (PeldevioApplication.InvokeRequired)
            {
               PeldevioApplication.InvokeAsynchronous(method: ShowInfo, argument: driverInternalNameList);
               return;
            }


            DoShowInfo(driverInternalNameList, showOutput: true);
         }
      }


      //--

      private bool DoShowInfo(IList<string> driverInternalNameList,
                              bool showOutput)
      {
         // Stays true unless a driver outside the startup path is found; an empty list therefore
         // counts as compatible and returns true.
         var isCompatible = true;


         const string COMPATIBILITY_PROBLEMS_BETWEEN_OPC_DRIVERS = "Compatibility problems between the OPC drivers";


         PrintInHeadline(printText: COMPATIBILITY_PROBLEMS_BETWEEN_OPC_DRIVERS,
                         headlineText: $"Peldevio Application: ({mParentProcessID}) with {COMPATIBILITY_PROBLEMS_BETWEEN_OPC_DRIVERS}");
         mShowOutput = showOutput;


         var startupPath = PeldevioApplication.StartupPath;
         // Clears the output window only when mShowOutput is set; ClearOutputWindow also brings
         // the window into view.
         ClearOutputWindow();


         // Paths are reported in sorted order so the output does not depend on module load order.
         foreach (var driverInternalName in driverInternalNameList.OrderBy(keySelector: x => x))
         {
            var directoryName = Path.GetDirectoryName(driverInternalName);


            // Unsupported drivers are only printed; they do not change isCompatible.
            if (IsUnsupportedDriver(driverInternalName))
            {
               Print($"{driverInternalName}: not supported because the OPC driver is not registered");
               continue;
            }


            var fileName = Path.GetFileName(driverInternalName);


            // A driver matching a folder entry counts as compatible only if it lies directly in
            // the application's startup directory, compared case-insensitively; a match elsewhere
            // marks the result incompatible.
            if (IsOpcDriverFolder(fileName))
            {
               var isStartupPathDriver = string.Compare(strA: directoryName,
                                                        strB: startupPath,
                                                        comparisonType: StringComparison.OrdinalIgnoreCase) == 0;


               if (!isStartupPathDriver)
                  isCompatible = false;


               Print($"{(isStartupPathDriver ? "New released 'Compatibility Edition'" : "Existing 'Compatibility Edition'")} from '{driverInternalName}' detected!");
               continue;
            }


            // Any remaining path was selected by the compatibility-edition filter without matching
            // a folder entry, and it always marks the result incompatible.
            isCompatible = false;


            Print($"Existing 'Compatibility Edition' from '{driverInternalName}' detected!");
         }


         if (isCompatible)
         {
            PrintInHeadline(printText: COMPATIBILITY_PROBLEMS_BETWEEN_OPC_DRIVERS,
                            headlineText: "No incompatible OPC client with same driver are detected - go on");
            mShowOutput = false;


            // ShowInfo ignores this result; the output and message box are the only effect for
            // callers.
            return true;
         }


         PrintInHeadline(printText: COMPATIBILITY_PROBLEMS_BETWEEN_OPC_DRIVERS,
                         headlineText: "Detected incompatible OPC drivers from the same version family that cannot have address space profiles deployed by both installations.");
         ShowNotificationMessageBox();
         mShowOutput = false;


         return false;
      }


      //--

      private IList<string> ControllableDriverInternalNameList
      {
         get
         {
            // The dictionary serves as a set of module paths; its value is never read, and the key
            // order is the order in which paths were first seen.
            var controllableDriverInternalNameList = new Dictionary<string, int>();


            foreach (var dataSourceContainer in mOpcClientService.Value.Controllers)
            {
               // External OPC UA data sources are skipped and are not queried.
               if (dataSourceContainer.DataSourceType == DataSourceType.DataSourceOpcUaExternal)
                  continue;


               // Each controller is queried on a pool thread, and this thread waits until the
               // worker starts. It then pumps messages for THROTTLE_HELPER_MS, reads the process
               // modules, and waits for the worker's Show call to finish before continuing. The
               // controllers are therefore handled one at a time.
               System.Threading.ThreadPool.QueueUserWorkItem(callBack: GetControllableDriverNameEventCallback, state: dataSourceContainer);
               mOpcServerControllerQueryingAutoResetEvent.WaitOne();
               Wait(THROTTLE_HELPER_MS);


               // Where is evaluated lazily, so the ContainsKey check sees paths added earlier in
               // this same loop, and duplicates are skipped.
               foreach (var drivername in ProcessModuleList.Where(predicate: x => controllableDriverInternalNameList.ContainsKey(x) == false))
               {
                  controllableDriverInternalNameList.Add(drivername, value: 1);
               }


               mWorkaroundAutoResetEvent.WaitOne();
            }


            // With no queryable controllers, the result is an empty list.
            return controllableDriverInternalNameList.Keys.ToList();
         }
      }


      //---

      private IList<string> GetControllableDriverNameList()
      {
         // Same lazy set-building as in ControllableDriverInternalNameList, but it reads the
         // current modules once without querying any controller.
         var existingOpcDriverInternalNameList = new Dictionary<string, int>();


         foreach (var driverInternalName in ProcessModuleList.Where(predicate: x => existingOpcDriverInternalNameList.ContainsKey(x) == false))
         {
            existingOpcDriverInternalNameList.Add(driverInternalName, value: 1);
         }


         return existingOpcDriverInternalNameList.Keys.ToList();
      }


      //---

      private static void Wait(int ms)
      {
         // Busy-waits while calling Application.DoEvents, so the calling thread keeps processing
         // window messages for the given time.
         var sw = new System.Diagnostics.Stopwatch();
         sw.Start();


         while (sw.Elapsed < TimeSpan.FromMilliseconds(ms))
         {
            Application.DoEvents();
         }


         sw.Stop();
      }


      private void GetControllableDriverNameEventCallback(object state)
      {        
         // Signalled before Show so the waiting thread can start pumping messages while Show runs.
         mOpcServerControllerQueryingAutoResetEvent.Set();


         // Passes the data source container through unchanged from QueueUserWorkItem's state.
         mDriverPropertiesService.Value.Show(state, 5);


         // Signalled only after Show returns, which lets the querying loop continue to the next
         // controller.
         mWorkaroundAutoResetEvent.Set();
      }


      private IEnumerable<string> ProcessModuleList
      {
         get
         {
            // Lists this process's loaded modules that pass MatchControllableDriverFilter and
            // yields their full file paths. The query runs again on each enumeration.
            return Process.GetProcessById(mParentProcessID).Modules.Cast<ProcessModule>().Where(predicate: MatchControllableDriverFilter).Select(x => x.FileName);
         }
      }


      //---

      private bool IsCompatibiltyEditionDriver(string driverInternalName)
      {
         // The match is case-sensitive. A "Compatibility_" substring always qualifies; with the
         // isPb800 brand, the broader "Compatibility" substring also qualifies.
         if (driverInternalName.Contains(value: "Compatibility_"))
            return true;


         if (isPb800)
            return driverInternalName.Contains(value: "Compatibility");


         return false;
      }


      private bool IsUnsupportedDriver(string driverInternalName)
      {
         if (driverInternalName.Contains(value: "UNSUPPORTED_DRIVER_MARKER"))
            return true;


         if (isPb800)
            return driverInternalName.Contains(value: "UNSUPPORTED_DRIVER_MARKER_PB800");


         return false;
      }


      /// <summary>
      /// Compares one name against the four folder entries, exactly but case-insensitively.
      /// </summary>
      private bool IsOpcDriverFolder(string controllableDriverNameList)
      {
         var index = Array.FindIndex(array: mOpcDriverFolders, match: x => x.Equals(value: controllableDriverNameList, comparisonType: StringComparison.InvariantCultureIgnoreCase));
         return index >= 0;
      }


      private bool MatchControllableDriverFilter(ProcessModule processModule)
      {
         // A module qualifies either by its full path containing a compatibility marker or by its
         // module name matching a folder entry.
         if (IsCompatibiltyEditionDriver(processModule.FileName))
            return true;


         return IsOpcDriverFolder(processModule.ModuleName);
      }

      //---


      private void ClearOutputWindow()
      {
         if (!mShowOutput)
            return;


         // The output tool window is shown before clearing, so the report that follows is visible.
         mWindowService.Value.GetToolWindow(TextsIde.Output).Show();
         mOutputWindowService.Value.Clear();
      }

      
      private void PrintInHeadline(string printText,
                                   string headlineText)
      {
         // Example: printText "A" and headlineText "B" produce "======    A: B    ======".
         Print(printText: string.Format(format: "======    {0}: {1}    ======", arg0: printText, arg1: headlineText));
      }


      private void Print(string printText)
      {
         if (!mShowOutput)
            return;


         mOutputWindowService.Value.Print(printText);
      }


      private void ShowNotificationMessageBox()
      {
         if (!mShowOutput)
            return;


         // The WinForms button, icon and result values are cast to the framework's own enum types
         // expected by the message box service.
         mMessageBoxService.Value.Show("Detected incompatible address space (OPC) profiles and OPC drivers within the same version family. Please check the output window." + Environment.NewLine + Environment.NewLine +
                                       "Loading address space profiles will most probably fail when the wrong family folder is loaded on this computer.",
                                       MessageBoxTextsCF.ATTENTION,
                                       (PeldevioMessageBoxButtons)MessageBoxButtons.OK,
                                       (PeldevioMessageBoxIcon)MessageBoxIcon.Warning,
                                       (PeldevioDialogResult)DialogResult.OK);
      }
   }
}
