/*
 * Import options for legacy recipe folders, whose display text comes from the IDE resources.
 */
using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Options
{
    public class RecipeLegacyImportOptions : ImportExportOptionsBase
    {
        public override string ToString()
        {
            return Texts.RecipeLegacyImportOptions;
        }
    }
}
