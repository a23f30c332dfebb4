/*
 * Supplies the dialog step of the inherited recipe service. It sorts the field names, makes the
 * active window the dialog's owner and shows it modally. The chosen name comes back only when the
 * user confirms.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeService : RecipeServiceCF
    {
        protected override string PerformDialogShow(DialogKind dialogKind, IEnumerable<string> recipeFieldNames)
        {
            bool? result = null;
            string fieldName = null;

            SelectRecipeDialog dialog = new SelectRecipeDialog();
            dialog.MakeActiveWindowOwner();
            // Sorted with the default string comparison before display, so list order never
            // depends on the caller's order.
            dialog.FieldNames = recipeFieldNames.OrderBy(s => s).ToList();
            dialog.DialogKind = dialogKind;
            
            result = dialog.ShowDialog();
            // Any result other than true, such as false on cancel, leaves fieldName null for the
            // caller.
            if (result == true)
            {
                fieldName = dialog.FieldName;
            }

            return fieldName;
        }
    }
}
