using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels
{
    /// <summary>
    /// A ribbon context group working on the selected objects: on each content update it takes the
    /// selection (all selected objects and the primary one) from the global selection service.
    /// </summary>
    public abstract class TargetContextualRibbonGroupViewModel : IRibbonContextContainer, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; set; }

        public Uri LargeImage { get; set; }

        public IEnumerable Targets { get; private set; }

        public object PrimaryTarget { get; private set; }

        public string TabName { get; set; }

        public string ContextualTabGroupName { get; set; }

        public string TabTitle => Title;

        public string ContextualTabGroupTitle => ContextualTabGroupName;

        public string KeyTip => null;

        void IRibbonContextContainer.UpdateContent()
        {
            UpdateContent();
        }

        /// <summary>
        /// Takes the current selection as the targets and tells the group's bindings to read again.
        /// </summary>
        protected virtual void UpdateContent()
        {
            var selectionService = (ISelectionService)ServiceContainerCF.GetService<IGlobalSelectionService>();
            Targets = selectionService.GetSelectedComponents();
            PrimaryTarget = selectionService.PrimarySelection;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
