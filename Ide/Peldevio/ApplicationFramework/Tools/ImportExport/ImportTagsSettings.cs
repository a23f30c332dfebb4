/*
 * Carries the settings for importing tags into a controller, extending ImportSettings with a
 * target controller index, a default controller index and a remove-all-unused flag. Both public
 * constructors funnel into the private one, which passes the file path, the rules and the three
 * refresh flags to the base and then resets the controller-specific values. The interface members
 * are explicit and only forward to protected virtual members, so a subclass that overrides one of
 * those changes what interface callers see.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportTagsSettings : ImportSettings, IImportTagsSettings
    {
        private int controllerIndex;
        private bool removeAllUnusedTags;
        private int defaultControllerIndex;

        /// <summary>
        /// Defaults: empty path and rules, delete unused and verification dialog on, address
        /// comparison off.
        /// </summary>
        public ImportTagsSettings() : this(string.Empty, string.Empty, true, true, false)
        {
        }

        /// <summary>
        /// Copies the path, the rules and the three OnRefresh flags stored on the controller base.
        /// </summary>
        public ImportTagsSettings(IControllerBase controllerBase) : this(controllerBase.ConnectedImportFilePath, controllerBase.AutomaticImportRules, controllerBase.DeleteUnusedOnRefreshImport, controllerBase.UseVerificationDialogOnRefresh, controllerBase.CompareAddressesOnRefreshImport)
        {            
        }

        private ImportTagsSettings(string filePath, string automaticImportRules, bool deleteUnusedOnRefresh, bool useVerificationDialogOnRefresh, bool compareAddressesOnRefresh) : base(filePath, automaticImportRules, deleteUnusedOnRefresh, useVerificationDialogOnRefresh, compareAddressesOnRefresh)
        {
            // Runs for every constructor, so both controller indexes start at -1, the merge action
            // defaults to MergeWithDontCreate, the device property is empty and
            // RemoveAllUnusedTags is false, whichever public constructor was used.
            this.ControllerIndex = -1;
            this.DefaultMergeAction = MergeAction.MergeWithDontCreate;
            this.DefaultControllerIndex = -1;
            this.ImportDeviceProperty = string.Empty;
            this.RemoveAllUnusedTags = false;
        }

        protected virtual int ControllerIndex
        {
            get { return this.controllerIndex; }
            set { this.controllerIndex = value; }
        }

        protected virtual bool RemoveAllUnusedTags
        {
            get { return this.removeAllUnusedTags; }
            set { this.removeAllUnusedTags = value; }
        }

        protected virtual int DefaultControllerIndex
        {
            get { return this.defaultControllerIndex; }
            set { this.defaultControllerIndex = value; }
        }

        /// <summary>
        /// Not a separate setting: it reads the base DeleteUnused value, which comes from the
        /// delete-unused-on-refresh argument.
        /// </summary>
        protected virtual bool RemoveUnusedItemsOnController
        {
            get { return this.DeleteUnused; }
        }

        protected override string ConvertToString(object objectToConvert)
        {
            // BEDATATYPE values are converted to their Name via BEDATATYPEConverter; any other
            // object falls back to its own ToString.
            if (objectToConvert is BEDATATYPE)
            {
                return BEDATATYPEConverter.ConvertFromBEDATATYPE((BEDATATYPE)objectToConvert).Name;
            }

            return objectToConvert.ToString();
        }

        #region Implementation of IImportTagsSettings

        bool IImportTagsSettings.RemoveUnusedItemsOnController
        {
            get { return this.RemoveUnusedItemsOnController; }
        }

        int IImportTagsSettings.ControllerIndex
        {
            get { return this.ControllerIndex; }
            set { this.ControllerIndex = value; }
        }

        bool IImportTagsSettings.RemoveAllUnusedTags
        {
            get { return this.RemoveAllUnusedTags; }
            set { this.RemoveAllUnusedTags = value; }
        }

        int IImportTagsSettings.DefaultControllerIndex
        {
            get { return this.DefaultControllerIndex; }
            set { this.DefaultControllerIndex = value; }
        }

        MergeAction IImportSettings.DefaultMergeAction
        {
            get { return this.DefaultMergeAction; }
            set { this.DefaultMergeAction = value; }
        }

        string IImportSettings.ConnectedImportFilePath
        {
            get { return this.ConnectedImportFilePath; }
            set { this.ConnectedImportFilePath = value; }
        }

        string IImportSettings.AutomaticImportRules
        {
            get { return this.AutomaticImportRules; }
            set { this.AutomaticImportRules = value; }
        }

        #endregion
    }
}
