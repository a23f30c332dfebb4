/*
 * Finds recipes in the current project and writes one recipe as a table to a CSV file.
 * GetRecipeNameList supplies the names a caller can choose from. ExportAsCsv looks the chosen name
 * up through the lazily resolved project item finder, builds the rows, and passes them to the CSV
 * helper with the caller's delimiter and encoding. AvailableEncodings builds its list on first
 * read and keeps it for later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Csv;
using Peldevio.ApplicationFramework.Common.EncodingsList;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// Class to export recipes to other file types.
    /// </summary>
    public class RecipeExport
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RecipeExport));
        private readonly ILazy<IProjectItemFinder> projectItemFinder;
        private readonly ICsvHelperIde m_csvHelper;
        private List<KeyValuePair<string, int>> availableEncodingsList;
        private EncodingsListManager m_encodingsListProvider;

        /// <summary>
        /// The finder is resolved lazily, so the service is only looked up when a recipe is first
        /// listed or exported.
        /// </summary>
        public RecipeExport() : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(), new CsvHelperIde())
        {
        }

        public RecipeExport(ILazy<IProjectItemFinder> projectItemFinder, ICsvHelperIde csvHelper)
        {
            this.projectItemFinder = projectItemFinder;
            this.m_csvHelper = csvHelper;
        }

        /// <summary>
        /// Gets a list of the names of all recipes in the project.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetRecipeNameList()
        {
            // Recipes are identified among root components by their BaseName, so any other project
            // items are left out of the list.
            var projectItems = projectItemFinder.Value.GetProjectItems(typeof(RootComponent)).Where(r => r.BaseName == "RecipeSheet");
            var recipeNameList = new List<string>();

            foreach (var recipeObject in projectItems)
            {
                recipeNameList.Add(recipeObject.Name);
            }

            return recipeNameList;
        }

        /// <summary>
        /// Exports the specified recipe to a csv file.
        /// </summary>
        /// <param name="recipeName">the name of the recipe to export.</param>
        /// <param name="filePath">the path and name of the file.</param>
        /// <param name="delimiter">the delimiter.</param>
        /// <param name="encoding">the encoding of the file.</param>
        public void ExportAsCsv(string recipeName, string filePath, string delimiter, Encoding encoding)
        {
            if (string.IsNullOrEmpty(recipeName))
                return;

            var recipe = projectItemFinder.Value.GetProjectItem(recipeName).ContainedObject as IRecipe;
            // A name that does not resolve to an IRecipe exports nothing and raises no error, just
            // like an empty name.
            if (recipe == null)
                return;

            try
            {
                m_csvHelper.ExportDataToCsv(GetRecipeCsvRows(recipe), encoding, filePath, delimiter, false);
            }
            catch (Exception e)
            {
                Logger.Error("Csv Export Fail", e);
                // The exception is logged here and then rethrown unchanged, so the caller still
                // sees the failure with its original stack.
                throw;
            }
        }

        /// <summary>
        /// Gets a list of all available encodings supported
        /// </summary>
        public List<KeyValuePair<string, int>> AvailableEncodings
        {
            get
            {
                if (m_encodingsListProvider == null)
                    m_encodingsListProvider = new EncodingsListManager();
                // Both the manager and its list are created once and reused on later reads.
                return availableEncodingsList ?? (availableEncodingsList = m_encodingsListProvider.EncodingsList);
            }
        }

        /// <summary>
        /// Builds one header row followed by one row per field name. For items A and B and fields
        /// F1 and F2, this gives [Field Names, A, B], [F1, A(F1), B(F1)] and [F2, A(F2), B(F2)].
        /// </summary>
        private static List<List<string>> GetRecipeCsvRows(IRecipe recipe)
        {
            var allRecipeRows = new List<List<string>>();

            var recipeHeader = new List<string> { "Field Names" };
            recipeHeader.AddRange(recipe.RecipeItems.Select(item => item.ColumnName));
            allRecipeRows.Add(recipeHeader);

            foreach (var fieldName in recipe.FieldNames.ToList())
            {
                var recipeRow = new List<string> { fieldName };
                foreach (var recipeItem in recipe.RecipeItems)
                {
                    // Missing runtime data becomes an empty cell, so every row has the same number
                    // of columns as the header.
                    object value = recipeItem.GetRuntimeData(fieldName) ?? string.Empty;

                    recipeRow.Add(value.ToString());
                }
                allRecipeRows.Add(recipeRow);
            }

            return allRecipeRows;
        }
    }
}
