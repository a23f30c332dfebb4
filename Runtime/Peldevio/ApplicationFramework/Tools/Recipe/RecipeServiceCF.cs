/*
 * Shows a recipe load, save or delete dialog over a sorted list of names and returns the chosen
 * name, or null when the dialog ends without OK. The interface call forwards to an overridable
 * method, which runs the dialog on the UI thread through InvokeSynchronized when the caller is on
 * another thread.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeServiceCF : IRecipeServiceCF
    {
        private const string c_UnknownRecipeDialogKind = @"Unknown RecipeDialogKind.";

        protected virtual string PerformDialogShow(DialogKind dialogKind, IEnumerable<string> recipeFieldNames)
        {
            string retVal = null;
            // The using block disposes the dialog once its result has been read.
            using (RecipeDialogBase recipeDialog = CreateRecipeDialog(dialogKind))
            {
                // Names are wrapped with an empty first argument and sorted by FieldName with the
                // default culture-aware string comparison.
                List<RecipeField> recipeFieldList = recipeFieldNames.Select(recipeField => new RecipeField(String.Empty, recipeField)).OrderBy(recipeField => recipeField.FieldName).ToList();

                recipeDialog.DataSource = recipeFieldList;
                // Any result other than OK leaves retVal null.
                if (recipeDialog.ShowDialog() == DialogResult.OK)
                {
                    retVal = recipeDialog.SelectedField.FieldName;
                }
            }

            return retVal;
        }

        [DebuggerStepThrough]
        string IRecipeServiceCF.ShowSelectRecipeDialog(DialogKind dialogKind, IEnumerable<string> recipeFieldNames)
        {
            return ShowSelectRecipeDialog(dialogKind, recipeFieldNames);
        }

        protected virtual string ShowSelectRecipeDialog(DialogKind dialogKind, IEnumerable<string> recipeFieldNames)
        {
            string retVal = null;

            if (PeldevioApplication.InvokeRequired)
            {
                // The delegate's result comes back as object and is cast back to string.
                retVal = (string)PeldevioApplication.InvokeSynchronized(() => PerformDialogShow(dialogKind, recipeFieldNames));
            }
            else
            {
                retVal = PerformDialogShow(dialogKind, recipeFieldNames);
            }

            return retVal;
        }

        private static RecipeDialogBase CreateRecipeDialog(DialogKind dialogKind)
        {
            switch (dialogKind)
            {
                case DialogKind.Load:
                    return new RecipeLoadDialog();
                case DialogKind.Save:
                    return new RecipeSaveDialog();
                case DialogKind.Delete:
                    return new RecipeDeleteDialog();

                default:
                    // An undefined DialogKind value throws before any dialog exists.
                    throw new NotSupportedException(c_UnknownRecipeDialogKind);
            }
        }
    }
}
