/*
 * Lists the structured types the facade reports, sorted by name and each wrapped in a
 * StructuredTypeViewModel, and tracks the selected one. Its remove command is enabled only for a
 * selected StructuredTypeViewModel whose type the facade reports as unused. Each TypeListChanged
 * from the facade swaps in a fresh lazy list and raises change notifications, so bound views
 * re-read it. Dispose detaches the event handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer.Private;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    internal class StructuredTypesControlViewModel : NotifyPropertyChanged, IDisposable
    {
        private readonly IStructuredTypesViewerFacade facade;
        private readonly ICommand removeCommand;
        private StructuredTypeViewModelBase selectedStructuredType;
        private Lazy<ObservableCollection<StructuredTypeViewModel>> structuredTypes;

        /// <summary>
        /// Builds the facade from the two services held in ServiceContainerCF.
        /// </summary>
        public StructuredTypesControlViewModel()
            : this(new StructuredTypesViewerFacade(
                ServiceContainerCF.GetService<IStructuredTypeService>(),
                ServiceContainerCF.GetService<IStructuredTagService>()))
        {
        }

        public StructuredTypesControlViewModel(IStructuredTypesViewerFacade facade)
        {
            Assert.IsNotNull(facade, "facade");

            this.facade = facade;
            this.removeCommand = new AutoDelegateCommand(OnRemove, CanRemove);

            InitializeStructuredTypes();
            // The handler is attached last, and only Dispose removes it from the facade.
            this.facade.TypeListChanged += OnTypesListUpdated;
        }

        public ICommand RemoveCommand => this.removeCommand;

        /// <summary>
        /// This asks the facade to remove the type by Name and does not edit StructuredTypes
        /// itself. The list changes only when the facade raises TypeListChanged.
        /// </summary>
        public void OnRemove()
        {
            Assert.IsTrue(IsAnyTypeSelected, "IsAnyTypeSelected");

            Assert.IsTrue(this.SelectedStructuredType is StructuredTypeViewModel, "IsAnyTypeSelected");

            var typeName = this.SelectedStructuredType.Name;
            this.facade.Remove(typeName);
        }

        public bool CanRemove()
        {
            return IsSelectedItemDeletable;
        }

        public ObservableCollection<StructuredTypeViewModel> StructuredTypes => this.structuredTypes.Value;

        public StructuredTypeViewModelBase SelectedStructuredType
        {
            get
            {
                return this.selectedStructuredType;
            }
            set
            {
                // The two flags are derived from the selection, so a selection change also
                // announces them.
                this.SetAndFirePropertyChanged(() => this.SelectedStructuredType, ref this.selectedStructuredType, value);
                this.FirePropertyChanged(() => this.IsAnyTypeSelected);
                this.FirePropertyChanged(() => this.IsSelectedItemDeletable);
            }
        }

        public bool IsSelectedItemDeletable
        {
            get
            {
                // The result is false when nothing is selected or when the selection is a
                // StructuredTypeViewModelBase that is not a StructuredTypeViewModel. Otherwise the
                // facade is asked on every read whether the type is unused.
                if (!this.IsAnyTypeSelected)
                {
                    return false;
                }

                var structuredType = this.SelectedStructuredType as StructuredTypeViewModel;
                if (structuredType == null)
                {
                    return false;
                }

                return this.facade.IsTypeNotUsed(structuredType.TypeName);
            }
        }

        public bool IsAnyTypeSelected => this.SelectedStructuredType != null;

        /// <summary>
        /// Reading this forces the lazy list to be built.
        /// </summary>
        public bool HasTypes => this.StructuredTypes.Any();

        private void InitializeStructuredTypes()
        {
            // The Lazy defers GetAllTypes until StructuredTypes or HasTypes is first read.
            // Replacing it on each refresh makes the next read fetch again. For example, types
            // named B and A come out as A, B.
            this.structuredTypes = new Lazy<ObservableCollection<StructuredTypeViewModel>>(() =>
            {
                var typeList = this.facade.GetAllTypes();

                return new ObservableCollection<StructuredTypeViewModel>(typeList
                    .OrderBy(t => t.Name)
                    .Select(t => new StructuredTypeViewModel(t, this.facade)));
            });

            // These notifications tell bindings to re-read the properties, which builds the new
            // collection.
            FirePropertyChanged(() => HasTypes);
            FirePropertyChanged(() => StructuredTypes);
        }

        private void OnTypesListUpdated(object sender, EventArgs e)
        {
            InitializeStructuredTypes();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // This only unsubscribes the handler; nothing else is released.
                this.facade.TypeListChanged -= OnTypesListUpdated;
            }
        }
    }
}
