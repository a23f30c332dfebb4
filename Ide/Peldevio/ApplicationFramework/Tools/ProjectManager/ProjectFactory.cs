/*
 * Creates, opens, saves, compresses and expands projects behind IProjectFactory, whose explicit
 * members forward to protected virtual methods. Opening runs a fixed chain on the loaded XML
 * document: version gates, target support, controller conversion and availability, feature
 * dependencies, XML conversion and a save, then deserialization from the file and Load. A failing
 * gate makes the open return null. Failures are reported through the ProjectOpenFailed event,
 * message boxes and the log. Services come through lazy handles set in the constructors, while the
 * message box service, XML converter and zip factory are fetched or created on first use and
 * cached in fields.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.IO;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Common.IO;
    using global::Core.Utilities.Assertion;
    using log4net;
    using Interfaces;
    using Interfaces.Events;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Serialization.Conversion;
    using Constants = Common.Brand.BrandConstants;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.TargetSupport;
    using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
    using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;

    /// <summary>
    /// This class is to handle the creation, serialization and load
    /// of projects.
    /// </summary>
    public class ProjectFactory : IProjectFactory
    {
        #region Constructors and Destructors

        // Initializes a new instance of the ProjectFactory class.
        public ProjectFactory()
            : this(ServiceContainerCF.GetServiceLazy<IBrandService>(),
                   ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>(),
                   ServiceContainerCF.GetServiceLazy<ITargetSupportChecker>(),
                   ServiceContainerCF.GetServiceLazy<IFeatureDependencyValidator>(),
                   ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>(),
                   new DocumentIoHelper(),
                   new LastBuiltProjectVersionProvider())
        {
        }

        /// <summary>
        /// Takes the serializer factory, feature validator, document loader and last-built-version
        /// provider from the caller, and resolves the brand service, target checker and controller
        /// manager from the service container.
        /// </summary>
        internal ProjectFactory(ILazy<IObjectSerializerFactoryIde> serializerFactory,
                                ILazy<IFeatureDependencyValidator> featureDependencyValidator,
                                IDocumentIoHelper documentIoHelper,
                                ILastBuiltProjectVersionProvider lastBuiltProjectVersionProvider)
            : this(
                ServiceContainerCF.GetServiceLazy<IBrandService>(),
                ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>(),
                ServiceContainerCF.GetServiceLazy<ITargetSupportChecker>(),
                featureDependencyValidator,
                ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>(),
                documentIoHelper,
                lastBuiltProjectVersionProvider)
        {
            // The chained constructor first stores the container's serializer factory; this
            // assignment replaces it with the supplied one, which is allowed because readonly
            // fields may be set in a constructor body.
            this.serializerFactory = serializerFactory;
        }

        #region Dependency Injection

        /// <summary>
        /// All constructors end here, so every field below is set exactly once per chain, except
        /// serializerFactory, which the internal constructor sets again afterwards.
        /// </summary>
        private ProjectFactory(
            ILazy<IBrandService> brandService,
            ILazy<IObjectSerializerFactoryIde> serializerFactory,
            ILazy<ITargetSupportChecker> targetSupportChecker,
            ILazy<IFeatureDependencyValidator> featureDependencyValidator,
            ILazy<IControllerManagerServiceCF> controllerManagerService,
            IDocumentIoHelper documentIoHelper,
            ILastBuiltProjectVersionProvider lastBuiltProjectVersionProvider)
        {
            this.brandService = brandService;
            this.serializerFactory = serializerFactory;
            this.targetSupportChecker = targetSupportChecker;
            this.featureDependencyValidator = featureDependencyValidator;
            this.controllerManagerService = controllerManagerService;
            this.documentIoHelper = documentIoHelper;
            this.lastBuiltProjectVersionProvider = lastBuiltProjectVersionProvider;
        }

        #endregion

        #endregion

        #region Public Properties

        readonly DirectoryWrapper directoryWrapper = new DirectoryWrapper();

        private IMessageBoxServiceIde MessageBoxService
        {
            // The service is looked up on first access and cached in messageBoxService for later
            // calls.
            get { return messageBoxService ?? (messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceIde>()); }
        }

        private IXmlConverterService XmlConverterService
        {
            get
            {
                // Only a non-null result is cached, so if the safe lookup returns null, the next
                // access tries the container again.
                if (xmlConverterService == null)
                {
                    xmlConverterService = ServiceContainerCF.GetServiceSafe<IXmlConverterService>();
                }

                return xmlConverterService;
            }
        }

        #endregion

        #region Helper attributes

        /// <summary>
        /// Created on first read unless a value was assigned before; ExpandCompressedProject opens
        /// archives through whatever instance this holds.
        /// </summary>
        internal Common.Utilities.PeldevioZipFileFactory ZipFileFactory
        {
            get { return zipFileFactory ?? (zipFileFactory = new Common.Utilities.PeldevioZipFileFactory()); }

            set { zipFileFactory = value; }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Wraps the projectOpenFailed delegate field; the explicit IProjectFactory event forwards
        /// subscriptions here, and FireProjectOpenFailed invokes the field.
        /// </summary>
        private event EventHandler<ActivityFailedEventArgs> ProjectOpenFailed
        {
            add { projectOpenFailed += value; }
            remove { projectOpenFailed -= value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new project.
        /// </summary>
        protected virtual IProject CreateProject()
        {
            // Always use current version for new projects. 
            var project = new Project();
            // InitNewProject sets up a fresh project in memory; nothing is read from or written to
            // disk.
            project.InitNewProject();
            return project;
        }

        /// <summary>
        /// Opens the project.
        /// </summary>
        protected virtual IProject OpenProject(string filePath, out bool isProjectDirtyByConversion)
        {
            // A null path fails this assertion before any file access or event is attempted.
            Assert.IsNotNull(filePath, Common.Interface.LoggingConstants.ArgumentNull);

            ProjectDocument document;

            // Stays null until deserialization succeeds, so the catch blocks can pass it to
            // DisposeProject, which skips null.
            IProject project = null;
            isProjectDirtyByConversion = false;

            try
            {
                // Despite its name, this loads the XML into a ProjectDocument; on any load error
                // it only logs, so the caller gets null with no event and no message box.
                if (!VerifyCorrectFileExtension(filePath, out document))
                    return null;

                // Blocks projects from a newer tool or too-old legacy projects; both failures are
                // reported inside the check.
                if (!VerifyProjectVersion(document))
                    return null;

                var targetInfo = targetSupportChecker.Value.GetTargetTypeSupport(filePath);
                // Only compiled targets can be opened; otherwise the failure is both raised as an
                // event and shown, with the target name formatted into the caption.
                if (!targetInfo.IsCompiledTarget)
                {
                    FireProjectOpenFailed(Interfaces.ErrorCodes.ProjectContainsUnsupportedTarget, filePath, TextsIde.ProjectContainsUnsupportedTargetDesc);
                    MessageBoxService.Show(TextsIde.ProjectContainsUnsupportedTargetDesc,
                                           string.Format(TextsIde.ProjectContainsUnsupportedTarget, targetInfo.TargetName),
                                           PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
                    return null;
                }

                // Runs before the availability check, so controllers this converter handles are
                // processed before drivers are tested for presence.
                ConvertControllersIfNeccessary(document);
                if (!VerifyControllersAvailable(document))
                    return null;

                // Read before ConvertProjectIfNeeded runs, so the version passed to
                // UpgradeAssistantVersionIfNeeded is the one the document had when it was loaded.
                var preConversionVersion = PreConversionParsing.GetProductVersionOfXmlDocument(document.Document);

                var featuresToCheck = PreConversionParsing.RetrieveFeatureDependencies(document.Document);
                if (!featureDependencyValidator.Value.CheckFeatureState(featuresToCheck))
                    return null;
                // May rewrite the document and set isProjectDirtyByConversion through the ref
                // parameter; a false result stops the open.
                if (!XmlConverterService.ConvertProjectIfNeeded(document, ref isProjectDirtyByConversion, targetInfo.IsTargetDeprecated))
                    return null;

                var isUpgradeAssistantVersionUpdated = XmlConverterService.UpgradeAssistantVersionIfNeeded(document, preConversionVersion);
                // The document is saved only when conversion or the upgrade-assistant update
                // changed it.
                if (isUpgradeAssistantVersionUpdated || isProjectDirtyByConversion)
                {
                    document.Save();
                }

                // The serializer reads filePath from disk, not the in-memory document, which is
                // why the converted document must be saved first.
                project = (IProject)serializerFactory.Value.GetSerializer(null, true).DeseralizeFile(filePath);

                // A project that deserialized but has gap items is closed and disposed here, since
                // the catch blocks are not reached on this path.
                if (featureDependencyValidator.Value.HasGapItems(project))
                {
                    DisposeProject(project);
                    return null;
                }

                project.ShowUpgradeAssistantButton = XmlConverterService.DetermineUpgradeAssistantVisibility(document);

                // Filename and FolderPath are split from the full path and set before Load.
                project.Filename = Path.GetFileName(filePath);
                project.FolderPath = Path.GetDirectoryName(filePath);

                project.Load();
                // Marks the root dirty after Load so the converted content is flagged as unsaved.
                if (isProjectDirtyByConversion)
                {
                    project.SetProjectRootDirty();
                }

                return project;
            }
            catch (WrongFileExtensionException)
            {
                // This exception is not reported here; the partly built project is released and
                // the exception is passed on to the caller.
                DisposeProject(project);
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure releases the project, then raises the event, shows a message
                // and logs via the exception overload, and the open returns null.
                DisposeProject(project);
                FireProjectOpenFailed(ex);
                return null;
            }
        }

        private void ShowMissingControllersMessage(bool hasConvertedProjectVersion, IEnumerable<DriverFileInfo> driversInProject)
        {
            // Generation 2 projects get the converted-driver text and others the 3.x-driver text;
            // both receive the bullet list of missing drivers.
            MessageBoxService.Show(string.Format(hasConvertedProjectVersion ? TextsIde.ControllerIsMissingConvertedDriver : TextsIde.ControllerIsMissing3xDriver, CreateDriverList(driversInProject)), TextsIde.ProjectCannotBeOpened);
        }

        private string CreateDriverList(IEnumerable<DriverFileInfo> drivers)
        {
            // Builds one line per driver, for example two drivers named A and B give " * A" and "
            // * B", each followed by a newline. An empty sequence gives an empty string, and a
            // null entry gives a bare " * " line.
            string retVal = "";
            foreach (var driver in drivers)
            {
                retVal += " * " + (driver == null ? null : driver.DriverName) + Environment.NewLine;
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only if every listed driver is skipped; any missing driver triggers one
        /// combined message and a false result.
        /// </summary>
        private bool VerifyControllersAvailable(ProjectDocument document)
        {
            var projectGeneration = document.ProjectGeneration;

            var missingDrivers = new List<DriverFileInfo>();
            // Entries are full paths built by ExtractDriverFilepaths, and the same strings are
            // later matched against the converter's list.
            string[] driverList = ExtractDriverFilepaths(document);

            var projectConverter = new Peldevio.ApplicationFramework.Tools.Serialization.Converters.ConvertBrandAndProjectName();
            // Collects controllers this converter will handle, so they are not reported as
            // missing.
            projectConverter.FindControllersToConvert(document.FilePath, document.Document);
            var controllersToConvertToGdnLegacy = projectConverter.ControllersToConvert;

            #region Read drivers list

            for (int i = 0; i < driverList.Length; i++)
            {
                var driverProgID = driverList[i];
                var driverFileInfo = new DriverFileInfo(driverProgID);

                // COM-port and TCP entries are not treated as drivers and are never reported.
                if (driverFileInfo.IsComPort)
                    continue;

                if (driverFileInfo.IsTcpForKoop)
                    continue;

                // Only drivers for which neither a Gen2 nor a legacy controller is found go on to
                // the conversion check.
                if (!IsDriverMissing(projectGeneration, driverFileInfo))
                    continue;

                // A driver that is scheduled for conversion is accepted even though no controller
                // is currently found for it.
                if (controllersToConvertToGdnLegacy.Contains(driverProgID))
                    continue;

                missingDrivers.Add(driverFileInfo);
            }

            var hasMissingDrivers = missingDrivers.Any();
            if (hasMissingDrivers)
                ShowMissingControllersMessage(projectGeneration == 2, missingDrivers);

            return !hasMissingDrivers;
            #endregion
        }

        private bool VerifyControllerExists(string controllerClass, Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat format)
        {
            // A null or empty class name counts as not found, so a failed ProgID mapping makes
            // that lookup false.
            if (String.IsNullOrEmpty(controllerClass))
                return false;

            // Gen2 names are looked up as GEN2 controllers and any other format by protocol; a
            // non-null result means the controller exists.
            if (format == Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat.Gen2Format)
                return controllerManagerService.Value.GetGEN2Controller(controllerClass) != null;

            return controllerManagerService.Value.GetControllersProtocol(controllerClass) != null;
        }

        private bool IsDriverMissing(int generation, DriverFileInfo driverInfo)
        {
            string originalProgID = driverInfo.ProductName;
            // Generation 3 documents use the stored 2.x ProgID directly; other generations map it
            // through the controller manager first.
            string correspondingOtherProgID =
                generation == 3
                ? driverInfo.corresponding2xProgId
                : controllerManagerService.Value.GetProgIdFromCorresponding2xProgId(driverInfo.corresponding2xProgId);

            bool isGen2Driver = VerifyControllerExists(correspondingOtherProgID, Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat.Gen2Format);
            bool isLegacyDriver = VerifyControllerExists(originalProgID, Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat.LegacyFormat);

            // The driver counts as missing only when both lookups fail; one hit on either side is
            // enough.
            if (!isGen2Driver && !isLegacyDriver)
                return true;

            return false;
        }

        /// <summary>
        /// extracts the driver's file paths from the project document  into an array
        /// </summary>
        /// <param name="document">the project document</param>
        /// <returns>an array of driver's file paths</returns>
        private string[] ExtractDriverFilepaths(ProjectDocument document)
        {
            var projectDirectoryPath = Path.GetDirectoryName(document.FilePath);
            // Selects eleApp elements having any attribute whose value equals realFileName, then
            // their nested eleApp elements, and takes each one's first attrAppValue attribute.
            // First throws if a nested element lacks that attribute, which OpenProject's general
            // catch reports. Each value is joined to the project directory, so project
            // Projects\Demo\a with value drv\d gives Projects\Demo\drv\d; a rooted value is
            // returned unchanged by Path.Combine.
            return (from node in document.Document.Descendants(BaseDataSourceNames.eleApp)
                    where node.Attributes().Any(attr => attr.Value == BaseDataSourceNames.realFileName)
                    select node).Descendants(BaseDataSourceNames.eleApp)
                    .Select(filepath => filepath.Attributes(BaseDataSourceNames.attrAppValue).First())
                    .Select(attr => Path.Combine(projectDirectoryPath, attr.Value)).ToArray();
        }

        /// <summary>
        /// Checks whether the project file exists, intended
        /// to check projects selected through the File >> Open menu
        /// </summary>
        /// <param name="filePath"> </param>
        protected virtual bool CheckProjectExists(string filePath)
        {
            if (File.Exists(filePath))
                return true;
            // The missing path is appended after a blank line so the user sees exactly which file
            // was not found.
            MessageBoxService.Show(
                TextsIde.UnableToFindProject + Environment.NewLine + Environment.NewLine + filePath,
                TextsIde.ProjectNotFound,
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Compresses the open project and saves it to the given file path.
        /// </summary>
        /// <param name="currentTarget">The current target.</param>
        /// <param name="compressedFilePath">File path of the compressed project</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        protected virtual void CompressProject(Core.Api.ProjectTarget.ITargetInfo currentTarget, string compressedFilePath, string encryptionPassword)
        {
            // The generator is built from the current target, and the password is passed through
            // to the archive it writes.
            CompressedProjectGenerator generator = new CompressedProjectGenerator(currentTarget);
            generator.CompressTo(compressedFilePath, encryptionPassword);
        }

        /// <summary>
        /// Expands a compressed project into the given folder.
        /// </summary>
        /// <param name="compressedFilePath">Path of the compressed project file.</param>
        /// <param name="decryptionPassword">Password to open the compressed project.</param>
        /// <param name="destinationFolderPath">Path of the folder where the compressed project will be unpacked to.</param>
        /// <param name="wipeDestinationFolder">if set to <c>true</c> destination folder will be wiped before expanding.</param>
        /// <returns>
        /// Null if an error occures or the compressed project does not contain a valid project file, else the project file path.
        /// </returns>
        protected virtual string ExpandCompressedProject(string compressedFilePath, string decryptionPassword, string destinationFolderPath, bool wipeDestinationFolder)
        {
            // When wiping fails, the archive is never opened and null is returned; WipeFolder has
            // already shown its own warning.
            if (wipeDestinationFolder)
            {
                if (!WipeFolder(destinationFolderPath))
                    return null;
            }

            // Errors while opening or expanding the archive are not caught here and reach the
            // caller.
            using (var nativeFile = ZipFileFactory.GetZipFile(compressedFilePath, decryptionPassword))
            {
                nativeFile.ExpandTo(destinationFolderPath);
            }

            // check if the project folder contains a valid project file.
            string projectFilePath = Directory.EnumerateFiles(destinationFolderPath, string.Format(Sql.DbFileFilter, brandService.Value.ProjectFileExtension)).FirstOrDefault();
            // Only the top level of the destination is searched, since no SearchOption is given; a
            // project file in a subfolder is not found.
            try
            {
                if (string.IsNullOrEmpty(projectFilePath))
                {
                    // With no project file, the whole destination is deleted recursively,
                    // including anything that was there before the expansion.
                    if (Directory.Exists(destinationFolderPath))
                        Directory.Delete(destinationFolderPath, true);
                }
            }
            catch(Exception ex)
            {
                // A failed cleanup is only logged, and the warning below is still shown.
                log.Warn(string.Format("Deleting a corrupted project folder failed, folder: {0}", destinationFolderPath), ex);
            }

            if (!string.IsNullOrEmpty(projectFilePath))
                return projectFilePath;

            // Reached only when no project file was found; the message names both the archive and
            // the destination.
            MessageBoxService.Show(
                string.Format(TextsIde.CompressedFileDidNotContainValidProject, compressedFilePath, destinationFolderPath),
                TextsIde.ExpandCompressedProjectDialogWindow_Title,
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning);

            return null;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// invokes the project open failed event
        /// </summary>
        /// <param name="errorCode">callbackType</param>
        /// <param name="fileName">file Name</param>
        /// <param name="message">message</param>
        /// <param name="ex">ex</param>
        protected void FireProjectOpenFailed(
            Interfaces.ErrorCodes errorCode,
             string fileName,
            string message = null,
            Exception ex = null)
        {
            // The event is raised only when there are subscribers; the arguments carry the code,
            // file name, message and exception unchanged.
            if (projectOpenFailed != null)
                projectOpenFailed(this, new ActivityFailedEventArgs(errorCode, fileName, message, ex));
        }

        #endregion

        #region Private Methods

        void FireProjectOpenFailed(Exception ex)
        {
            string message;
            // File and directory not-found errors and a missing GDE get their own texts, and every
            // other exception uses the generic could-not-open text.
            if (ex is DirectoryNotFoundException || ex is FileNotFoundException)
                message = TextsIde.NotFound;
            else if (ex is GdeIsMissingException)
                message = TextsIde.GdeMissing;
            else
                message = TextsIde.CouldNotOpenProject;

            #region Reporting Code
            
            // The file name is passed as null on this path, unlike the version and target reports,
            // which include it.
            FireProjectOpenFailed(
                Interfaces.ErrorCodes.ProjectCanNotBeOpenedError,
                null,
                message,
                ex);

            #endregion

            #region Show Messagebox & Log
            // The exception's own message is the box body and the chosen text is its caption.
            MessageBoxService.Show(ex.Message,
                      message,
                      PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            log.Warn(ex);
            #endregion

        }

        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool SaveProject(IProject project, string fileName)
        {
            // The serializer comes from the same factory call used when opening, so save and load
            // use matching settings.
            var serializer = serializerFactory.Value.GetSerializer(null, true);
            // The project saves its own state before the whole object is serialized to fileName.
            project.Save();
            serializer.SerializeToFile(project, fileName);

            // True when no DesignerProjectItem is still dirty after saving; a project without such
            // items also returns true.
            return project.GetDesignerProjectItems().OfType<DesignerProjectItem>().Any(item => ((IProjectItem)item).IsDirty) == false;
        }

        /// <summary>
        /// Disposes the project.
        /// </summary>
        /// <param name="project">
        /// The project to dispose.
        /// </param>
        void DisposeProject(IProject project)
        {
            // Close runs before DisposeDisposable, and a null project is ignored by both, which
            // the catch paths in OpenProject rely on.
            if (project != null)
                project.Close();

            if (project != null)
                project.DisposeDisposable();
        }

        /// <summary>
        /// Verifies that the version of the project allows it to be opened.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the project can be opened; otherwise, <c>false</c>.
        /// </returns>
        bool VerifyProjectVersion(ProjectDocument document)
        {
            // The development switch skips both checks. Otherwise the newer-tool check runs first,
            // and the minimum check runs only if it passed, so at most one error is reported.
            return IsDevelopmentMode() || !(VerifyProducedByNewerToolVersion(document) || IsProjectBelowMinimumVersion(document));
        }

        private bool VerifyProducedByNewerToolVersion(ProjectDocument projectDocument)
        {
            // Version.Parse throws if the brand build string is not a valid version; inside
            // OpenProject that is handled by the general catch.
            var toolVersion = Version.Parse(brandService.Value.Build);
            // Example: tool 2.5.0 with project 2.6.1 makes this true, so the open is blocked;
            // equal versions pass.
            if (toolVersion < projectDocument.PeldevioVersion)
            {
                string message = TextsIde.CouldNotOpenProject;
                string errorDescription;

                #region Build displayed error message
                errorDescription = string.Format(TextsIde.ProjectHasHigherVersionThanDesigner, projectDocument.PeldevioVersion, toolVersion);
                #endregion
                #region Report error
                // The event message joins the generic text, a spacer text and the detail, while
                // the message box shows the detail under the generic caption.
                FireProjectOpenFailed(Interfaces.ErrorCodes.ProjectCanNotBeOpenedError_ProjectVersionTooHigh
                                            , projectDocument.FilePath
                                            , message + TextsIde.BecauseSpaceStr + errorDescription
                                            , null);
                #endregion
                MessageBoxService.Show(errorDescription, message, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
                // True here means blocked, which VerifyProjectVersion negates.
                return true;
            }

            return false;
        }

        private bool IsGenerationLegacy(ProjectDocument projectDocument)
        {
            // Generations below 3 count as legacy and are the only ones subject to the
            // minimum-version check.
            return projectDocument.ProjectGeneration < 3;
        }

        bool IsDevelopmentMode()
        {
            // When no command-line service is registered, the switch counts as off.
            var commandLineService = ServiceContainerCF.GetServiceSafe<ICommandLineService>();
            if (commandLineService is null)
                return false;
            return commandLineService.CheckSwitch("ERRORCODE-24");
        }

        private bool IsProjectBelowMinimumVersion(ProjectDocument document)
        {
            // A legacy project is rejected if either its own version or its last built version is
            // below the upgrade minimum; the user is told once, inside
            // ReportProjectToOldAndInformAbout3xUpgrade.
            if (IsGenerationLegacy(document)
                && (IsProjectVersionBelowMinSupportedNextMajorVersion(document) || IsLastBuiltVersionBelowMinSupportedNextMajorVersion(document)))
            {
                ReportProjectToOldAndInformAbout3xUpgrade(document);
                return true;
            }

            return false;
        }

        private bool IsLastBuiltVersionBelowMinSupportedNextMajorVersion(ProjectDocument document)
        {
            // When the provider cannot supply a last built version, the project is treated as
            // below the minimum and is blocked.
            if (!lastBuiltProjectVersionProvider.GetLastBuildVersion(document, out var projectVersion))
                return true;

            return projectVersion < brandService.Value.MinimumVersionRequiredToUpgradeToNextMajorVersion;
        }

        private bool IsProjectVersionBelowMinSupportedNextMajorVersion(ProjectDocument document)
        {
            // Compares the version stored in the document against the brand service's minimum for
            // the next major version.
            return document.PeldevioVersion < brandService.Value.MinimumVersionRequiredToUpgradeToNextMajorVersion;
        }

        private void ReportProjectToOldAndInformAbout3xUpgrade(ProjectDocument document)
        {
            string message = TextsIde.CouldNotOpenProject;
            string errorDescription;

            #region Build displayed error message
            // The message cites the minimum from BrandConstants, while the comparisons read it
            // from the brand service.
            errorDescription = string.Format(TextsIde.ProjectToOldFor3xUpgrade, Common.Brand.BrandConstants.MinimumVersionRequiredToUpgradeToNextMajorVersion);
            #endregion
            #region Report error
            FireProjectOpenFailed(Interfaces.ErrorCodes.ProjectCanNotBeOpenedError_ProjectVersionTooLow
                                     , document.FilePath
                                     , message + TextsIde.BecauseSpaceStr + errorDescription
                                     , null);
            #endregion
            MessageBoxService.Show(errorDescription, message, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
        }

        bool WipeFolder(string folderPath)
        {
            try
            {
                var folderInfo = new DirectoryInfo(folderPath);
                // A folder that does not exist counts as wiped.
                if (!folderInfo.Exists) return true;

                // Only files are removed, in all subfolders; the folder tree itself is left in
                // place.
                var files = folderInfo.GetFiles("*", SearchOption.AllDirectories);

                for (int index = 0; index < files.Length; index++)
                {
                    // Files deleted before an error stay deleted; the loop does not roll back.
                    files[index].Delete();
                }
            }
            catch (Exception ex)
            {
                // Any error shows a warning, logs the folder path and returns false, which makes
                // ExpandCompressedProject return null.
                MessageBoxService.Show(TextsIde.CouldNotDeleteFilesFromFolder, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning);
                log.Error(string.Format("Could not wipe folder : '{0}'", folderPath), ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the project document from the given file.
        /// </summary>
        private bool VerifyCorrectFileExtension(string filePath, out ProjectDocument document)
        {
            try
            {
                // Any loading error, such as a missing file or invalid XML, lands in the catch
                // below.
                var xDoc = documentIoHelper.LoadDocument(filePath);

                document = new ProjectDocument(xDoc, filePath);
                return true;
            }
            catch (Exception ex)
            {
                log.Error("Failed to open project: " + filePath, ex);

                // The out parameter must be assigned on every path, so it is set to null before
                // reporting failure.
                document = null;
                return false;
            }
        }

        /// <summary>
        /// Checks if the project contains native controllers and coverts them to Generic Base
        /// </summary>
        /// <param name="document">the project document</param>
        private void ConvertControllersIfNeccessary(ProjectDocument document)
        {
            var converter = new ControllerNativeToGen2Converter();
            converter.FindNativeControllersToConvert(document.FilePath, document.Document);

            // The converter scans the file and the document first, and Convert runs only when it
            // found something to convert.
            if (converter.IsConversionNeeded)
                converter.Convert();
        }

        #endregion

        #region IProjectFactory

        /// <summary>
        /// Forwards to the private event so the delegate field stays the single list of
        /// subscribers.
        /// </summary>
        event EventHandler<ActivityFailedEventArgs> IProjectFactory.ProjectOpenFailed
        {
            add { ProjectOpenFailed += value; }
            remove { ProjectOpenFailed -= value; }
        }

        /// <summary>
        /// The interface members call the protected virtual methods, so a subclass override also
        /// takes effect through the interface.
        /// </summary>
        IProject IProjectFactory.CreateProject()
        {
            return CreateProject();
        }

        IProject IProjectFactory.OpenProject(string filePath, out bool isProjectDirtyByConversion)
        {
            return OpenProject(filePath, out isProjectDirtyByConversion);
        }

        bool IProjectFactory.SaveProject(IProject project, string fileName)
        {
            return SaveProject(project, fileName);
        }

        bool IProjectFactory.CheckProjectExists(string filePath)
        {
            return CheckProjectExists(filePath);
        }

        void IProjectFactory.CompressProject(Core.Api.ProjectTarget.ITargetInfo currentTarget, string compressedFilePath, string encryptionPassword)
        {
            CompressProject(currentTarget, compressedFilePath, encryptionPassword);
        }

        string IProjectFactory.ExpandCompressedProject(string compressedFilePath, string decryptionPassword, string destinationFolderPath, bool wipeDestinationFolder)
        {
            return ExpandCompressedProject(compressedFilePath, decryptionPassword, destinationFolderPath, wipeDestinationFolder);
        }
        #endregion

        /// <summary>
        /// Shared by all instances; used for load errors, wipe errors, failed cleanup and open
        /// failures.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(ProjectFactory));

        public const string TerminalSettingsFile = "Terminal.xml";

        /// <summary>
        /// Assigned by the private constructor and, on the internal constructor path, replaced
        /// again in its body.
        /// </summary>
        readonly ILazy<IObjectSerializerFactoryIde> serializerFactory;
        readonly ILazy<IBrandService> brandService;
        readonly ILazy<ITargetSupportChecker> targetSupportChecker;
        readonly ILazy<IFeatureDependencyValidator> featureDependencyValidator;
        readonly ILazy<IControllerManagerServiceCF> controllerManagerService;
        readonly IDocumentIoHelper documentIoHelper;
        readonly ILastBuiltProjectVersionProvider lastBuiltProjectVersionProvider;

        /// <summary>
        /// These three are filled on first use by their properties and are not set by any
        /// constructor.
        /// </summary>
        IMessageBoxServiceIde messageBoxService;
        Common.Utilities.PeldevioZipFileFactory zipFileFactory;
        IXmlConverterService xmlConverterService;
        /// <summary>
        /// Null while there are no subscribers, which FireProjectOpenFailed checks before invoking.
        /// </summary>
        EventHandler<ActivityFailedEventArgs> projectOpenFailed;
    }
}
