/*
 * Drives a mini toolbar of font and alignment controls for the components selected in the
 * designer. UpdateContent asks the global selection service for the selection and enables the font
 * controls when AppearanceCommandFacade reports font appearance for it; the alignment buttons are
 * enabled only for multi-selections. It then shows the facade's default font in the drop-down.
 * Font and size changes go through the shared AppearanceCommandFacade singleton. Alignment clicks
 * are passed to the active designer's IScreenEditorCommands service, and opening a project refills
 * the font list.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Common.Font;
using Peldevio.ApplicationFramework.Controls.RibbonContent;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MiniToolbar
{
    public partial class AppearanceGroup
    {
        /// <summary>
        /// Cached by the ProjectManager property; while the lookup returns null, each access
        /// queries the container again.
        /// </summary>
        private IProjectManager _mProjectManager;

        #region Init

        public AppearanceGroup()
        {
            // The drop-down is filled before any handler is attached, so selection changes made
            // while filling it never reach OnFontChanged.
            InitializeComponent();
            m_FontFamilyDropDown.Init();
            InitalizeEventhandlers();
            UpdateContent();
        }

        /// <summary>
        /// Called from the constructor and also reachable from elsewhere in the assembly, so
        /// control states can be refreshed when the selection changes.
        /// </summary>
        internal void UpdateContent()
        {
            // Read once, so the font check and the alignment check both use the same snapshot of
            // the selection.
            ICollection selectedItems = Components;

            if (SupportsFontAppearance(selectedItems))
            {
                m_FontFamilyDropDown.IsEnabled = true;
                m_IncreaseFontSizeButton.IsEnabled = true;
                m_DecreaseFontSizeButton.IsEnabled = true;
            }
            else
            {
                m_FontFamilyDropDown.IsEnabled = false;
                m_IncreaseFontSizeButton.IsEnabled = false;
                m_DecreaseFontSizeButton.IsEnabled = false;
            }

            // if there are at least two items selected, allow alignment
            if (selectedItems.Count > 1)
            {
                m_AlignLeftButton.IsEnabled = true;
                m_AlignRightButton.IsEnabled = true;
                m_AlignTopButton.IsEnabled = true;
                m_AlignBottomButton.IsEnabled = true;
            }
            else
            // no alignment possible with less than two items -> disable buttons
            {
                m_AlignLeftButton.IsEnabled = false;
                m_AlignRightButton.IsEnabled = false;
                m_AlignTopButton.IsEnabled = false;
                m_AlignBottomButton.IsEnabled = false;
            }

            UpdateFontInfo();
        }

        #endregion

        #region Auxiliary Methods

        /// <summary>
        /// Handlers are detached around the update, so setting SelectedItem here does not run
        /// OnFontChanged and commit an undo step for a change the user did not make.
        /// </summary>
        private void UpdateFontInfo()
        {
            InitalizeEventhandlers(false);

            IFontInfo defaultFontInfo = DefaultFontInfo;
            if (defaultFontInfo != null)
            {
                // The first item whose FontFamily equals the default font is selected; if none
                // matches, or there is no default, the previous selection stays.
                foreach (FontFamilyListItem checkItem in m_FontFamilyDropDown.Items)
                {
                    if (checkItem != null && checkItem.FontFamily.Equals(defaultFontInfo.Font))
                    {
                        m_FontFamilyDropDown.SelectedItem = checkItem;
                        break;
                    }
                }


            }

            // Reattaches both the SelectionChanged and ProjectOpened handlers that were removed
            // above.
            InitalizeEventhandlers();
        }

        #region Properties

        private void OnFontChanged()
        {
            System.Windows.Media.FontFamily newFontFamily = m_FontFamilyDropDown.SelectedFontFamily;

            // if no font is selected, we do nothing
            if (newFontFamily == null)
            {
                return;
            }

            // The current default is captured before CommitAppearance and assigned back
            // afterwards, so the facade's default is then this same object, whose Font is changed
            // last.
            IFontInfo defaultFontInfo = DefaultFontInfo;

            AppearanceCommandFacade.Instance.CommitAppearance(TextsIde.FontUndoText);
            DefaultFontInfo = defaultFontInfo;
            defaultFontInfo.Font = newFontFamily;
        }

        private IFontInfo DefaultFontInfo
        {
            get { return AppearanceCommandFacade.Instance.DefaultFontInfo; }
            set { AppearanceCommandFacade.Instance.DefaultFontInfo = value; }
        }

        #endregion

        private void OnIncreaseFontSize()
        {
            AppearanceCommandFacade.Instance.IncreaseFontSize();
        }

        private void OnDecreaseFontSize()
        {
            AppearanceCommandFacade.Instance.DecreaseFontSize();
        }

        private bool SupportsFontAppearance(ICollection selectedItems)
        {
            return AppearanceCommandFacade.Instance.HasFontAppearance(selectedItems);
        }

        /// <summary>
        /// Without a selection service an empty array is returned, so Count is 0 and the alignment
        /// buttons are disabled.
        /// </summary>
        private ICollection Components
        {
            get
            {
                IGlobalSelectionService selectionService = ServiceContainerCF.GetServiceSafe<IGlobalSelectionService>();

                if (selectionService != null)
                {
                    return selectionService.GetSelectedComponents();
                }

                return new object[0];
            }
        }

        /// <summary>
        /// Returns null when there is no designer event service or no active designer.
        /// </summary>
        private Core.Component.Api.Design.IPeldevioDesignerHost CurrentDesignerHost
        {
            get
            {
                IDesignerEventService designerService = ServiceContainerCF.GetServiceSafe<IDesignerEventService>();
                if (designerService != null)
                {
                    // Direct cast: an active designer that is not an IPeldevioDesignerHost throws
                    // here instead of yielding null.
                    return (Core.Component.Api.Design.IPeldevioDesignerHost)designerService.ActiveDesigner;
                }

                return null;
            }
        }

        /// <summary>
        /// CurrentDesignerHost is evaluated twice here, and each evaluation queries the service
        /// container again.
        /// </summary>
        private IScreenEditorCommands IScreenEditorCommandsService
        {
            get
            {
                if (CurrentDesignerHost == null)
                {
                    return null;
                }

                return CurrentDesignerHost.GetService<IScreenEditorCommands>();
            }
        }

        private IProjectManager ProjectManager
        {
            get
            {
                if (_mProjectManager == null)  
                {
                    _mProjectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                }
                return _mProjectManager; 
            }
        }
        #endregion

        #region Eventhandling

        /// <summary>
        /// Removing with a newly created delegate works because delegate equality compares target
        /// and method, so it detaches the handler added earlier.
        /// </summary>
        private void InitalizeEventhandlers( bool init = true )
        {
            if (init == true)
            {
                m_FontFamilyDropDown.SelectionChanged += OnFontFamilyChanged;
                ProjectManager.ProjectOpened += new System.EventHandler<Interfaces.Events.ProjectOpenedEventArgs>(OnProjectOpen);
            }
            else
            {
                m_FontFamilyDropDown.SelectionChanged -= OnFontFamilyChanged;
                ProjectManager.ProjectOpened -= new System.EventHandler<Interfaces.Events.ProjectOpenedEventArgs>(OnProjectOpen);
            }
        }

        private void OnProjectOpen(object sender, Interfaces.Events.ProjectOpenedEventArgs e)
        {
            m_FontFamilyDropDown.Init();
        }

        private void OnFontFamilyChanged(object sender, SelectionChangedEventArgs e)
        {
            OnFontChanged();
        }

        private void OnIncreaseFontSizeButtonClick(object sender, RoutedEventArgs e)
        {
            OnIncreaseFontSize();
        }

        private void OnDecreaseFontSizeButtonClick(object sender, RoutedEventArgs e)
        {
            OnDecreaseFontSize();
        }

        /// <summary>
        /// Each align handler does nothing when there is no active designer host or the host offers
        /// no IScreenEditorCommands; otherwise it sends the matching LayoutCommands value.
        /// </summary>
        private void OnAlignLeftButtonClick(object sender, RoutedEventArgs e)
        {
            if (IScreenEditorCommandsService == null)
            {
                return;
            }

            IScreenEditorCommandsService.LayoutCommand(LayoutCommands.AlignLeft);
        }

        private void OnAlignRightButtonClick(object sender, RoutedEventArgs e)
        {
            if (IScreenEditorCommandsService == null)
            {
                return;
            }

            IScreenEditorCommandsService.LayoutCommand(LayoutCommands.AlignRight);
        }

        private void OnAlignTopButtonClick(object sender, RoutedEventArgs e)
        {
            if (IScreenEditorCommandsService == null)
            {
                return;
            }

            IScreenEditorCommandsService.LayoutCommand(LayoutCommands.AlignTop);
        }

        private void OnAlignBottomButtonClick(object sender, RoutedEventArgs e)
        {
            if (IScreenEditorCommandsService == null)
            {
                return;
            }

            IScreenEditorCommandsService.LayoutCommand(LayoutCommands.AlignBottom);
        }
        #endregion
    }
}
