/*
 * Copies controller driver settings files into the driver settings local app data folder, doing
 * nothing at all in design mode. Before copying it compacts the project local app data folder: in
 * every project subfolder except the one whose Settings folder is the current driver settings
 * folder, it deletes driver settings, temporary and runtime settings XML files, then removes
 * folders left empty. Each given file is copied only if it exists and its local copy is missing or
 * empty, so settings already present locally are kept.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using System;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class RunTimeDriverSettingsFileHandler
    {
        private const string ControllerRunTimeSettingsBackupXml = "ControllerRunTimeSettingsBackup.xml";
        private const string ControllerRunTimeSettingsXml = "ControllerRunTimeSettings.xml";

        /// <summary>
        /// Extension of a controller's driver settings file.
        /// </summary>
        public const string DriverSettings = ".settings";
        private static readonly FileHelperCF fileHelperCommon = new FileHelperCF();

        public static void PrepareAppDataSettings(string[] files)
        {
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            CompactAppDataFolder();

            foreach (var file in files)
            {
                PrepareAppDataSettingsForSingleFile(file);
            }
        }

        private static void PrepareAppDataSettingsForSingleFile(string file)
        {
            // The local copy keeps only the source's file name, so two sources with the same name
            // map to one local file and only the first one copied is kept.
            var expectedAppDataFile = Path.Combine(
                PeldevioApplication.DriverSettingsLocalAppDataFolder, Path.GetFileName(file));

            // never copy files which don't exist
            if (!File.Exists(file))
            {
                return;
            }

            // don't copy if there is already the right file
            if (fileHelperCommon.ExistsAndNotEmpty(expectedAppDataFile))
            {
                return;
            }

            // create empty local app data if it doesn't exist
            if (!Directory.Exists(PeldevioApplication.DriverSettingsLocalAppDataFolder))
            {
                Directory.CreateDirectory(
                    PeldevioApplication.DriverSettingsLocalAppDataFolder);
            }

            fileHelperCommon.CopyWriteThrough(file, expectedAppDataFile);
        }

        private static void CompactAppDataFolder()
        {
            if (!Directory.Exists(PeldevioApplication.ProjectLocalAppDataFolder))
            {
                return;
            }

            foreach (var projectLocalAppDataFolder in Directory.GetDirectories(
                PeldevioApplication.ProjectLocalAppDataFolder))
            {
                var driverSettingFolder = Path.Combine(
                    projectLocalAppDataFolder, "Settings");

                // Skipping this folder keeps the current project's settings from being deleted;
                // the match is an exact, case-sensitive string comparison of the two paths.
                if (driverSettingFolder.Equals(
                    PeldevioApplication.DriverSettingsLocalAppDataFolder))
                {
                    continue;
                }

                CompactDriverSettingFolder(driverSettingFolder);

                // This check runs after compaction, so a project folder whose only content was a
                // Settings folder just removed is deleted too.
                if (!Directory.GetFileSystemEntries(projectLocalAppDataFolder).Any())
                {
                    Directory.Delete(projectLocalAppDataFolder, true);
                }
            }
        }

        private static void CompactDriverSettingFolder(string localDriverSettingFolder)
        {
            if (!Directory.Exists(localDriverSettingFolder))
            {
                return;
            }

            foreach (var localDriverSettingFile in Directory.GetFiles(localDriverSettingFolder))
            {
                // Extensions and names are compared case-sensitively, so a file ending in
                // ".SETTINGS" is not deleted.
                if (Path.GetExtension(localDriverSettingFile).Equals(".settings")
                    || Path.GetExtension(localDriverSettingFile).Equals(".tmp")
                    || Path.GetFileName(localDriverSettingFile).Equals(ControllerRunTimeSettingsBackupXml)
                    || Path.GetFileName(localDriverSettingFile).Equals(ControllerRunTimeSettingsXml))
                {
                    File.Delete(localDriverSettingFile);
                }
            }

            // delete the folder is it's empty
            if (!Directory.GetFiles(localDriverSettingFolder).Any())
            {
                Directory.Delete(localDriverSettingFolder, true);
            }
        }
    }
}
