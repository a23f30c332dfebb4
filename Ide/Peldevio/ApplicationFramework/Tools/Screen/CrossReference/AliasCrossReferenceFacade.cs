namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
   using System;

   using Core.Component.Api.Design;
   using Peldevio.ApplicationFramework.Controls.Screen.Alias;
   using Peldevio.ApplicationFramework.Interfaces;

   /// <summary>
   /// Wraps all functionality concerning the management of references related to aliasable items. Currently it services
   /// all the property editors.
   /// </summary>
   internal class AliasCrossReferenceFacade : IAliasCrossReferenceService
   {
      private readonly IRenameAliasInstances    renameAliasInstances;
      private readonly IUpdateAliasReferencesToDataItems updateAliasReferencesToDataItems;

      /// <summary>
      /// Initializes a new instance of the <see cref="AliasCrossReferenceFacade"/> class.
      /// </summary>
      /// <param name="renameAliasInstances">
      /// The renaming alias instances functionality.
      /// </param>
      /// <param name="updateAliasReferencesToDataItems">
      /// The update alias references to data items.
      /// </param>
      /// <exception cref="ArgumentNullException">
      /// <paramref name="renameAliasInstances"/> or <paramref name="updateAliasReferencesToDataItems"/> is null.
      /// </exception>
      public AliasCrossReferenceFacade(
         IRenameAliasInstances renameAliasInstances,
         IUpdateAliasReferencesToDataItems updateAliasReferencesToDataItems)
      {
         // Both collaborators are checked up front, so neither method below needs its own null
         // check.
         if (renameAliasInstances == null)
         {
            throw new ArgumentNullException(nameof(renameAliasInstances));
         }

         if (updateAliasReferencesToDataItems == null)
         {
            throw new ArgumentNullException(nameof(updateAliasReferencesToDataItems));
         }

         this.renameAliasInstances = renameAliasInstances;
         this.updateAliasReferencesToDataItems = updateAliasReferencesToDataItems;
      }

      /// <summary>
      /// Renames the instance and updates the bindings.
      /// </summary>
      /// <param name="designerHost">
      /// The designer host.
      /// </param>
      /// <param name="instance">
      /// The instance.
      /// </param>
      /// <param name="projectItem">
      /// The project item.
      /// </param>
      /// <param name="instanceName">
      /// The new instance name being set for the <paramref name="instance"/>.
      /// </param>
      /// <returns>
      /// True if the rename was successful, false otherwise.
      /// </returns>
      public bool TryRenameAliasInstance(IPeldevioDesignerHost designerHost, AliasInstance instance, string projectItem, string instanceName)
      {
         // A refused rename leaves the instance and its bindings untouched and returns false;
         // nothing is thrown.
         if (!renameAliasInstances.CanRename(designerHost, instance))
         {
            return false;
         }

         // Rename runs only after CanRename has passed for the same host and instance, and the
         // call returns true once Rename comes back.
         renameAliasInstances.Rename(designerHost, instance, projectItem, instanceName);
         return true;
      }

      /// <summary>
      /// Rebind the given <paramref name="aliasDataItemReferenceItem"/>.
      /// </summary>
      /// <param name="aliasDataItemReferenceItem">
      /// The alias data item reference item.
      /// </param>
      /// <param name="instance">
      /// The alias instance with references to the bindings to be updated.
      /// </param>
      /// <param name="dataItemName">
      /// Name of the new data item.
      /// </param>
      /// <param name="instanceName">
      /// The instance name being set into the <paramref name="instance"/>
      /// </param>
      public void UpdateDataItemReferences(IAliasDataItemReferenceItem aliasDataItemReferenceItem, AliasInstance instance, string dataItemName, string instanceName)
      {
         // Passed straight through; whatever the updater does on a missing reference or a bad name
         // reaches the caller unchanged.
         this.updateAliasReferencesToDataItems.UpdateTargetReference(aliasDataItemReferenceItem, instance, dataItemName, instanceName);
      }
   }
}
