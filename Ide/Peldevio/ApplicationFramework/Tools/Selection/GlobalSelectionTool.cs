/*
 * Keeps one application-wide selection service that follows whichever designer is active. When the
 * designer event service reports a new active designer, the tool switches to that designer's
 * ISelectionService, moving its event subscriptions and refreshing a cached copy of the selection.
 * Inner SelectionChanging events are forwarded at once. Inner SelectionChanged events are only
 * queued, then merged into a single notification when the application reports the user idling or
 * when ForceSetSelectedComponents runs. Reads of the selection come from the cached list, while
 * SelectionCount and writes go straight to the active inner service.
 */
namespace Peldevio.ApplicationFramework.Tools.Selection
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Linq;
    using Core.Api;
    using Core.Api.DI;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Component.Engine.Design;
    using Interfaces;
    using IPeldevioDesignerEventService = Core.Component.Engine.Design.IPeldevioDesignerEventService;

    #endregion

    /// <summary>
    /// This class represents the functionality of <see cref="GlobalSelectionTool"/> Tool
    /// </summary>
    [PeldevioTool]
    public class GlobalSelectionTool : Common.Tools.ToolBaseIde, ISelectionService, IGlobalSelectionService
    {
        /// <summary>
        /// Queue of pending SelectionChanged notifications. Only the most recently pushed
        /// sender/args pair is ever raised; the others are dropped when the queue is cleared, so a
        /// burst of changes produces one notification.
        /// </summary>
        private readonly ConcurrentStack<KeyValuePair<object, EventArgs>> backlog;
        private ISelectionService activeSelectionService;
        private EventHandler selectionChanged;
        private EventHandler selectionChanging;
        /// <summary>
        /// Snapshot of the active service's selection, refreshed only by UpdateSelectedComponents;
        /// PrimarySelection, GetSelectedComponents and GetComponentSelected read this copy, not the
        /// live service.
        /// </summary>
        private readonly List<object> selectedComponents;
        /// <summary>
        /// Resolved on first use in RegisterServices, where the tool subscribes to active designer
        /// changes.
        /// </summary>
        private readonly ILazy<IPeldevioDesignerEventService> designerEventService;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalSelectionTool"/> class
        /// </summary>
        public GlobalSelectionTool()
        {
            this.backlog = new ConcurrentStack<KeyValuePair<object, EventArgs>>();
            this.selectedComponents = new List<object>();
            this.designerEventService = ServiceContainerCF.GetServiceLazy<IPeldevioDesignerEventService>();
        }

        /// <inheritdoc/>
        protected virtual event EventHandler SelectionChanged
        {
            add => this.selectionChanged += value;
            remove => this.selectionChanged -= value;
        }

        /// <inheritdoc/>
        protected virtual event EventHandler SelectionChanging
        {
            add => this.selectionChanging += value;
            remove => this.selectionChanging -= value;
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        protected virtual ISelectionService ActiveSelectionService
        {
            get => this.activeSelectionService;
            set
            {
                // Reference comparison: assigning the current service again keeps the existing
                // subscriptions and raises no events.
                if (this.activeSelectionService == value)
                {
                    return;
                }

                // Unhook from the old service before replacing the field, because
                // RemoveSelectionServiceEvents works on whatever the field holds.
                this.RemoveSelectionServiceEvents();
                this.activeSelectionService = value;
                this.SetupSelectionServiceEvents();
            }
        }

        /// <inheritdoc />
        protected virtual object PrimarySelection => this.selectedComponents.Count > 0 ? this.selectedComponents[0] : null;

        /// <inheritdoc />
        protected virtual int SelectionCount => this.activeSelectionService?.SelectionCount ?? 0;

        /// <inheritdoc />
        protected virtual ISelectionService CreateSelectionService()
        {
            // Returns a new, independent instance on every call; the tool does not keep or
            // activate it.
            return new SelectionService();
        }

        /// <inheritdoc />
        protected virtual void ForceSetSelectedComponents(System.Collections.ICollection components)
        {
            // If the inner service reports the change synchronously, that queues a backlog entry,
            // so the following flush raises SelectionChanged right away instead of waiting for
            // idle.
            this.SetSelectedComponents(components);
            this.FireSelectionChangedIfNeeded();
        }

        /// <inheritdoc />
        protected override void Init()
        {
            base.Init();
            this.Name = nameof(GlobalSelectionTool);
        }

        /// <inheritdoc/>
        protected override void Run()
        {
            // Idle time is when queued selection changes are flushed to listeners; until Run
            // subscribes, queued changes are raised only through FireSelectionChangedIfNeeded or
            // ForceSetSelectedComponents.
            this.GetService<IApplicationService>().UserIdling += this.OnUserIdle;
        }

        /// <inheritdoc/>
        protected override void Stop()
        {
            base.Stop();
            // Unsubscribing stops the idle flush, so queued changes stay pending after Stop.
            this.GetService<IApplicationService>().UserIdling -= this.OnUserIdle;
        }

        /// <summary>
        /// Register tool services.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Each active designer change swaps the wrapped selection service through the
            // ActiveSelectionService setter.
            this.designerEventService.Value.ActiveDesignerChanged += this.DesignerEventService_ActiveDesignerChanged;
            this.RegisterService(typeof(IGlobalSelectionService));
            this.RegisterService(typeof(ISelectionService));
        }

        /// <inheritdoc />
        protected virtual bool GetComponentSelected(object component)
        {
            return this.selectedComponents.Contains(component);
        }

        /// <inheritdoc />
        protected virtual global::System.Collections.ICollection GetSelectedComponents()
        {
            // Copies the cache into a new array, so callers can keep or enumerate it while the
            // selection changes.
            return this.selectedComponents.ToArray();
        }

        /// <inheritdoc />
        protected virtual void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            // With no active designer service the request is silently ignored.
            this.activeSelectionService?.SetSelectedComponents(components, selectionType);
        }

        /// <inheritdoc />
        protected virtual void SetSelectedComponents(ICollection components)
        {
            this.activeSelectionService?.SetSelectedComponents(components);
        }

        /// <summary>
        /// Determines if all components in the selected components collection are of a given type. 
        /// </summary>
        /// <typeparam name="TTypeToVerifyWith"></typeparam>
        /// <returns><see langword="true"/> if all selected components are of the type given.</returns>
        protected virtual bool IsAllSelectedObjectsOfType<TTypeToVerifyWith>()
        {
            // Compares the count of matching items with the total, so an empty selection yields
            // true (0 == 0). Example: selection {button, label}, asking for the button type gives
            // 1 != 2, so false.
            return this.GetSelectedComponents().OfType<TTypeToVerifyWith>().Count() == this.GetSelectedComponents().Count;
        }
        #endregion

        #region Private Methods

        private void OnSelectionChanging(object sender, EventArgs e)
        {
            this.selectionChanging?.Invoke(sender, e);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Refresh the cache before raising, so handlers that read the selection see the new
            // state.
            this.UpdateSelectedComponents();
            this.selectionChanged?.Invoke(sender, e);
        }

        private void UpdateSelectedComponents()
        {
            // With no active service the cache is left empty.
            this.selectedComponents.Clear();
            if (this.activeSelectionService != null)
            {
                foreach (var component in this.activeSelectionService.GetSelectedComponents())
                {
                    this.selectedComponents.Add(component);
                }
            }
        }

        private void AddToBacklog(object sender, EventArgs e)
        {
            this.backlog.Push(new KeyValuePair<object, EventArgs>(sender, e));
        }

        private void Service_SelectionChanged(object sender, EventArgs e)
        {
            this.AddToBacklog(sender, e);
        }

        /// <summary>
        /// Looked up on every access rather than stored.
        /// </summary>
        private IProjectManager ProjectManager => this.GetService<IProjectManager>();

        private void SetupSelectionServiceEvents()
        {
            // Removing first prevents a double subscription if the current service is already
            // hooked.
            this.RemoveSelectionServiceEvents();
            if (this.activeSelectionService != null)
            {
                this.activeSelectionService.SelectionChanging += this.Service_SelectionChanging;
                this.activeSelectionService.SelectionChanged += this.Service_SelectionChanged;
            }

            // A service switch always announces Changing, even when the new service is null.
            this.OnSelectionChanging(null, EventArgs.Empty);
            // While a project is closing, Changed is raised immediately with an up-to-date cache
            // instead of waiting for the idle flush.
            if (this.ProjectManager.IsProjectClosing)
            {
                this.OnSelectionChanged(null, EventArgs.Empty);
            }
            else
            {
                // Otherwise the cache is refreshed now, but the Changed notification is deferred
                // by queuing an entry with a null sender.
                this.UpdateSelectedComponents();
                this.AddToBacklog(null, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        protected virtual void Deactivate(ISelectionService selectionService)
        {
            // Only the currently active service can deactivate itself; a stale service asking
            // later leaves the newer one in place.
            if (this.ActiveSelectionService == selectionService)
            {
                this.ActiveSelectionService = null;
            }
        }

        private void RemoveSelectionServiceEvents()
        {
            if (this.activeSelectionService != null)
            {
                this.activeSelectionService.SelectionChanging -= this.Service_SelectionChanging;
                this.activeSelectionService.SelectionChanged -= this.Service_SelectionChanged;
            }
        }

        /// <inheritdoc />
        protected void FireSelectionChangedIfNeeded()
        {
            // Nothing queued means no change since the last flush, so no event is raised.
            if (this.backlog.IsEmpty)
            {
                return;
            }
            
            // Takes the newest entry, then discards the older ones. Example: entries pushed A, B,
            // C raise one SelectionChanged with C's sender and args.
            if(this.backlog.TryPop(out var pair))
            {
                this.backlog.Clear();
                this.OnSelectionChanged(pair.Key, pair.Value);
            }
        }

        private void OnUserIdle(object sender, EventArgs e)
        {
            this.FireSelectionChangedIfNeeded();
        }

        private void Service_SelectionChanging(object sender, EventArgs e)
        {
            this.OnSelectionChanging(sender, e);
        }
        #endregion
        /// <summary>
        /// The explicit interface members below only forward to the protected virtual members, so
        /// derived classes change behaviour by overriding those.
        /// </summary>
        ISelectionService IGlobalSelectionService.ActiveSelectionService
        {
            set => this.ActiveSelectionService = value;
        }

        void IGlobalSelectionService.Deactivate(ISelectionService selectionService)
        {
            this.Deactivate(selectionService);
        }

        ISelectionService IGlobalSelectionService.CreateSelectionService()
        {
            return this.CreateSelectionService();
        }

        void IGlobalSelectionService.ForceSetSelectedComponents(global::System.Collections.ICollection components)
        {
            this.ForceSetSelectedComponents(components);
        }

        bool IGlobalSelectionService.IsAllSelectedObjectsOfType<TTypeToVerifyWith>()
        {
            return this.IsAllSelectedObjectsOfType<TTypeToVerifyWith>();
        }

        void IGlobalSelectionService.FireSelectionChangedIfNeeded()
        {
            this.FireSelectionChangedIfNeeded();
        }

        bool ISelectionService.GetComponentSelected(object component)
        {
            return this.GetComponentSelected(component);
        }

        global::System.Collections.ICollection ISelectionService.GetSelectedComponents()
        {
            return this.GetSelectedComponents();
        }

        /// <summary>
        /// Reads the first element of the cached snapshot, or null when the snapshot is empty.
        /// </summary>
        object ISelectionService.PrimarySelection => this.PrimarySelection;

        event EventHandler ISelectionService.SelectionChanged
        {
            add => this.SelectionChanged += value;
            remove => this.SelectionChanged -= value;
        }

        event EventHandler ISelectionService.SelectionChanging
        {
            add => this.SelectionChanging += value;
            remove => this.SelectionChanging -= value;
        }

        /// <summary>
        /// Unlike the other reads, this asks the active service directly, returning 0 when none is
        /// active.
        /// </summary>
        int ISelectionService.SelectionCount => this.SelectionCount;

        void ISelectionService.SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            this.SetSelectedComponents(components, selectionType);
        }

        void ISelectionService.SetSelectedComponents(ICollection components)
        {
            this.SetSelectedComponents(components);
        }

        private void DesignerEventService_ActiveDesignerChanged(object sender, ActiveDesignerEventArgs e)
        {
            // A designer that offers no ISelectionService, or no new designer at all, sets the
            // active service to null, which clears the selection.
            this.ActiveSelectionService = e.NewDesigner?.GetService(typeof(ISelectionService)) as ISelectionService;
        }
    }
}
