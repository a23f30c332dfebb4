/*
 * Extends the designer menu for recipe designers by adding Import, Copy and Export recipe entries
 * after the base entries. The three commands are static properties that each return a new
 * DelegateCommand and hand the work to IRecipeServiceIde. Copy and Import act only when the
 * clicked item is a designer whose contained object is an IRecipe, and they do nothing otherwise;
 * Export ignores the item.
 */
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Interfaces;

using Peldevio.ApplicationFramework.Resources.Texts;

using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.Feature;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
    /// <summary>
    /// A contextual menu for recipe designers.
    /// </summary>
    public class RecipeDesignerProjectItemContextualMenu : DesignerProjectItemContextualMenu
    {
        public override void Init(IProjectItem projectItem)
        {
            // Base entries come first, so the recipe entries always follow Show, Rename, Add,
            // Import and Delete.
            base.Init(projectItem);

            // A separate builder is needed because the base builder is local to base.Init; these
            // entries are added even when base.Init returned early for an item that is not a
            // designer.
            MenuCommandBuilder commandBuilder = new MenuCommandBuilder(projectItem);
            commandBuilder.CreateMenuItem(TextsIde.ImportRecipe, ImportRecipeCommand);
            commandBuilder.CreateMenuItem(TextsIde.ObjectContextMenu_Copy, CopyRecipe);
            commandBuilder.CreateMenuItem(TextsIde.ExportRecipe, ExportRecipeRecipeCommand);
            base.AddRange(commandBuilder.Commands);
        }

        public static ICommand CopyRecipe
        {
            get
            {
                return new DelegateCommand<IProjectItem>((projectItem) =>
                {
                    // Items that are not designers, or designers holding something other than a
                    // recipe, leave the command as a no-op.
                    IDesignerProjectItem designerProjectItem = (projectItem as IDesignerProjectItem);
                    if (designerProjectItem == null)
                        return;
                    IRecipe recipe = designerProjectItem.ContainedObject as IRecipe;
                    if (recipe == null)
                        return;
                    // The copy itself is left entirely to the recipe service.
                    ServiceContainerCF.GetService<IRecipeServiceIde>().CopyRecipe((IRecipe)recipe);

                });
            }
        }

        public static ICommand ImportRecipeCommand
        {
            get
            {
                return new DelegateCommand<IProjectItem>((projectItem) =>
                {
                    IDesignerProjectItem designerProjectItem = (projectItem as IDesignerProjectItem);
                    if (designerProjectItem == null)
                        return;
                    IRecipe recipe = designerProjectItem.ContainedObject as IRecipe;
                    if (recipe == null)
                        return;

                    // Only the recipe's name is handed to the import dialog.
                    ServiceContainerCF.GetService<IRecipeServiceIde>().ShowImportRecipeDialogWindow(recipe.Name);
                });
            }
        }
        public static ICommand ExportRecipeRecipeCommand
        {
            get
            {
                return new DelegateCommand<IProjectItem>((projectItem) =>
                {
                    // Export opens its dialog without any argument, so it behaves the same for
                    // every clicked item.
                    ServiceContainerCF.GetService<IRecipeServiceIde>().ShowExportRecipeDialogWindow();
                });
            }
        }

    }
}
