/*
 * Gives each tag of the global controller's data items an integer synch id, with
 * UShortRegister.NoValue marking a tag without one. Creating or loading a project subscribes to
 * tag-added events and, when the OPC UA server is enabled in the project, fills missing ids;
 * closing unsubscribes and marks the counter for rescanning. Activating the server fills missing
 * ids, and deactivating it asks the user and clears all ids on Yes. New ids come from a counter
 * seeded lazily from the highest id already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Controls.Api.Designer;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    internal sealed class TagSynchIdAssignmentServiceIde : ITagSynchIdAssignmentServiceIde
    {
        private readonly IOpcClientServiceIde opcClientService;
        private readonly ITagChangedNotificationServiceCF tagChangedNotificationService;
        private readonly IOpcUaServerServiceIde opcUaServerService;
        private int currentUniqueId;
        /// <summary>
        /// While true, the counter must be reseeded from the existing tags before the next id is
        /// handed out.
        /// </summary>
        private bool tagSynchIdsNotSet = true;

        public TagSynchIdAssignmentServiceIde(IProjectManager projectManager, IOpcClientServiceIde opcClientService, ITagChangedNotificationServiceCF tagChangedNotificationService, 
                                              IOpcUaServerServiceIde opcUaServerService)
        {
            // The assertion requires IsInDesignMode to be true.
            Assert.IsFalse(PeldevioDesignerProperties.IsInDesignMode is false, string.Empty);

            projectManager.ProjectCreated += this.HandleProjectCreated;
            // Loading a project reuses the creation handler, so loaded projects get the same
            // subscription and id filling.
            projectManager.ProjectLoaded += this.HandleProjectCreated;
            this.opcClientService = opcClientService;
            projectManager.ProjectClosed += this.OnProjectClosed;
            this.tagChangedNotificationService = tagChangedNotificationService;            
            
            this.opcUaServerService = opcUaServerService;
            this.opcUaServerService.ServerActivated += this.OnUaServerActivated;
            this.opcUaServerService.ServerDeactivated += this.OnUaServerDeactivated;
        }       

        private void OnUaServerDeactivated(object sender, EventArgs e)
        {
            // The second button, No, is the default, so ids are cleared only on an explicit Yes.
            var result = ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.OpcUaIdentifiersResetMessage, TextsIde.OpcUaIdentifiersResetQuestion, PeldevioMessageBoxButtons.YesNo,
                                                                                      PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes);
            if (result == PeldevioDialogResult.Yes)
            {
                ((ITagSynchIdAssignmentServiceIde)this).RemoveIdsOnAllTags();
            }
         }
        
        private void OnUaServerActivated(object sender, EventArgs e)
        {
            ((ITagSynchIdAssignmentServiceIde)this).EnsureUniqueIdsOnAllTags();
        }

        private void HandleProjectCreated(object sender, EventArgs e)
        {
            // Removed again in OnProjectClosed.
            this.tagChangedNotificationService.TagAdded += this.OnTagAdded;

            if (this.opcUaServerService.IsOpcUaServerEnabledInProject())
            {
                ((ITagSynchIdAssignmentServiceIde)this).EnsureUniqueIdsOnAllTags();
            }
        }       

        private bool IsToGenerateSynchIdsOnAllTags()
        {
            return this.opcUaServerService.IsOpcUaServerEnabledInProject();
        }

        private void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            this.tagChangedNotificationService.TagAdded -= this.OnTagAdded;
            // Forces the next generated id to rescan the tags of whatever project comes next.
            this.tagSynchIdsNotSet = true;
        }

        private void OnTagAdded(object sender, TagChangedEventArgs e)
        {
            // New tags get an id only while the OPC UA server is enabled in the project.
            if (IsToGenerateSynchIdsOnAllTags())
            {
                ((IBasicTag)e.GlobalDataItem).SynchId = ((ITagSynchIdAssignmentServiceIde)this).GeneratedNewUniqueId();
            }
        }

        private GlobalDataItems GetGlobalDataItems()
        {
            return ((GlobalController)this.opcClientService.GlobalController).GlobalDataItems;
        }

        int ITagSynchIdAssignmentServiceIde.GeneratedNewUniqueId()
        {

            // Example: existing ids 3 and 7, plus one tag with NoValue, seed the counter to 7, so
            // calls return 8, then 9. RemoveIdsOnAllTags leaves the flag unchanged, so ids keep
            // counting from the old counter afterwards.
            if (this.tagSynchIdsNotSet)
            {
                this.currentUniqueId = 0;
                GetGlobalDataItems().Where(d => ((IBasicTag)d).SynchId != (int)UShortRegister.NoValue).Each(d => this.FindCurrentUniqueId(d));
                this.tagSynchIdsNotSet = false;
            }
            this.currentUniqueId++;
            return this.currentUniqueId;
        }

        void ITagSynchIdAssignmentServiceIde.RemoveIdsOnAllTags()
        {
            GetGlobalDataItems().Each(x => ((IBasicTag)x).SynchId = (int)UShortRegister.NoValue);
        }

        void ITagSynchIdAssignmentServiceIde.EnsureUniqueIdsOnAllTags()
        {
            // Only tags without an id receive one; tags that already have one keep it.
            foreach (var globalDataItem in GetGlobalDataItems().Where(d => ((IBasicTag)d).SynchId == (int)UShortRegister.NoValue))
            {
                ((IBasicTag)globalDataItem).SynchId = ((ITagSynchIdAssignmentServiceIde)this).GeneratedNewUniqueId();                
            }
        }

        private void FindCurrentUniqueId(IGlobalDataItem globalDataItem)
        {
            // Raises the counter to this tag's id when that id is higher.
            this.currentUniqueId = Math.Max(this.currentUniqueId, ((IBasicTag)globalDataItem).SynchId);
        }

        bool ITagSynchIdAssignmentServiceIde.AllTagsHaveUniqueIds()
        {
            // True only when no tag lacks an id and no two tags share one; an empty collection
            // gives true.
            return !GetGlobalDataItems().Any(d => ((IBasicTag)d).SynchId == (int)UShortRegister.NoValue) && GetGlobalDataItems().ContainsDuplicates(d => ((IBasicTag)d).SynchId) is false;
        }
    }
}
