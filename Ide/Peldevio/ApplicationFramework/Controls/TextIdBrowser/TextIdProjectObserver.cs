using System;
using Core.Api.Service;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.TextIdBrowser
{
    /// <summary>
    /// Gives a grid column the text ID editor while the project has multi-language text IDs
    /// enabled, else its plain text editor (<c>textEdit</c>, or <c>readOnlyTextEdit</c> when
    /// that is null, else the editor the column had); follows the setting as the project opens and changes.
    /// </summary>
    public class TextIdProjectObserver : ITextIdProjectObserver
    {
        readonly TextIdBrowserContainerEdit textIdEdit;
        readonly GridColumn column;
        readonly RepositoryItem plainEdit;
        readonly IProjectManager projectManager;
        IProjectTreeItem observedProject;

        public TextIdProjectObserver(TextIdBrowserContainerEdit textIdEdit, GridColumn column, RepositoryItem textEdit, RepositoryItem readOnlyTextEdit)
        {
            this.textIdEdit = textIdEdit ?? throw new ArgumentNullException(nameof(textIdEdit));
            this.column = column ?? throw new ArgumentNullException(nameof(column));
            // Without a plain editor given, the column keeps the editor it was set up with.
            this.plainEdit = textEdit ?? readOnlyTextEdit ?? (column.ColumnEdit == textIdEdit ? null : column.ColumnEdit);

            projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectManager != null)
            {
                projectManager.ProjectOpened += OnProjectOpened;
                projectManager.ProjectClosed += OnProjectClosed;
            }
            ObserveProject();
        }

        public void Dispose()
        {
            if (projectManager != null)
            {
                projectManager.ProjectOpened -= OnProjectOpened;
                projectManager.ProjectClosed -= OnProjectClosed;
            }
            StopObservingProject();
        }

        void OnProjectOpened(object sender, EventArgs e) => ObserveProject();

        void OnProjectClosed(object sender, EventArgs e) => StopObservingProject();

        void ObserveProject()
        {
            StopObservingProject();
            observedProject = projectManager?.Project as IProjectTreeItem;
            if (observedProject != null)
            {
                observedProject.ItemChanged += OnProjectChanged;
            }
            UpdateColumnEdit();
        }

        void StopObservingProject()
        {
            if (observedProject != null)
            {
                observedProject.ItemChanged -= OnProjectChanged;
                observedProject = null;
            }
        }

        void OnProjectChanged(object sender, EventArgs e) => UpdateColumnEdit();

        void UpdateColumnEdit()
        {
            var textIdsEnabled = projectManager?.Project != null && projectManager.Project.IsMultiLanguageTextIDsEnabled;
            column.ColumnEdit = textIdsEnabled ? textIdEdit : plainEdit;
        }
    }
}
