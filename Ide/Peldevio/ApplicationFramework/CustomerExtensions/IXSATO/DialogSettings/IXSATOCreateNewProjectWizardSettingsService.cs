/*
 * Holds the starting values for the new-project wizard. The name, location, file paths, terminal
 * and location-availability flag are passed to the constructor and returned unchanged by explicit
 * interface properties. The selected driver is different: on every read it is looked up from the
 * controller manager by a fixed protocol ID. File selection is always enabled.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.DialogSettings
{
    using Core.Api.Utilities;
    using Interfaces;

    internal class IXSATOCreateNewProjectWizardSettingsService : ICreateNewProjectWizardSettingsService
    {
        /// <summary>
        /// Arguments are stored as given; none are checked for null here.
        /// </summary>
        public IXSATOCreateNewProjectWizardSettingsService(string name, string location, string filePath, string importFilePath, ITerminal selectedTerminal, bool isSelectLocationAvailable, ILazy<IControllerManagerService> controllerManagerService)
        {

            this._name = name;

            this._location = location;

            this._filePath = filePath;

            this._importFilePath = importFilePath;

            this._selectedTerminal = selectedTerminal;

            this._isSelectLocationAvailable = isSelectLocationAvailable;

            this._controllerManagerService = controllerManagerService;

            return;
        }

        string ICreateNewProjectWizardSettingsService.ProjectName
        {
            get
            {

                return _name;
            }
        }

        string ICreateNewProjectWizardSettingsService.ProjectLocation
        {
            get
            {

                return _location;
            }
        }

        string ICreateNewProjectWizardSettingsService.NewProjectFilePath
        {
            get
            {

                return _filePath;
            }
        }

        string ICreateNewProjectWizardSettingsService.ImportProjectFilePath
        {
            get
            {

                return _importFilePath;
            }
        }

        /// <summary>
        /// Each read calls GetControllersProtocol again with the same ID; this class caches no
        /// result.
        /// </summary>
        IControllerProtocol ICreateNewProjectWizardSettingsService.SelectedDriver
        {
            get
            {

                const string protocolID = "IXSATO_MoviLink_SMLP_Pre2.IXSATO_MoviLink_SMLP_Pre2.1";
                // Value on the lazy controller manager is first touched here, not in the
                // constructor, so the manager is only needed once the driver is read.
                return this._controllerManagerService.Value.GetControllersProtocol(protocolID);
            }
        }

        ITerminal ICreateNewProjectWizardSettingsService.SelectedTerminal
        {
            get
            {

                return this._selectedTerminal;
            }
        }

        bool ICreateNewProjectWizardSettingsService.IsSelectLocationAvailable
        {
            get
            {

                return _isSelectLocationAvailable;
            }
        }

        /// <summary>
        /// File selection is enabled regardless of any constructor argument.
        /// </summary>
        bool ICreateNewProjectWizardSettingsService.IsFileSelectionEnabled
        {
            get
            {

                return true;
            }
        }
        private readonly string _name;
        private readonly string _location;
        private readonly string _filePath;
        private readonly string _importFilePath;
        private const string ProtocolID = "IXSATO_MoviLink_SMLP_Pre2.IXSATO_MoviLink_SMLP_Pre2.1";
        private readonly ITerminal _selectedTerminal;
        private readonly bool _isSelectLocationAvailable;
        private readonly ILazy<IControllerManagerService> _controllerManagerService;
    }
}
