using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;
using Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
 using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// This class implements the Action editor for the Recipe Import Action.
    /// </summary> 
    public sealed class RecipeImportActionEditor : RecipeExportActionEditor
    {
        /// <summary>
        /// Offers only importable storage tables whose designer type is Recipe and whose name
        /// matches an enabled recipe; every other table is left out.
        /// </summary>
        protected override IEnumerable<IStorageSourceItemInfo> GetDatabaseTableNames()
        {
            IStorageSourceServiceIde storageSourceService = ServiceContainerCF.GetServiceSafe<IStorageSourceServiceIde>();
            // With no storage source service the editor offers an empty list and the lookup stops
            // here.
            if (storageSourceService == null)
            {
                return new List<IStorageSourceItemInfo>();
            }

            IEnumerable<IStorageSourceItemInfo> itemInfos = storageSourceService.GetStorageSourceItemInfos<IImportableStorageTableSource>();
            // Unlike the storage lookup above, this result is used without a null check.
            IProtectableItemsReferenceServiceIde protectableItemsReferenceService = ServiceContainerCF.Instance.GetService(typeof(IProtectableItemsReferenceServiceIde)) as IProtectableItemsReferenceServiceIde;

            IRecipe[] enabledObjects = protectableItemsReferenceService.GetEnabledObjects<IRecipe>(false);
            return itemInfos.Where(a =>
            {
                // Tables of any other designer type are excluded even when their name matches an
                // enabled recipe.
                if (a.DesignerType == typeof(Recipe.Recipe))
                {
                    return enabledObjects.Any(recipe => recipe.Name == a.Name);
                }
                return false;
            }).ToList();
        }

        /// <summary>
        /// Event Handler when Configure button is clicked to trigger the pop out of the Action's dialog in order to configure the Action.
        /// </summary>
        /// <param name="sender">source of the event for error reporting</param>
        /// <param name="e">routed event arguments</param>
        protected override void OnConfigureButtonClick(object sender, RoutedEventArgs e)
        {
            DatabaseImportActionDialog dlg = new DatabaseImportActionDialog();
            UpdateDialogWithActionParameterInfos(dlg.DataContext);

            // ShowDialog returns a nullable bool, so an explicit comparison with true keeps false
            // and null both out.
            bool? dialogOutput = dlg.ShowDialog();
            if (dialogOutput == true)
            {
                // A confirmed but invalid dialog leaves the action unchanged.
                if (dlg.IsValid)
                {
                    this.UpdateAfterDialogClosed(dlg.DataContext);
                }
            }
        }
    }
}
