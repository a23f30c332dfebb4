using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand
{
    /// <summary>
    /// Service whichs decides when and which designer should be unloaded
    /// </summary>
    public class LoadOnDemandService : ILoadOnDemandService
    {
        #region members

        private static readonly ILog log = LogManager.GetLogger(typeof(LoadOnDemandService));
        private bool _paused;
        private CommandFacade _commandFacade;
        private int _pauseCount;
        private int _resumeCount;
        private int _handleCount;
        private readonly List<IDesignerProjectItem> _loadedDesigners = new List<IDesignerProjectItem>();
        private readonly IUnloadStrategy _unloadStrategy;

        #endregion


        #region constructor

        /// <summary>
        /// Ctor.
        /// </summary>
        public LoadOnDemandService()
            : this(new CombinationUnloadStrategy(new CountDesignersUnloadDecisionStrategy(3, 15), new UsedMemoryUnloadDecisionStrategy(3)))
        { }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="unloadDecisionStrategy"></param>
        public LoadOnDemandService(IUnloadStrategy unloadDecisionStrategy)
        {
            // Both constructors share this list instance with the strategy, so the strategy always
            // sees the same order and count this service keeps; replacing _loadedDesigners with a
            // new list would leave the strategy counting a stale one.
            _unloadStrategy = unloadDecisionStrategy;
            _unloadStrategy.LoadedDesignersList = _loadedDesigners;
            RegisterProjectEvents();
        }

        /// <summary>
        /// Ctor. Only for testing purposes.
        /// </summary>
        /// <param name="unloadDecisionStrategy"></param>
        /// <param name="testCommandFacade"></param>
        public LoadOnDemandService(IUnloadStrategy unloadDecisionStrategy, CommandFacade testCommandFacade)
            : this(unloadDecisionStrategy)
        { _commandFacade = testCommandFacade; }
        #endregion

        /// <summary>
        /// The commandFacade to use for ActiveDesigner properties
        /// </summary>
        private CommandFacade CommandFacade
        {
            get
            {
                if (_commandFacade == null) //If no commandfacade is set, use standard singleton
                    _commandFacade = CommandFacade.Instance;

                return _commandFacade;
            }
        }

        #region ILoadOnDemandService Member

        /// <summary>
        /// Inform that designer has been activated.
        /// Should be unloaded as last (because this will most propably not be unloaded)
        /// </summary>
        protected virtual void DesignerActivated(IDesignerProjectItem designerProjectItem)
        {
            if (PeldevioApplication.IsShuttingDown)
                return;

            //put this designer as last in row (the active designer will be most propably last in row to unload)
            _loadedDesigners.Remove(designerProjectItem);

            // Remove then Add moves the designer to the end, so the list is ordered from least to
            // most recently activated and unloading starts from the front.
            _loadedDesigners.Add(designerProjectItem);

            EndOptimizeUnloadDesigners();
        }

        /// <summary>
        /// Inform that designer has been loaded
        /// </summary>
        /// <param name="designerProjectItem"></param>
        protected virtual void DesignerLoaded(IDesignerProjectItem designerProjectItem)
        {
            if (PeldevioApplication.IsShuttingDown)
                return;

            AddLoadedDesigner(designerProjectItem); //add designer to end of pool
            EndOptimizeUnloadDesigners();           //then validate, if the first designer in pool  must be closed
        }

        /// <summary>
        /// Inform that designer has been unloaded.
        /// </summary>
        /// <param name="designerProjectItem"></param>
        protected virtual void DesignerUnloaded(IDesignerProjectItem designerProjectItem)
        {
            if (PeldevioApplication.IsShuttingDown)
                return;

            //just remove the designer
            _loadedDesigners.Remove(designerProjectItem);
        }

        /// <summary>
        /// Checks if the designer can be unloaded
        /// </summary>
        /// <param name="designerProjectItem"></param>
        /// <returns></returns>
        protected virtual bool CanUnloadDesigner(IDesignerProjectItem designerProjectItem)
        {
            //Collect all Dependent items
            var allDependentItems = GetAllDependentItems();
            return CanBeUnloaded(designerProjectItem, allDependentItems);
        }

        /// <summary>
        /// Pauses the load on demand service
        /// </summary>
        protected virtual void Pause()
        {
            if (PeldevioApplication.IsShuttingDown)
                return;

            // Pause and Resume do not nest: one Resume clears the pause whatever the number of
            // earlier Pause calls. The counters only record the calls.
            _paused = true;
            _pauseCount++;
        }

        /// <summary>
        /// Resumes the load on demand service
        /// </summary>
        protected virtual void Resume()
        {
            if (PeldevioApplication.IsShuttingDown)
                return;

            _paused = false;
            _resumeCount++;
            EndOptimizeUnloadDesigners();
        }


        #endregion


        #region methods
        /// <summary>
        /// Registeres events from the project service.
        /// </summary>
        private void RegisterProjectEvents()
        {
            //Register with project events
            var projectService = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectService != null)
            {
                projectService.ProjectClosed += ProjectClosed;
            }

            var buildService = ServiceContainerCF.GetServiceSafe<IBuildService>();
            if (buildService != null)
            {
                buildService.BuildFailed += BuildFailed;
                buildService.BuildCompleted += BuildComplete;
                buildService.BuildCanceled += BuildComplete;
            }
        }

        /// <summary>
        /// Force unload of designer because of build errors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BuildFailed(object sender, BuildFailedEventArgs e)
        {
            //Execute optimize for unloading (because designers might be unloadable after build error)
            Optimize(true);
        }


  
        /// <summary>
        /// A build is finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BuildComplete(object sender, EventArgs e)
        {
            Optimize(true);
        }

        /// <summary>
        /// When a project is closed, reset the state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjectClosed(object sender, ProjectEventArgs e)
        {
            _paused = false;
            // The pool is dropped without unloading anything and the pause is cleared, so the next
            // project starts with a fresh order.
            _loadedDesigners.Clear();
        }

        /// <summary>
        /// Collects all project items in loaded designers which are dependend from other designers.
        /// When unloading a designer, the dependent items cannot be unloaded.
        /// </summary>
        private List<string> GetAllDependentItems()
        {
            var dependentItems = new List<string>();

            foreach (var loadedDesigner in _loadedDesigners)
            {
                // DependentUpon names the parent item; any designer named here is kept loaded
                // while its dependent is loaded.
                if (!String.IsNullOrEmpty(loadedDesigner.DependentUpon))
                    dependentItems.Add(loadedDesigner.DependentUpon);
            }

            return dependentItems;
        }


        /// <summary>
        /// optimizes specific for the end of methods.
        /// Is not forced to unload, and if it is shutting down, nothing should be optimized anyhow.
        /// </summary>
        private void EndOptimizeUnloadDesigners()
        {
            Optimize(false);
        }

        /// <summary>
        /// Unload of designers to decrease memory usage
        /// </summary>
        private void Optimize(bool forceToUnload)
        {
            // While paused, nothing is unloaded, even after a build; Resume runs a single unforced
            // pass.
            if (_paused)
                return;

            int optimizeCount = 0; //Optimize counter (for debugging)
            //Do optimization until not in optimize state anymore
            if (_unloadStrategy.ShouldUnload() || forceToUnload)
            {
                // Dependencies are collected once before the loop and not refreshed after each
                // unload, so a designer that only an unloaded designer depended on stays blocked
                // until the next pass.
                var allDependentItems = GetAllDependentItems();

                // When forced, this loop ends only when UnloadOneDesigner finds nothing more to
                // unload, so a build unloads every candidate down to the minimum.
                while (_unloadStrategy.ShouldUnload() || forceToUnload)
                {
                    //close one designer
                    if (!UnloadOneDesigner(allDependentItems))
                        break;

                    //optimize memory (causes no preformance issues, because memory is less in optimize state)
                    optimizeCount++;

                    // In the unforced case memory is collected after each unload so the memory
                    // strategy sees the new usage on its next check; a forced run collects only
                    // once at the end.
                    if (!forceToUnload)
                        OptimizeMemory(ref optimizeCount);
                }
            }

            //Perform a memory optimization at the end of a forced unload
            if (forceToUnload)
                OptimizeMemory(ref optimizeCount);
        }

        /// <summary>
        /// Performs a memory optimization.
        /// </summary>
        /// <param name="optimizeCount"></param>
        private static void OptimizeMemory(ref int optimizeCount)
        {
            // Collection runs only after at least one unload since the last reset, so a forced
            // pass that unloaded nothing triggers no GC.
            if (optimizeCount > 0)
            {
                //Perform 3 steps of the standard GC-Dispose-Pattern for reducing finalizable objects
                //https://learn.microsoft.com/en-us/dotnet/api/system.gc.waitforpendingfinalizers

                long privateMemorySize64 = 0;
                privateMemorySize64 = GetPrivateMemory();

                // Collect, wait for finalizers, then collect again, so that objects freed by
                // finalizers are reclaimed in the second pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                // Sizes are in MB by integer division, for example 1610612736 bytes gives 1536.
                log.DebugFormat("Performed memory cleanup, before {0} MB, after {1} MB", privateMemorySize64 / 1024 / 1024, GetPrivateMemory() / 1024 / 1024);
                // Lets queued dispatcher work run after the collection.
                PeldevioApplication.DoEvents();  //It will happen to nothing, but to recognize anything

                //Resets values for next optimization
                optimizeCount = 0;
            }
        }

        private static long GetPrivateMemory()
        {
            using (var process = Process.GetCurrentProcess())
                return process.PrivateMemorySize64;
        }

        /// <summary>
        /// Unloads a Designer and returns true if something was unloaded, otherwise false
        /// </summary>
        /// <returns></returns>
        private bool UnloadOneDesigner(ICollection<string> allDependentItems)
        {
            string activeCodeBehindDesignerName = string.Empty;

            //Remember current item of code behind designer, because this has to closed last
            if (CommandFacade.ActiveDesignerHost != null)
                activeCodeBehindDesignerName = CommandFacade.ActiveDesignerHost.RootComponent.Site.Name;


            //Search for first not active designer and not dependand from other designers
            for (int i = 0; i < (_loadedDesigners.Count - _unloadStrategy.MinimumLoadedDesigners); i++)
            {
                //get first designer
                var designer = _loadedDesigners[i];

                //if current designer is not active or is the code behind of active designer (which is active) and can be closed, close it and return
                if (designer.Name != activeCodeBehindDesignerName)
                {
                    if (CanBeUnloaded(designer, allDependentItems))
                    {
                        //If the designer window still exists and is visible, skip to unload this designer
                        if (designer.DesignerWindow != null)
                        {
                            if (designer.DesignerWindow.IsVisible)
                                continue;   //Active designer found, skip
                        }
                        // The item is removed from the pool before Unload is called, so its own
                        // DesignerUnloaded callback finds nothing left to remove.
                        _loadedDesigners.Remove(designer);

                        UnloadDesigner(designer);
                        _handleCount += 1;
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Checks if designer is not activated and not dependand from other designers.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <returns></returns>
        private bool CanBeUnloaded(IDesignerProjectItem projectItem, ICollection<string> allDependentItems)
        {
            //Return false if current item is dependent parent of other items
            if (allDependentItems.Contains(projectItem.Name))
                return false;

            //Return false if item is activated

            var isActivated = projectItem.IsActivated;
            // A null IsActivated counts as not activated, so the item may be unloaded; only an
            // explicit true blocks it.
            if (isActivated != null)
                return !isActivated.GetValueOrDefault();

            return true;
        }

        /// <summary>
        /// Unloads one designer
        /// </summary>
        /// <param name="designer"></param>
        private void UnloadDesigner(IDesignerProjectItem designer)
        {
            // Unloading has to run on the UI thread; calls from other threads are marshalled
            // synchronously through the main window's dispatcher. With no main window it runs on
            // the calling thread.
            if (MainWindow != null && !MainWindow.CheckAccess())            
                MainWindow.Dispatcher.Invoke(new Action<IDesignerProjectItem>(UnloadDesigner), designer);
            else
            {
                log.InfoFormat("Unloading designer for Item {0}", designer.Name);
                designer.Unload();
            }
        }

        /// <summary>
        /// Adds a designer to the end of the loaded designers pool (where the recently loaded designers are).
        /// </summary>
        private void AddLoadedDesigner(IDesignerProjectItem designerProjectItem)
        {
            // Duplicates are ignored, so a designer that is already loaded keeps its place instead
            // of moving to the end.
            if (!_loadedDesigners.Contains(designerProjectItem))
                _loadedDesigners.Add(designerProjectItem);
        }

  

        /// <summary>
        /// gets the main window
        /// </summary>
        private Window MainWindow
        {
            get
            {
                var windowService = ServiceContainerCF.GetServiceSafe<IWindowService>();

                if (windowService == null)
                    return null;
                return windowService.MainWindow;
            }
        }

        #endregion

        #region ILoadOnDemandService Members

        void ILoadOnDemandService.DesignerActivated(IDesignerProjectItem designerProjectItem)
        {
            DesignerActivated(designerProjectItem);
        }

        void ILoadOnDemandService.DesignerLoaded(IDesignerProjectItem designerProjectItem)
        {
            DesignerLoaded(designerProjectItem);
        }

        void ILoadOnDemandService.DesignerUnloaded(IDesignerProjectItem designerProjectItem)
        {
            DesignerUnloaded(designerProjectItem);
        }

        bool ILoadOnDemandService.CanUnloadDesigner(IDesignerProjectItem designerProjectItem)
        {
            return CanUnloadDesigner(designerProjectItem);
        }

        #endregion
    }
}
