/*
 * Lists the installed template projects for an ICreateProjectStartupViewModel and lets the user
 * filter, select, import and remove them. The list is an observable collection exposed through its
 * default collection view, whose filter hides headless terminals while ShowHeadlessProjects is
 * false. Loading asks a TemplateProjectInformationProvider to enumerate templates; each one it
 * reports is queued on the dispatcher and added later, where it also receives the current
 * ReferenceProject. Importing passes the chosen files to TemplateProjectImport and reloads the
 * list, and removing deletes the template's zip file before dropping it from the list. The
 * selected project's terminal decides whether the Next button is enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ViewModels
{
    public class InstalledTemplateProjectsViewModel : NotifyPropertyChanged, ICreateProjectStartupViewModel
    {
        #region Constructor

        public InstalledTemplateProjectsViewModel()
        {
            m_TemplateProjects = new ObservableCollection<ITemplateProjectInformation>();
            // Headless projects are shown by default, so the filter hides nothing until
            // ShowHeadlessProjects is set to false.
            m_ShowHeadlessProjects = true;

            // Both commands can always execute; the remove handler itself returns when nothing is
            // selected.
            m_RemoveTemplateMenuItemCommand = new DelegateCommand( OnRemoveInstalledTemplateProject, () => true );
            m_ImportTemplateProjectsCommand = new DelegateCommand( OnImportTemplateProjects, () => true );
            // Templates reported during this call are added through BeginInvoke rather than
            // inline, so they enter the collection only when the queued calls run.
            PopulateTemplateProjects();

            m_FileHelper = new FileHelper();
            // GetDefaultView returns the view shared by every binding to this collection, so the
            // filter set below applies to all of them.
            m_TemplateProjectsView = CollectionViewSource.GetDefaultView( TemplateProjects );

            m_TemplateProjectsView.Filter += CanDisplayProjectInList;
        }

        #endregion

        #region Properties

        public bool ShowBorderRectangle
        {
            get { return m_ShowBorderRectangle; }
            set { SetAndFirePropertyChanged( () => ShowBorderRectangle, ref m_ShowBorderRectangle, value ); }
        }

        public ICollectionView FilteredTemplateProjects
        {
            get { return m_TemplateProjectsView; }
        }

        public bool ShowHeadlessProjects
        {
            get
            {
                return m_ShowHeadlessProjects;
            }
            set
            {
                // No change notification is raised for this property; Refresh reruns
                // CanDisplayProjectInList over every item so headless terminals are shown or
                // hidden at once.
                m_ShowHeadlessProjects = value;
                FilteredTemplateProjects.Refresh();
            }
        }

        public ITemplateProjectInformation SelectedTemplateProject
        {
            get
            {
                return m_SelectedTemplateProject;
            }
            set
            {
                SetAndFirePropertyChanged( () => SelectedTemplateProject, ref m_SelectedTemplateProject, value );
            }
        }

        public ICommand RemoveTemplateMenuItemCommand
        {
            get
            {
                return m_RemoveTemplateMenuItemCommand;
            }
        }

        public ICommand ImportTemplateProjectsCommand
        {
            get
            {
                return m_ImportTemplateProjectsCommand;
            }
        }

        public IProject ReferenceProject
        {
            get { return m_ReferenceProject; }
            set
            {
                if( m_ReferenceProject == value )
                {
                    return;
                }

                m_ReferenceProject = value;

                // Every loaded template mirrors this project: the loop pushes a new value to
                // existing items, and AddTemplateProjectToInformationCollection gives it to items
                // added later.
                foreach( ITemplateProjectInformation templateProject in TemplateProjects )
                {
                    templateProject.ReferenceProject = m_ReferenceProject;
                }

                FirePropertyChanged( () => ReferenceProject );
            }
        }

        #endregion

        #region Private Properties

        private ObservableCollection<ITemplateProjectInformation> TemplateProjects
        {
            get { return m_TemplateProjects; }
        }

        private string TemplateProjectFilter
        {
            // Builds a file dialog filter of the form description|*.extension, with the extension
            // placed by the {0} slot.
            get { return String.Format( MergeUiTextsIde.TemplateProjectImport_FileDescription + @"|*.{0}", TemplateMergePathProvider.TemplateProjectExtension ); }
        }

        #endregion
        
        #region Methods

        public void PopulateTemplateProjects()
        {
            // Clearing first makes a reload replace the list rather than append to it; the new
            // items come back through OnNewTemplate.
            TemplateProjects.Clear();

            ITemplateProjectInformationProvider templateProvider = new TemplateProjectInformationProvider();
            templateProvider.NewTemplateProjectData += OnNewTemplate;
            templateProvider.PopulateTemplateProjects();
        }

        private void OnImportTemplateProjects()
        {
            string[] templateFiles = SelectFileToImport();

            // An empty array means the dialog was cancelled or closed, so nothing is imported and
            // the list is not reloaded.
            if( !templateFiles.Any() )
            {
                return;
            }

            var templateImport = new TemplateProjectImport()
            {
            };

            templateImport.ImportTemplateProjects( templateFiles, false );

            // Reloads the whole list so that the imported templates appear.
            PopulateTemplateProjects();
        }

        private string[] SelectFileToImport()
        {
            var fileDialog = new OpenFileDialog
                {
                    Title = MergeUiTextsIde.TemplateProjectImport_SelectFile,
                    Filter = TemplateProjectFilter,
                    Multiselect = true
                };

            bool? result = fileDialog.ShowDialog();

            // ShowDialog returns a nullable bool and only true counts, so both false and null
            // yield an empty array.
            return result == true ? fileDialog.FileNames : new string[] { };
        }

        private void AddTemplateProjectToInformationCollection( ITemplateProjectInformation templateProjectInformation )
        {
            TemplateProjects.Add( templateProjectInformation );
            // Setting the reference after adding also hands the item any ReferenceProject that was
            // assigned before this queued callback ran.
            templateProjectInformation.ReferenceProject = ReferenceProject;
        }

        private void OnNewTemplate( object sender, TemplateProjectEventArgs e )
        {
            // Dispatcher.CurrentDispatcher is the dispatcher of the thread raising the event; the
            // add runs later at Input priority instead of inside the provider's event.
            Dispatcher.CurrentDispatcher.BeginInvoke( new Action<ITemplateProjectInformation>( AddTemplateProjectToInformationCollection ), DispatcherPriority.Input, e.TemplateProjectInformation );
        }

        private void OnRemoveInstalledTemplateProject()
        {
            ITemplateProjectInformation templateProject = SelectedTemplateProject;

            if (templateProject == null)
                return;
            
            IMessageBoxServiceIde messageBox = ServiceContainerCF.GetService<IMessageBoxServiceIde>();

            // Yes is the default button; any answer other than Yes leaves both the file and the
            // list untouched.
            if ( messageBox.Show( String.Format( MergeUiTextsIde.InstalledTemplateProjects_ReallyRemoveProject, templateProject.ProjectName ), MergeUiTextsIde.InstalledTemplateProjects_ConfirmDelete, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Yes ) != PeldevioDialogResult.Yes )
            {
                return;
            }

            // The failure message names both the project and its zip file and is shared by both
            // catch blocks.
            Action fileUnableToBeRemoved = () =>
            {
                string messageToDisplay = String.Format(MergeUiTextsIde.InstalledTemplateProjects_RemoveProjectFailed, templateProject.ProjectName, templateProject.ZipFileName);
                messageBox.Show(messageToDisplay, MergeUiTextsIde.InstalledTemplateProjects_CurrentTemplateProject, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.OK);
            };

            try
            {
                // The entry leaves the list and the selection clears only after the file is
                // deleted; if deletion throws, both stay as they were.
                m_FileHelper.DeleteWithException( templateProject.ZipFileName );
                TemplateProjects.Remove( templateProject );
                SelectedTemplateProject = null;
            }
            catch( IOException )
            {
                fileUnableToBeRemoved();
            }
            catch( SystemException )
            {
                // IOException derives from SystemException, so it has to be caught first; both
                // show the same message, and exceptions outside SystemException propagate.
                fileUnableToBeRemoved();
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        ///     Callback for DataGrid.CurrentCellChanged        
        /// </summary>
        public ITerminal SelectedTerminal
        {
            get
            {
                return SelectedTemplateProject != null ? SelectedTemplateProject.Terminal : null;
            }

            set
            {
                // The assigned value is ignored; the setter only tells the view to recheck
                // IsNextButtonEnabled, because the getter derives the terminal from
                // SelectedTemplateProject.
                FirePropertyChanged( () => IsNextButtonEnabled );
            }
        }
        
        public Guid TemplateProjectGuid
        {
            get
            {
                // Guid.Empty stands for no selection.
                return SelectedTemplateProject != null ? SelectedTemplateProject.ProjectGuid : Guid.Empty;
            }
        }

        /// <summary>
        ///     Should Next button be enabled.        
        /// </summary>
        /// <returns>
        ///     true if yes, false otherwise
        /// </returns>
        public bool IsNextButtonEnabled
        {
            get
            {
                // True only when a project is selected and its terminal is not null.
                return SelectedTerminal != null;
            }
        }
        
        /// <summary>
        ///    Determines whether the given template project can be shown in the
        ///    list by checking if it is headless or not.        
        /// </summary>
        private bool CanDisplayProjectInList( object item )
        {
            var templateProject = ( ITemplateProjectInformation ) item;

            // A headless terminal is hidden only while ShowHeadlessProjects is false; every other
            // item passes.
            if( templateProject.Terminal.IsHeadless && !ShowHeadlessProjects )
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Fields
        
        /// <summary>
        /// Used only to delete a template's zip file on removal.
        /// </summary>
        private readonly FileHelper m_FileHelper;

        private readonly ICommand m_RemoveTemplateMenuItemCommand;

        private readonly ICommand m_ImportTemplateProjectsCommand;

        private bool m_ShowBorderRectangle;

        private readonly ObservableCollection<ITemplateProjectInformation> m_TemplateProjects;

        private ITemplateProjectInformation m_SelectedTemplateProject;

        private bool m_ShowHeadlessProjects;

        /// <summary>
        /// Collection view of m_TemplateProjects.
        /// This is what we give to the DataGrid
        /// </summary>
        private readonly ICollectionView m_TemplateProjectsView;

        /// <summary>
        /// Copied into each template's ReferenceProject when the template is added and whenever
        /// this value changes.
        /// </summary>
        private IProject m_ReferenceProject;

        #endregion
    }
}
