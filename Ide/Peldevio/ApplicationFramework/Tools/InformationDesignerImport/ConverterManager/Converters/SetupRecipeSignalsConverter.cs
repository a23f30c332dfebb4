/*
 * Handles a "SetupRecipeSignals" element by running the base conversion and then, if the import
 * settings enable recipes, converting recipe data from the configured folder. A
 * GeneralImportRecipeConverter is built around a new result object, and that object's log events
 * are forwarded to the import logger while the conversion runs. If the recipe folder setting is
 * empty, an information message is logged and no conversion takes place.
 */
using System;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverterAttribute("SetupRecipeSignals")]
    public class SetupRecipeSignalsConverter : ConverterBase
    {
        protected override void DoConvert ()
        {
            base.DoConvert ();
            ImportRecipeSignals ();
        }

        private void ImportRecipeSignals ()
        {
            if (!InformationDesignerImportSettingsService.Value.ImportRecipe)
            {
                return;
            }

            String recipeFolder = InformationDesignerImportSettingsService.Value.RecipeFolder;

            // A null folder and an empty folder both take the else branch.
            if (!String.IsNullOrEmpty (recipeFolder))
            {
                var recipeConverterResult = new RecipeConverterResult ();

                // Messages raised during ConvertToRecipe reach the import logger through this
                // handler, which is detached again once the call returns.
                recipeConverterResult.OnWriteLogEvent += LogMessage;

                IRecipeConverterBase ImportRecipeConverter = new GeneralImportRecipeConverter (recipeConverterResult, ConverterManager, ConversionHelper, ConverterApiService);

                ImportRecipeConverter.ConvertToRecipe (recipeFolder);

                recipeConverterResult.OnWriteLogEvent -= LogMessage;
            }
            else
            {
                ConverterManager.ImportLogger.LogInformation (TextsIde.FolderIsEmpty);
            }
        }

        /// <summary>
        /// Maps Error, Warning and Information to the matching ImportLogger method; any other level
        /// is dropped without being logged.
        /// </summary>
        private void LogMessage (String text, LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Error:
                    {
                        ConverterManager.ImportLogger.LogError (text); break;
                    }

                case LogLevel.Warning:
                    {
                        ConverterManager.ImportLogger.LogWarning (text); break;
                    }

                case LogLevel.Information:
                    {
                        ConverterManager.ImportLogger.LogInformation (text); break;
                    }

                default: return;
            }
        }
    }
}
