/*
 * Imports legacy recipe data from a folder into recipe designers in the open project, with derived
 * classes supplying the file parsing and item creation. ConvertToRecipe goes to
 * RecipeLegacyImport, which treats each immediate subfolder as one recipe designer. That
 * designer's name is cleaned and checked against existing project items, with conflicts settled
 * through a merge service. Every supported file in the folder is parsed by ParseFile, checked
 * against the first parsed file, and then added to the designer's recipe through CreateRecipeItem.
 * All messages go into one shared RecipeConverterResult, and an "apply to all" merge choice is
 * kept in two fields that this class never resets, so it carries over to later folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Commands;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Interfaces;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// Converts legacy recipe files to a recipe.
    /// </summary>
    public abstract class RecipeConverterBase : IRecipeConverterBase
    {
        public const string RecipeFieldName = "Name";

        /// <summary>
        /// Used only to look up an existing recipe designer by its type and name.
        /// </summary>
        private readonly ProjectCommands m_ProjectCommands = new ProjectCommands();
        private readonly ILazy<IProjectItemFinder> m_ProjectItemFinder;
        private readonly ILazy<INameCreationService> m_NameCreationService;
        private readonly ILazy<IProjectManager> m_ProjectManager;
        /// <summary>
        /// Loaded once in the constructor; each entry supplies the separator character that is
        /// passed to ParseFile for files with that extension.
        /// </summary>
        private readonly LegacyRecipeFileExtensionModel[] m_SupportedFileExtension;        
        /// <summary>
        /// Once true, later name conflicts reuse the stored action instead of asking the merge
        /// service again. Both an apply-to-all choice and a Cancel set it.
        /// </summary>
        private bool m_OverwriteOrRenameAll;
        private MergeAction m_MergeActionForAllRecipe;

        /// <summary>
        /// The one result object that all errors, warnings and information messages from every
        /// folder and file are added to.
        /// </summary>
        private readonly RecipeConverterResult m_RecipeConverterResult;
        
        /// <summary>
        /// Get the Converter result
        /// </summary>
        protected RecipeConverterResult RecipeConverterResult
        {
            get { return m_RecipeConverterResult; }
        }

        protected INameCreationService NameCreationService
        {
            get { return m_NameCreationService.Value; }
        }

        /// <summary>
        /// Resolves the three services lazily from the service container and starts with an empty
        /// result.
        /// </summary>
        protected RecipeConverterBase()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
            ServiceContainerCF.GetServiceLazy<INameCreationService>(),
            ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
            m_RecipeConverterResult = new RecipeConverterResult();
        }

        /// <summary>
        /// Lets the caller supply the result object, so the converter's messages are added to an
        /// object the caller already holds.
        /// </summary>
        protected RecipeConverterBase(RecipeConverterResult recipeConverterResult)
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
            ServiceContainerCF.GetServiceLazy<INameCreationService>(),
            ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
            m_RecipeConverterResult = recipeConverterResult;
        }

        /// <summary>
        /// Only the two constructors above assign m_RecipeConverterResult, after they chain to this
        /// one.
        /// </summary>
        protected RecipeConverterBase(ILazy<IProjectItemFinder> projectItemFinder, ILazy<INameCreationService> nameCreationService, ILazy<IProjectManager> projectManager)
        {
            m_ProjectItemFinder = projectItemFinder;
            m_NameCreationService = nameCreationService;
            m_ProjectManager = projectManager;

            m_SupportedFileExtension = RecipeConverterHelper.GetListOfSupportedFileExtensionsForLegacyImport();
        }

        /// <summary>
        /// Returns null when no designer is found or its contained object is not a Recipe. Any
        /// exception is logged and rethrown, so it goes up to the catch in RecipeLegacyImport and
        /// ends the whole import.
        /// </summary>
        private Recipe GetRecipeProjectItem(string recipeName)
        {
            // A new Recipe is created only to get its runtime type for the designer lookup.
            var type = new Recipe().GetType();
            try
            {
                var recipeDesigner = m_ProjectCommands.GetObjectItemDesigner(type, recipeName, false);
                return recipeDesigner?.ContainedObject as Recipe;
            }
            catch (Exception ex)
            {
                RecipeConverterResult.LogError(TextsIde.ConvertFailed + " - " + ex.Message);
                throw;    
            }
        }

        /// <summary>
        /// Converts a Recipe Object into recipe designer in the project.
        /// </summary>
        protected abstract void CreateRecipeItem(Recipe recipe, string itemName,
            RecipeFileData[] recipeItems);

        /// <summary>
        /// Gets a data connection string for a recipe file data item.
        /// </summary>
        protected abstract string GetDataConnectionString(RecipeFileData recipeFileData);

        /// <summary>
        /// Reads a selected file and create a table with valid data elements from it.
        /// </summary>
        protected abstract RecipeParsedResult ParseFile(string fullFileNamePath, char separator);

        protected abstract bool CheckLocalControllerNumber(int maxControllerNumberFromTags);

        /// <summary>
        /// Passed to ListManager as both the full-name and short-name getter. It reads the
        /// "ShortName" key and gives null when that key is absent.
        /// </summary>
        private string GetRecipeName(ref Dictionary<string, string> payload)
        {
            string shortName;
            payload.TryGetValue("ShortName", out shortName);
            return shortName;
        }
        
        /// <summary>
        /// Passed to ListManager as both setters. It always writes under the "FullName" key.
        /// </summary>
        private void SetRecipeName(ref Dictionary<string, string> payload, string recipeName)
        {
            payload["FullName"] = recipeName;
        }

        /// <summary>
        /// A designer that reports it cannot be deleted is left in place without any message.
        /// </summary>
        private void DeleteOldTargetRecipeDesigner(IDesignerProjectItem recipeDesigner)
        {
            if (!recipeDesigner.IsDeletable)
                return;

            m_ProjectManager.Value.Project.DeleteChildItem(recipeDesigner);
        }

        /// <summary>
        /// Only the immediate subfolders are recipe sources; files that sit directly in
        /// sourceFolderPath are ignored. An exception thrown for any folder stops the remaining
        /// folders and is logged as one error. The same result object is returned on every call, so
        /// it also holds messages from earlier calls on this instance.
        /// </summary>
        private RecipeConverterResult RecipeLegacyImport(string sourceFolderPath)
        {
            m_RecipeConverterResult.LogWarning(TextsIde.RecipeLegacyGeneralWarning);
            try
            {
                // Find subdirectory recipe data, but doesn't recursive go through the hole tree
                var subDirecetories = Directory.GetDirectories(sourceFolderPath);

                // A folder that has files but no subfolders is reported as empty.
                if(!subDirecetories.Any())
                    m_RecipeConverterResult.LogError(string.Format(TextsIde.ConvertingRecipeFromFailed,
                        sourceFolderPath, TextsIde.FolderIsEmpty));
                else
                    CreateRecipesFromSubfolder(subDirecetories);
            }
            catch (Exception exception)
            {
                m_RecipeConverterResult.LogError(TextsIde.ConvertFailed + " - " + exception.Message);
            }

            return m_RecipeConverterResult;
        }

        /// <summary>
        /// Replays the action remembered from an earlier "apply to all" choice.
        /// </summary>
        private bool ApplyMergeAction(ref string targetRecipeName, string sourceRecipeName)
        {
            return ApplyMergeAction(m_MergeActionForAllRecipe, ref targetRecipeName, sourceRecipeName);
        }
        
        /// <summary>
        /// Returns true when the folder should be imported, with targetRecipeName as the designer
        /// name to use. Overwrite sets the name back to the source name, so CheckDesignerName sees
        /// equal names and deletes the existing designer. Change keeps the new name the merge
        /// service or NextFreeName already put in targetRecipeName. Cancel and Skip both return
        /// false, and only Cancel also marks later conflicts as decided. Any other value clears the
        /// name.
        /// </summary>
        private bool ApplyMergeAction(MergeAction mergeAction, ref string targetRecipeName, string sourceRecipeName)
        {
            switch (mergeAction)
            {
                case MergeAction.Overwrite:
                    targetRecipeName = sourceRecipeName;
                    m_RecipeConverterResult.LogWarning(string.Format(TextsIde.OverWriteRecipeName, sourceRecipeName));
                    return true;

                case MergeAction.Change:
                    m_RecipeConverterResult.LogWarning(string.Format(TextsIde.ChangeRecipeName, 
                        sourceRecipeName, targetRecipeName));
                    
                    return true;
                
                case MergeAction.Cancel:
                    m_RecipeConverterResult.LogWarning(string.Format(TextsIde.CancelRecipeImport, sourceRecipeName));
                    m_OverwriteOrRenameAll = true;
                    return false;
                
                case MergeAction.Skip:
                    m_RecipeConverterResult.LogWarning(string.Format(TextsIde.SkippedRecipeImport,
                        sourceRecipeName));
                    return false;

                default:
                    targetRecipeName = null;
                    return false;
            }
        }

        /// <summary>
        /// Builds a one-entry payload holding the folder name as ShortName and fills the merge
        /// dictionary from all RootComponent project items. With an apply-to-all choice in force, a
        /// Change first picks a free name through NextFreeName and then replays the stored action.
        /// Otherwise the merge service returns an action and may update changedFolderName. For
        /// example, if the first conflict is resolved by choosing Change for all objects, later
        /// conflicting folders are renamed without asking again.
        /// </summary>
        private bool RefreshRecipeName(string folderName, out string changedFolderName)
        {
            changedFolderName = folderName;

            var tempRecipePayloadMapping = new Dictionary<string, string> {{"ShortName", folderName}};

            var projectRecipeItems =
                m_ProjectItemFinder.Value.GetProjectItems(typeof(RootComponent));

            // Cancel is passed as the default action, and all four actions are allowed.
            var mergeService =
                new ImportExport.ListManager<IDesignerProjectItem>(MergeAction.Cancel, MergeAction.Overwrite | MergeAction.Change | MergeAction.Cancel | MergeAction.Skip)
                {
                    m_GetFullNameFromProperties = GetRecipeName,
                    m_GetShortNameFromProperties = GetRecipeName,
                    m_SetShortNameInProperties = SetRecipeName,
                    m_SetFullNameInProperties = SetRecipeName
                };

            var dictionary = mergeService.FillDictionary(projectRecipeItems);

            if (m_OverwriteOrRenameAll)
            {
                if (m_MergeActionForAllRecipe == MergeAction.Change)
                {
                    changedFolderName = ImportExport.ListManager<IDesignerProjectItem>.NextFreeName(tempRecipePayloadMapping,
                        GetRecipeName, SetRecipeName, GetRecipeName, dictionary);
                    m_RecipeConverterResult.LogWarning(string.Format(TextsIde.ChangeRecipeName,
                        folderName, changedFolderName));
                }

                return ApplyMergeAction(ref changedFolderName, folderName);
            }

            var mergeAction = mergeService.GetMergeAction(tempRecipePayloadMapping, ref changedFolderName);

            if (mergeService.ApplyForAllObjects)
            {
                m_OverwriteOrRenameAll = true;
                m_MergeActionForAllRecipe = mergeAction;
            }

            return ApplyMergeAction(mergeAction, ref changedFolderName, folderName);
        }
        
        /// <summary>
        /// Cleans the name first, then looks for an existing project item with the same name,
        /// ignoring case by lowercasing both names. If there is no match, the cleaned name is used
        /// as it stands. For example, an existing "mixer" conflicts with a folder named "Mixer". A
        /// false result makes the caller skip the folder.
        /// </summary>
        private bool CheckDesignerName(ref string changedFolderName, IList<IDesignerProjectItem> projectRecipeItems)
        {
            changedFolderName = CorrectProjectItemName(changedFolderName, TextsIde.UnsupportedRecipeNameFound);
            var searchedName = changedFolderName;

            var designerProjectItem = projectRecipeItems.FirstOrDefault(x => x.Name.ToLower().Equals(searchedName.ToLower()));

            if (designerProjectItem == null)
                return true;

            if (!RefreshRecipeName(changedFolderName, out var newName))
                return false;

            // The merge step can leave the name empty or null, for example after an unknown
            // action. That case is reported as an existing designer, and the folder is skipped.
            if (string.IsNullOrWhiteSpace(newName))
            {
                this.RecipeConverterResult.LogWarning(string.Format(TextsIde.DesignerAlreadyExistsMessage, changedFolderName));
                
                return false;
            }

            // An unchanged name means Overwrite, so the old designer is deleted before import. A
            // changed name keeps the old designer and imports under the new name.
            if (changedFolderName.Equals(newName))
                DeleteOldTargetRecipeDesigner(designerProjectItem);

            changedFolderName = newName;

            return true;
        }

        /// <summary>
        /// Keeps the file name unless the target recipe already has a field with that name.
        /// Otherwise it tries the name followed by 1, 2, 3 and so on. For example, with "Batch" and
        /// "Batch1" already taken, the result is "Batch2", and a warning is logged.
        /// </summary>
        private string CreateNewRuntimeRecipeName(string newRecipeName, Recipe newRecipe)
        {
            if (!newRecipe.FieldNames.Contains(newRecipeName))
                return newRecipeName;

            var i = 1;
            while (true)
            {
                var shortName = newRecipeName + i;

                if (!newRecipe.FieldNames.Contains(shortName))
                {
                    this.RecipeConverterResult.LogWarning(string.Format(TextsIde.ChangeRuntimeRecipeTitle,
                        newRecipeName, shortName));
                    return shortName;
                }

                i += 1;
            }
        }

        /// <summary>
        /// Each subfolder is handled on its own. A folder with no supported file is logged and
        /// skipped, and project items are queried again for each folder, so designers created or
        /// deleted for earlier folders are seen.
        /// </summary>
        private void CreateRecipesFromSubfolder(string[] sourceFolderPath)
        {
            foreach (var folder in sourceFolderPath)
            {
                if (string.IsNullOrEmpty(folder))
                    continue;
            
                if (Directory.EnumerateFiles(folder).Where(IsRuntimeLegacyRecipeParsable).Any() == false)
                {
                    this.RecipeConverterResult.LogError(string.Format(TextsIde.ConvertingRecipeFromFailed,
                        folder, TextsIde.SkvFileNotFound));
                    continue;
                }

                // The trailing separator is trimmed because Path.GetFileName returns an empty
                // string for a path such as "C:\data\Mixer\". After trimming, the name is "Mixer".
                var folderName = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar));
                var changedFolderName = folderName;

                // Get recipe items
                var projectRecipeItems =
                    m_ProjectItemFinder.Value.GetProjectItems(typeof(RootComponent));

                if (!CheckDesignerName(ref changedFolderName, projectRecipeItems))
                    continue;

                this.RecipeConverterResult.LogInformation(string.Format(TextsIde.ConvertingRecipeFrom, folder));
                ParseSourceFilesToTargetRecipe(folder, changedFolderName);
            }
        }

        /// <summary>
        /// The first successfully parsed file becomes the reference structure. Each later file is
        /// kept only if it matches that reference in item count, address and original data type.
        /// </summary>
        private void ParseSourceFilesToTargetRecipe(string sourceFolderPath, string recipeName)
        {
            var listOfSourceFilesData = GetParseResult(sourceFolderPath);

            if (!listOfSourceFilesData.Any())
                return;

            // Which file becomes the reference depends on the order Directory.EnumerateFiles
            // returns them, and that order is not guaranteed to be sorted.
            var refRecipeFileData = new List<RecipeParsedResult> { listOfSourceFilesData[0] };

            for (var i = 1; i < listOfSourceFilesData.Count; i++)
            {
                if (!ValidationTest(listOfSourceFilesData[0], listOfSourceFilesData[i]))
                    continue;

                refRecipeFileData.Add(listOfSourceFilesData[i]);
            }

            if (!refRecipeFileData.Any())
                return;
             
            CreateRecipeAndMerge(refRecipeFileData, recipeName);
        }

        /// <summary>
        /// Unsupported files are logged with their extension, or "(null)" when they have none.
        /// Files that fail to parse are dropped here without a message from this class.
        /// </summary>
        private List<RecipeParsedResult> GetParseResult(string sourceFolderPath)
        {
            var listOfSourceFilesData = new List<RecipeParsedResult>();
            
            foreach (var sourceFile in Directory.EnumerateFiles(sourceFolderPath))
            {
                var extension = Path.GetExtension(sourceFile);
                if (!IsRuntimeLegacyRecipeParsable(sourceFile))
                {
                    if (string.IsNullOrEmpty(extension))
                        extension = "(null)";
                    
                    this.RecipeConverterResult.LogError(string.Format(TextsIde.ExtensionIsNotValid,
                        extension, sourceFile));
                    continue;
                }

                if (string.IsNullOrEmpty(sourceFile))
                    continue;

                // The separator comes from the supported-extension entry that matches this file's
                // extension.
                var parsedResult = ParseFile(sourceFile, RecipeConverterHelper.GetLegacyRecipeFileTypeByExtension(m_SupportedFileExtension, extension).CharSeparator);

                if (!parsedResult.IsSuccessParsed)
                    continue;
                
                listOfSourceFilesData.Add(parsedResult);
            }

            return listOfSourceFilesData;
        }

        /// <summary>
        /// The target recipe is looked up when the first file is processed. If the lookup fails, an
        /// error is logged and lastTargetRecipe stays null, so the next file tries the lookup again
        /// and can log the error again.
        /// </summary>
        private void CreateRecipeAndMerge(List<RecipeParsedResult> refRecipeFileData, string recipeName)
        {
            Recipe lastTargetRecipe = null;
            foreach (var sourceRecipe in refRecipeFileData)
            {
                if (lastTargetRecipe == null)
                {
                    lastTargetRecipe = GetRecipeProjectItem(recipeName);

                    if (lastTargetRecipe == null)
                    {
                        this.RecipeConverterResult.LogError(TextsIde.ConvertFailed + " - " + recipeName);
                        continue;
                    }
                    
                    // This check runs only for the file on which the lookup succeeds, and it warns
                    // when that file contains any array items.
                    var addressListExistGapsBetweenArrayElements = sourceRecipe.ListOfParsedRecipeItems.Any(a => a is ArrayItemRecipeFileData);
                    if (addressListExistGapsBetweenArrayElements)
                        this.RecipeConverterResult.LogWarning(string.Format(TextsIde.RecipeArrayValidationRequired, recipeName,
                            BEDATATYPENameConverter.DataTypeToFriendlyName(BEDATATYPE.BEDATATYPE_STRING))); 

                }

                // Creating a new Recipe in runtime
                var newRecipeName = sourceRecipe.FileNameWithoutExtension;
                var newName = CreateNewRuntimeRecipeName(newRecipeName, lastTargetRecipe);
                CreateRecipeItem(lastTargetRecipe, newName, sourceRecipe.ListOfParsedRecipeItems.ToArray());
            }
        }
  
        /// <summary>
        ///  Validate runtime recipe integrity 
        /// </summary>
        private bool ValidationTest(RecipeParsedResult existingRecipe, RecipeParsedResult newRecipe)
        {
            // 1. number of elements
            var existingRecipeFileData = existingRecipe.ListOfParsedRecipeItems;
            var sourceRecipeFileData = newRecipe.ListOfParsedRecipeItems;
            if (existingRecipeFileData.Length != sourceRecipeFileData.Length)
            {
                this.RecipeConverterResult.LogError(string.Format(TextsIde.RecipeImportSkippedInvalidStucture,
                    newRecipe.FileNameWithoutExtension, existingRecipe.FileNameWithoutExtension));
                return false;
            }

            for (var i = 0; i < existingRecipeFileData.Length; i++)
            {
                var existingRecipeItem = existingRecipeFileData[i];
                var newRecipeItem = sourceRecipeFileData[i];

                // 2. Address and type
                if (existingRecipeItem.OriginalAddress == newRecipeItem.OriginalAddress
                    && existingRecipeItem.OriginalDataType == newRecipeItem.OriginalDataType)
                    continue;

                this.RecipeConverterResult.LogError(string.Format(
                    TextsIde.RecipeImportSkippedInvalidAddressOrDataType, newRecipe.FileNameWithoutExtension, i + 1,
                    existingRecipeItem.OriginalAddress, BEDATATYPENameConverter.DataTypeToFriendlyName(existingRecipeItem.BeDataType),
                    existingRecipe.FileNameWithoutExtension));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Illegal characters are removed only when the name service rejects the input. A warning
        /// is logged only when a message is given and the cleaned text actually differs from the
        /// input.
        /// </summary>
        private string CorrectProjectItemName(string input, string errorMessage = null)
        {
            var name = input;
            if (!this.m_NameCreationService.Value.IsValidName(input))
            {
                name = this.m_NameCreationService.Value.RemoveIllegalCharactersInName(input);
                if (!string.IsNullOrEmpty(errorMessage) && !name.Equals(input, StringComparison.Ordinal))
                {
                    this.RecipeConverterResult.LogWarning(string.Format(errorMessage, input, name));
                }
            }

            return name;
        }

        #region Implement IRecipeConverterBase
        
        /// <summary>
        /// An explicit interface implementation, so it can be called only through an
        /// IRecipeConverterBase reference.
        /// </summary>
        RecipeConverterResult IRecipeConverterBase.ConvertToRecipe(string sourceFilePath)
        {
            return RecipeLegacyImport(sourceFilePath);
        }
        #endregion
   
        /// <summary>
        /// Checks the file's extension against the list loaded in the constructor. It is used both
        /// to filter folders and to filter the individual files to parse.
        /// </summary>
        private bool IsRuntimeLegacyRecipeParsable(string fullFileNamePath)
        {
            return RecipeConverterHelper.IsSupportedFileExtensionForLegacyImport(m_SupportedFileExtension, fullFileNamePath);
        }
    }
}
