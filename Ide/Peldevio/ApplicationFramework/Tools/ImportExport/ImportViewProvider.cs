/*
 * Supplies an import view with its title, whether saving a mapping is supported and the import
 * settings, all fixed at construction. It also holds three values that stay writable through the
 * interface: the update mode, the imported data and the parameters to import. Each interface
 * member is explicit and forwards to a protected virtual property, so subclasses can override what
 * is read or intercept what is written.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportViewProvider : IImportViewProvider
    {
        private readonly string title;
        private readonly bool supportsSaveMapping;
        private readonly IImportSettings importSettings;

        /// <summary>
        /// Until set, updateMode holds ImportMode's default value and both lists are null.
        /// </summary>
        private ImportMode updateMode;
        /// <summary>
        /// One dictionary per imported entry, with both keys and values as strings.
        /// </summary>
        private IList<Dictionary<string, string>> importedProperties;
        private IList<string> parametersToImport;

        /// <summary>
        /// The settings reference is stored as given, so this provider and the caller share one
        /// settings object.
        /// </summary>
        public ImportViewProvider(string title, bool supportsSaveMapping, IImportSettings importSettings)
        {
            this.title = title;
            this.supportsSaveMapping = supportsSaveMapping;
            this.importSettings = importSettings;
        }

        protected virtual string Title
        {
            get { return this.title; }
        }

        protected virtual bool SupportsSaveMapping
        {
            get { return this.supportsSaveMapping; }
        }

        protected virtual IImportSettings ImportSettings
        {
            get { return this.importSettings; }
        }

        protected virtual ImportMode UpdateMode
        {
            get { return this.updateMode; }
            set { this.updateMode = value; }
        }

        protected virtual IList<Dictionary<string, string>> ImportedProperties
        {
            get { return this.importedProperties; }
            set { this.importedProperties = value; }
        }

        protected virtual IList<string> ParametersToImport
        {
            get { return this.parametersToImport; }
            set { this.parametersToImport = value; }
        }

        #region Implementation of IImportViewProvider

        string IImportViewProvider.Title
        {
            get { return this.Title; }
        }

        bool IImportViewProvider.SupportsSaveMapping
        {
            get { return this.SupportsSaveMapping; }
        }

        IImportSettings IImportViewProvider.ImportSettings
        {
            get => this.ImportSettings;
        }

        ImportMode IImportViewProvider.UpdateMode
        {
            get { return this.UpdateMode; }
            set { this.UpdateMode = value; }
        }

        /// <summary>
        /// The interface calls this ImportedData while the class calls it ImportedProperties; both
        /// names refer to the same stored list.
        /// </summary>
        IList<Dictionary<string, string>> IImportViewProvider.ImportedData
        {
            get { return this.ImportedProperties; }
            set { this.ImportedProperties = value; }
        }

        IList<string> IImportViewProvider.ParametersToImport
        {
            get { return this.ParametersToImport; }
            set { this.ParametersToImport = value; }
        }

        #endregion
    }
}
