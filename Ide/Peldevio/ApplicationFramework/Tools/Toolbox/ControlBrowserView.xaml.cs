namespace Peldevio.ApplicationFramework.Tools.Toolbox
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Common.Dialogs;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Toolbox.Model;
    using Peldevio.ApplicationFramework.Tools.Toolbox.ViewModel;
    using Core.Api.Service;
    using Core.Api.ProjectTarget;

    /// <summary>
    /// Interaction logic for ControlBrowserView.xaml
    /// </summary>
    public partial class ControlBrowserView : DialogWindow, IDisposable
    {
        /// <summary>
        /// The control browser.
        /// </summary>
        private readonly IControlBrowser controlBrowser;

        /// <summary>
        /// The view model.
        /// </summary>
        private readonly ControlBrowserViewModel controlViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlBrowserView"/> class.
        /// </summary>
        /// <param name="selectedControlTypes">The selected control types.</param>
        /// <param name="appDomain">The AppDomain that should be used for instantiating the controls.</param>
        public ControlBrowserView(List<Type> selectedControlTypes, AppDomain appDomain)
        {
            // Controls are instantiated in the given AppDomain; the browser is disposed in Dispose
            // if it implements IDisposable.
            this.controlBrowser = new ControlBrowser(appDomain);

            // Services are fetched from the static container here, so they must be registered
            // before this dialog is created.
            this.controlViewModel = new ControlBrowserViewModel(this.controlBrowser, ServiceContainerCF.GetService<ITargetService>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>());
            // Set before InitializeComponent and DataContext, so bindings see the preselection
            // from the start.
            this.controlViewModel.PreSelectedControlTypes = selectedControlTypes;

            this.InitializeComponent();
            this.DataContext = this.controlViewModel;
        }

        /// <summary>
        /// Gets the types of the selected controls.
        /// </summary>
        /// <value>
        /// The types of the selected controls.
        /// </value>
        public List<IRemoteType> SelectedControlTypes
        {
            // Returns a fresh list copy on each read, so callers may change it without touching
            // the view model.
            get { return this.controlViewModel.SelectedControlTypes.ToList(); }
        }

        /// <summary>
        /// Gets the types of the deselected controls.
        /// </summary>
        /// <value>
        /// The types of the deselected controls.
        /// </value>
        public List<IRemoteType> DeselectedControlTypes
        {
            get { return this.controlViewModel.DeselectedControlTypes.ToList(); }
        }

        /// <summary>
        /// Releases the resources used by a derived instance of this class.
        /// </summary>
        /// <param name="isDisposing">If set to <c>true</c>, then the methods was called by the <see cref="Dispose"/> method.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Cleanup runs only on explicit disposal; there is no finalizer, so nothing is
            // released if Dispose is never called.
            if (!isDisposing)
            {
                return;
            }

            this.controlViewModel.Cleanup();
            var disposable = this.controlBrowser as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Implemented explicitly, so callers must cast to IDisposable; a second call runs Cleanup
        /// and Dispose again.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }
    }
}
