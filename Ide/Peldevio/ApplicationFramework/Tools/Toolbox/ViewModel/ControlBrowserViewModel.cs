using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Toolbox.Model;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.ViewModel
{
    /// <summary>
    ///     This class contains properties that a control window can data bind to.
    /// </summary>
    public class ControlBrowserViewModel : NotifyPropertyChanged
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ControlBrowserViewModel" /> class.
        /// </summary>
        public ControlBrowserViewModel(IControlBrowser controlBrowser, ITargetService targetService, ILazy<ISystemGenerationService> systemGenerationService)
        {
            // The lazy ControlsViewModels getter reads PreSelectedControlTypes, so set that
            // property before the list is first read or the change won't reach the children.
            m_ControlBrowser = controlBrowser;
            m_TargetService = targetService;
            m_SystemGenerationService = systemGenerationService;
        }

        #region ControlsViewModels

        /// <summary>
        ///     Gets the ControlsViewModels.
        /// </summary>
        public List<ControlsViewModel> ControlsViewModels
        {
            get
            {
                if (m_ControlsViewModels == null)
                {
                    // Built once, on first read; later reads return the same list, so Cleanup and
                    // the selection queries share the same child instances.
                    m_ControlsViewModels = new List<ControlsViewModel>(GetControlViewModels());
                }

                return m_ControlsViewModels;
            }
        }

        #endregion

        private IEnumerable<ControlsViewModel> GetControlViewModels()
        {
            // The child keeps a reference to this list, not a copy, so assigning a new list to
            // PreSelectedControlTypes afterwards does not reach the child.
            yield return new DefaultControlsViewModel(TextsIde.DefaultControlsViewModel_Title, PreSelectedControlTypes, m_ControlBrowser, m_TargetService, m_SystemGenerationService, m_SystemGenerationService.Value.UseNetCoreSdk());
        }

        #region PreSelectedControlTypes

        public List<Type> PreSelectedControlTypes
        {
            get { return m_PreSelectedControlTypes; }
            set { m_PreSelectedControlTypes = value; }
        }

        private  List<ControlsViewModel> m_ControlsViewModels;
        private readonly IControlBrowser m_ControlBrowser;

        #endregion
        private ITargetService m_TargetService;
        private ILazy<ISystemGenerationService> m_SystemGenerationService;

        /// <summary>
        ///     Kepps track of the previously selected controls.
        ///     If a PreSelctedControlType is set, then all controls matching with this class are selected.
        /// </summary>
        private List<Type> m_PreSelectedControlTypes;

        /// <summary>
        /// A control counts as deselected only if it was preselected and is now unticked. Distinct
        /// collapses entries that share one control type.
        /// </summary>
        public IEnumerable<IRemoteType> DeselectedControlTypes
        {
            get { return ControlTypes.Where(x => !x.IsSelected && Contains(x.ControlType)).Select(x => x.ControlType).Distinct(); }
        }

        public IEnumerable<IRemoteType> SelectedControlTypes
        {
            // Only ticked controls are reported, so this set does not overlap
            // DeselectedControlTypes.
            get { return ControlTypes.Where(x => x.IsSelected).Select(x => x.ControlType).Distinct(); }
        }

        private IEnumerable<ControlTypeViewModel> ControlTypes
        {
            // Children whose Controls were never read are skipped, so neither result lists
            // anything before loading starts. With async loading this enumerates a collection that
            // may still be filling.
            get { return ControlsViewModels.Where(controlsViewModel => controlsViewModel.IsInitialized).SelectMany(controlsViewModel => controlsViewModel.Controls, (controlsViewModel, controlTypeViewModel) => controlTypeViewModel); }
        }

        /// <summary>
        ///     Determines whether the PreSelectedControlTypes contains the specified type.
        ///     It matches by theyr full name and not by reference.
        /// </summary>
        /// <param name="type">The controltype.</param>
        private bool Contains(IRemoteType type)
        {
            // With no preselection nothing counts as previously chosen, so DeselectedControlTypes
            // is empty.
            if (PreSelectedControlTypes == null)
            {
                return false;
            }

            // Compares by full name, since remote types and local Type objects are never the same
            // reference.
            return PreSelectedControlTypes.Find(x => x.FullName == type.FullName) != null;
        }

        #region Cleanup

        /// <summary>
        ///     Cleans up resources.
        /// </summary>
        public void Cleanup()
        {
            // Cancel each child's loading before dropping them. After Clear, ControlsViewModels
            // stays empty and is not rebuilt, because the backing field is no longer null.
            ControlsViewModels.ForEach(x => x.Cleanup());
            ControlsViewModels.Clear();
        }

        #endregion

    }
}
