/*
 * Configures a database-export action so it only exports recipes. The list of tables is reduced to
 * recipe items whose name matches an enabled recipe. The selected recipe's name is kept in
 * ObjectName. UpdateActionComboBox uses ObjectName to reselect the item, and
 * UpdateDialogWithActionParameterInfos copies it back into TableName. The file name defaults to
 * the recipe name. Setting defaults overwrites an existing file name, while ordinary
 * initialisation fills it in only when no file name is set.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public class RecipeExportActionEditor : DatabaseExportActionEditor
    {
        // Methods
        protected override IEnumerable<IStorageSourceItemInfo> GetDatabaseTableNames()
        {
            var protectableItemsReferenceService = ServiceContainerCF.GetService<IProtectableItemsReferenceServiceIde>();
            IRecipe[] enabledRecipes = protectableItemsReferenceService.GetEnabledObjects<IRecipe>(false);
            // Each base item is cast to IGroupItem to compare names. ToList evaluates the filter
            // once, using the enabled recipes fetched above.
            return base.GetDatabaseTableNames().Where(s => s.DesignerType == typeof(Tools.Recipe.Recipe) && enabledRecipes.Any(r => r.Name == ((IGroupItem) s).Name)).ToList();
        }

        protected override void SetActionParameterInfos(IDatabaseAction databaseAction)
        {
            base.SetActionParameterInfos(databaseAction);
            // ObjectName carries the chosen table name. UpdateActionComboBox and
            // UpdateDialogWithActionParameterInfos read it back.
            this.Action.ActionMethodInfo.ObjectName = databaseAction.TableName;
        }

        protected override void InitActionParameterValues()
        {
            this.InitActionParameterValues(false);
        }

        private void InitActionParameterValues(bool saveDefaultFileName)
        {
            base.InitActionParameterValues();

            var recipeStorageSourceItemInfo = this.SelectedItem as IStorageSourceItemInfo;
            if (recipeStorageSourceItemInfo == null)
            {
                // With no recipe selected, only the base initialisation applies.
                return;
            }

            if (saveDefaultFileName)
            {
                // The default path replaces any existing file name and object name with the recipe
                // name.
                this.GetActionParameterInfo(OperationKeys.FILENAME).Value = ((IGroupItem)recipeStorageSourceItemInfo).Name;
                this.Action.ActionMethodInfo.ObjectName = ((IGroupItem)recipeStorageSourceItemInfo).Name;
            }
            else
            {
                // Ordinary initialisation keeps a file name the user already set.
                this.SetDefaultActionParameterIfNotSet(OperationKeys.FILENAME, ((IGroupItem)recipeStorageSourceItemInfo).Name, typeof (string));
            }
        }

        protected override void SetDefaultValuesForActionParameters()
        {
            this.InitActionParameterValues(true);
        }

        protected override void SetGroupStyleAndSort()
        {
            // The base is not called, so only the item style is set here.
            this.DatabaseCombobox.ItemStyle = ApplicationFramework.Controls.ItemStyles.Default;
        }

        protected override void UpdateActionComboBox()
        {
            string objectName = this.Action.ActionMethodInfo.ObjectName;
            if (objectName == null)
            {
                return;
            }
            this.SetSelectedItem(objectName);
        }

        protected override void UpdateStorageSelectionActionComboBox()
        {
            // Parameter 1 holds the storage location name used to reselect the location.
            string locationName = this.Action.ActionMethodInfo.ActionParameterInfo[1].Value.ToString();
            if (locationName == null)
            {
                return;
            }
            this.SetSelectedLocation(locationName);
        }

        protected override void UpdateDialogWithActionParameterInfos(object dataContext)
        {
            base.UpdateDialogWithActionParameterInfos(dataContext);

            if (!(dataContext is IDatabaseAction action))
            {
                return;
            }

            // Missing values become empty strings, so the dialog never receives null.
            action.TableName = this.Action.ActionMethodInfo.ObjectName ?? string.Empty;
            action.FileName = (string) this.GetActionParameterInfoValue(OperationKeys.FILENAME) ?? string.Empty;
        }
    }
}
