/*
 * Designer for a message library, shown through MessageLibraryDesignerView, that adds, names and
 * removes message groups and hands import and export to a lazily created manager. When loading
 * completes it subscribes to project item removal and makes sure the library has at least one
 * group. If the removed project item is the text library, every group is cleared. Disposing
 * unsubscribes from that event, so the subscription lasts from load to disposal.
 */
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    public partial class MessageLibraryRootDesigner : DesignerBase
    {
        #region Private Constants
        private const string NewGroupName = @"Group";
        #endregion  Private Constants

        #region Member Variables

        //lazy load.  Just creating one, then reuse.
        private MessageLibraryImportExportManager _importExportManager = null;

        #endregion Member Variables

        #region Constructors

        public MessageLibraryRootDesigner()
            : base(typeof(MessageLibraryDesignerView))
        {
        }

        /// <summary>
        /// Returns the new group after it has been added to the library and named.
        /// </summary>
        public MessageGroup CreateNewGroup(MessageGroup previousGroup)
        {
            // Create a new message group
            MessageGroup newGroup = new MessageGroup();
            this.MessageLibrary.Groups.Add(newGroup);
            // The group is already in the library when it is named.
            newGroup.Name = this.NewComponentName(previousGroup);

            return newGroup;
        }

        public void DeleteGroup(IMessageGroup groupToDelete)
        {
            // A group that is not in the library is ignored, so deleting the same group twice does
            // nothing.
            if (this.MessageLibrary.Groups.Contains(groupToDelete))
            {
                this.MessageLibrary.Groups.Remove(groupToDelete);
            }
        }

        private string NewComponentName(DesignerItemBase previousComponent)
        {
            if (previousComponent == null)
            {
                // With no previous group the name is built from the base "Group"; otherwise from
                // the previous group's name.
                return this.NameCreationService.CreateName(this.DesignerHost.Container, NewGroupName);
            }
            else
            {
                return this.NameCreationService.CreateName(this.DesignerHost.Container, previousComponent.Name);
            }
        }

        internal void SetValues(IMessageItem existingItem, IMessageItem previousItem)
        {
            // Places the new range right after the previous one with the same width: previous
            // 1..10 gives 11..20, because 2*10 - 1 + 1 = 20.
            existingItem.StartValue = previousItem.EndValue + 1;
            existingItem.EndValue = 2 * previousItem.EndValue - previousItem.StartValue + 1;
        }

        #endregion Constructors

        #region Properties

        private MessageLibrary MessageLibrary
        {
            // Throws an invalid cast if the designed component is not a MessageLibrary.
            get { return (MessageLibrary)this.Component; }
        }

        private IProjectManager ProjectManagerService
        {
            // May be null when no project manager service is available, which is why both event
            // methods check it.
            get { return this.GetService(typeof(IProjectManager)) as IProjectManager; }
        }

        #endregion Properties

        #region Public Methods

        protected override void LoadCompleted()
        {
            // Events are hooked before the base finishes loading; the default group is added only
            // after it.
            RegisterProjectEvents();
            base.LoadCompleted();

            CreateInitialGroup();
        }

        //if there are no groups, just add a new one.
        private void CreateInitialGroup()
        {
            // A library loaded with groups keeps them unchanged.
            if (MessageLibrary.Groups.Count <= 0)
            {
                CreateNewGroup(null);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private MessageLibraryImportExportManager ImportExportManager
        {
            get
            {
                if (_importExportManager == null)
                {
                    // Built once with the library and host available at first use, then reused for
                    // every import and export.
                    _importExportManager = new MessageLibraryImportExportManager(MessageLibrary, GetDesignerHost());
                }
                return _importExportManager;
            }
        }

        private void RegisterProjectEvents()
        {
            if (this.ProjectManagerService != null)
            {
                this.ProjectManagerService.ProjectItemRemoved += this.OnProjectItemRemoved;
            }
        }

        private void UnregisterProjectEvents()
        {
            if (this.ProjectManagerService != null)
            {
                this.ProjectManagerService.ProjectItemRemoved -= this.OnProjectItemRemoved;
            }
        }

        #endregion Private Methods

        #region Event Handlers

        private void OnProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
        {
            // Only removal of the item named as the text library matters; the comparison is
            // case-sensitive.
            if (!e.ProjectItem.Name.Equals(TextLibraryConstants.TextLibraryNameString))
            {
                return;
            }
            this.MessageLibrary.Groups.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooks only on explicit disposal, so the project manager stops calling into a
                // disposed designer.
                UnregisterProjectEvents();
            }
            base.Dispose(disposing);
        }

        internal void ExportGroups()
        {
            // The first export or import creates the manager.
            ImportExportManager.ExportMessages();
        }

        internal void ImportGroups()
        {
            ImportExportManager.ImportMessages();
        }
        #endregion Event Handlers
    }
}
