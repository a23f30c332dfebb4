/*
 * Moves data from a Pre220 MSSQL design-time database into the project's data loggers and recipes.
 * The entry point opens storage at the given path and reads schema and data versions from the
 * Pre220 system table. It stamps the schema version on every data logger, then reads each recipe's
 * table into RecipeField rows and copies their names and values into the recipe. A failure on one
 * recipe brings up a Yes/No box that can stop the run. When at least one recipe converts, a file
 * named Project plus the provider extension in the same folder gets a timestamp suffix and the
 * user is told.
 */
using log4net;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using IStorageService = Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Storage.Common.IStorageService>;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Database
{
	internal class Pre220DesigntimeDatabaseServiceIde : IPre220DesigntimeDatabaseServiceIde
	{
        private readonly Core.Api.Utilities.ILazy<IMessageBoxServiceIde> MessageBoxServiceIde;
        private readonly Core.Api.Utilities.ILazy<Core.Api.GlobalReference.IGlobalReferenceService> GlobalReferenceService;
        private readonly IStorageService StorageService;
        /// <summary>
        /// Static so that the static Create method can log, and it is also handed to the system
        /// table version reader.
        /// </summary>
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resolves all three services lazily from the service container; the other constructor
        /// lets callers supply them.
        /// </summary>
        public Pre220DesigntimeDatabaseServiceIde()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), 
                  Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.GlobalReference.IGlobalReferenceService>(), 
                  Core.Api.Service.ServiceContainerCF.GetServiceLazy<global::Peldevio.ApplicationFramework.Storage.Common.IStorageService>())
        {
        }
        public Pre220DesigntimeDatabaseServiceIde(Core.Api.Utilities.ILazy<IMessageBoxServiceIde> messageBoxServiceIde
            , Core.Api.Utilities.ILazy<Core.Api.GlobalReference.IGlobalReferenceService> globalReferenceService
            , IStorageService storageService)
        {
            Assert.IsNotNull(messageBoxServiceIde);

            MessageBoxServiceIde = messageBoxServiceIde;
            StorageService = storageService;
            GlobalReferenceService = globalReferenceService;
        }

        bool IPre220DesigntimeDatabaseServiceIde.ConvertPre220DesigntimeDatabaseToProject(string databasePath)
        {
            return ConvertPre220DesigntimeDatabaseToProject(databasePath);
        }

        /// <summary>
        /// Returns false when the MSSQL provider is not registered, the storage does not exist or
        /// its versions cannot be read. Otherwise it returns true once any data logger exists or
        /// any recipe table is found, even if no recipe converts.
        /// </summary>
        private bool ConvertPre220DesigntimeDatabaseToProject(string databasePath)
        {
            var recipesConvertedSucessfully = false;
            var oldDataConverted = false;
            // The ordinal comparison means the provider name must match "MSSQL" exactly, including
            // case.
            if (!StorageService.Value.ProviderNames.Any(pn => pn.Equals("MSSQL", StringComparison.Ordinal)))
            {
                return false;
            }

            // A direct cast, so settings that do not implement
            // ILocallyHostedStorageProviderSettings raise InvalidCastException here.
            var providerSettings = (ILocallyHostedStorageProviderSettings)StorageService.Value.CreateProviderSettings("MSSQL", RunTimeTargetHelper.Platform, RunTimeTargetHelper.Version);
            providerSettings.RootDirectory = System.IO.Path.GetDirectoryName(databasePath);
            // The storage is disposed at the end of this block, before the file rename below runs.
            using (var storage = StorageService.Value.CreateStorage(System.IO.Path.GetFileNameWithoutExtension(databasePath), providerSettings))
            {
                if (!storage.Exists())
                {
                    return recipesConvertedSucessfully;
                }

                long schemaVersion;
                long dataVersion;
                if (!Pre220SystemTable.GetPre220SystemTableVersions(log, storage, out schemaVersion, out dataVersion))
                {
                    return recipesConvertedSucessfully;
                }

                // One logger is enough to mark old data as converted, even when no recipe table
                // exists.
                foreach (var logger in GetLoggers())
                {
                    logger.SchemaVersion = schemaVersion;
                    oldDataConverted = true;
                }

                foreach (var recipe in GetRecipes())
                {
                    // Recipes without a table in the old database are skipped and count toward
                    // neither result.
                    if (!storage.Scheme.TableExists(recipe.TableName))
                    {
                        continue;
                    }

                    // Set before the fields are read, so a table that yields no fields still
                    // counts as converted old data.
                    oldDataConverted = true;
                    recipe.DataVersion = dataVersion;
                    recipe.SchemaVersion = schemaVersion;
                    var recipeFields = Create(storage, recipe);
                    // Materialised once so the Any check and the conversion work on the same list
                    // instead of reading the source twice.
                    var recipeFieldsList = recipeFields as IList<RecipeField> ?? recipeFields.ToList();
                    if (!recipeFieldsList.Any())
                    {
                        continue;
                    }

                    try
                    {
                        ConvertDesigntimeRecipeItems(recipe, recipeFieldsList);
                        recipe.DataVersion = dataVersion;
                        recipesConvertedSucessfully = true;
                    }
                    catch (Exception e)
                    {
                        // Yes continues with the next recipe. No stops at once and skips the
                        // rename, returning true because oldDataConverted was set for this recipe.
                        var conversationFailedMessage = String.Format(Texts.TextsIde.FailedToConvertFormat, recipe.Name);
                        var message = String.Format("{0} {1}", conversationFailedMessage, e.Message);
                        if (((IMessageBoxServiceCF)(MessageBoxServiceIde.Value)).Show(message, Texts.TextsIde.Error, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Exclamation)
                                          == PeldevioDialogResult.No)
                        {
                            return oldDataConverted;
                        }
                    }
                }
            }

            // The renamed file is Project plus the extension in the database's folder, not
            // databasePath itself; for example, root D:\Old with extension .x gives
            // D:\Old\Project.x.
            var fileExtension = StorageService.Value.GetStorageProviderFileExtension("MSSQL");
            var newDatabaseFileWithoutPath = System.IO.Path.Combine(providerSettings.RootDirectory, "Project" + fileExtension);
            if (recipesConvertedSucessfully)
            {
                var oldFilename = System.IO.Path.GetFileName(newDatabaseFileWithoutPath);
                var renameResult = RenameFile(newDatabaseFileWithoutPath);
                // An empty result means the user gave up on renaming, so no confirmation is shown.
                if (!String.IsNullOrEmpty(renameResult))
                {
                    DisplayRenameMessageBox(oldFilename, renameResult);
                }
            }

            return oldDataConverted;
        }

        private IEnumerable<IRecipe> GetRecipes()
        {
            return GlobalReferenceService.Value.GetObjects<IRecipe>();
        }

        private IEnumerable<IDataLogger> GetLoggers()
        {
            return GlobalReferenceService.Value.GetObjects<IDataLogger>();
        }

        /// <summary>
        /// A StorageReaderException from the query is logged and becomes an empty sequence, which
        /// the caller treats as a recipe to skip.
        /// </summary>
        private static IEnumerable<RecipeField> Create(IStorage storage, IRecipe recipe)
        {
            try
            {
                return storage.Query.Select(dataReader => RecipeField.Create(dataReader, recipe.TableName), recipe.TableName);
            }
            catch (StorageReaderException exception)
            {
                log.Error(exception.Message, exception);
            }

            return Enumerable.Empty<RecipeField>();
        }

        /// <summary>
        /// Each field name is added to the recipe before the runtime values keyed by value name are
        /// set under it. A progress task stays open for the whole loop and is disposed at its end.
        /// </summary>
        private static void ConvertDesigntimeRecipeItems(IRecipe recipe, IEnumerable<RecipeField> recipeFields)
        {
            var message = string.Format(Texts.TextsIde.ConvertingRecipe, recipe.Name);
            using (var taskBar = Core.Api.Service.ServiceContainerCF.GetService<IInformationProgressService>()
                                                                    .BeginTask(message, false, null, true))
            {
                foreach (var recipeField in recipeFields)
                {
                    var fieldName = recipeField.FieldName;
                    recipe.AddFieldName(fieldName, true);
                    foreach (var v in recipeField.FieldValues)
                    {
                        recipe.SetNewRuntimeData(v.Name, fieldName, v.Value);
                    }
                }
            }
        }

        private void DisplayRenameMessageBox(string oldFilename, string newFilename)
        {
            var recipeDataConvertedMessage = String.Format(Texts.TextsIde.RecipeDataConvertedFormat, oldFilename);
            var wasRenamedMessage = String.Format(Texts.TextsIde.WasRenamedToFormat, oldFilename, newFilename);
            // The placeholders are swapped, so the rename notice appears first and the
            // data-converted notice second.
            var message = String.Format("{1}\n\n{0}", recipeDataConvertedMessage, wasRenamedMessage);
            ((IMessageBoxServiceCF)(MessageBoxServiceIde.Value)).Show(message, Texts.TextsIde.RecipeDataConverted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information);
        }

        /// <summary>
        /// Inserts a space and a parenthesised local timestamp before the extension, so Project.ext
        /// becomes "Project (yyyyMMdd-HHmmss).ext". Returns the new file name, or an empty string
        /// if the user abandons the rename.
        /// </summary>
        private string RenameFile(string fullPath)
        {
            Assert.IsNotNull(fullPath);

            // Computed once before the loop, so every retry tries the same target name.
            var timestamp = "(" + DateTime.Now.ToString(@"yyyyMMdd-HHmmss") + ")";
            var newFilename = $"{System.IO.Path.GetFileNameWithoutExtension(fullPath)} {timestamp}{System.IO.Path.GetExtension(fullPath)}";

            // Repeats until the move succeeds or the user picks Abort or Ignore instead of Retry.
            while (true)
            {
                try
                {
                    System.IO.File.Move(fullPath, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fullPath), newFilename));
                    break;
                }
                catch (Exception e)
                {
                    var message = String.Format(Texts.TextsIde.FailedToRenameFormat, System.IO.Path.GetFileName(fullPath), newFilename);
                    var costumMessage = $"{e.Message} {Texts.TextsIde.DatabaseNeedsToBeRenamed}";
                    if (((IMessageBoxServiceCF)(MessageBoxServiceIde.Value)).Show(costumMessage, message, PeldevioMessageBoxButtons.AbortRetryIgnore, PeldevioMessageBoxIcon.Exclamation) != PeldevioDialogResult.Retry)
                    {
                        return string.Empty;
                    }
                }
            }

            return newFilename;
        }
	}
}
