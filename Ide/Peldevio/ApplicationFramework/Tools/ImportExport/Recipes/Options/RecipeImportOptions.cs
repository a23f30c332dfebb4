/*
 * Import options for recipe runtime data, whose display text comes from the IDE resources.
 */
using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Options
{
    public class RecipeImportOptions : ImportExportOptionsBase
    {
        public override string ToString()
        {
            return Texts.RecipeImportOptions;
        }
    }
}
