/*
 * Builds the merge result for screens: it sorts the extension project's screens into groups, drops
 * or flags those that clash with template screens, and then queues each remaining screen's files
 * for merging. Template screens are queued first, unchanged. Extension screens follow and may have
 * scripting removed or their parent screen rewritten. Problems become status entries on the shared
 * MergeResult, and any exception thrown during the run is caught in Execute and recorded as an
 * error.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    [ExportMergeCommand(typeof(IMergeCommand), typeof(MergeScreenCommand), typeof(IScreenCommand))]
    public class MergeScreenCommand : IScreenCommand, IMergeCommand
    {
        private const string ProgramName = "Screen";

        /// <summary>
        /// Created on first use, so no logger is fetched unless an error is actually logged.
        /// </summary>
        private static readonly Lazy<log4net.ILog> Logger = new Lazy<log4net.ILog>(() => log4net.LogManager.GetLogger(typeof(MergeScreenCommand)));

        private readonly IScreenExtractor screenExtractor;

        private readonly IScreenSettings screenSettings;

        private readonly IFileInfoFactory fileInfoFactory;

        /// <summary>
        /// The composition container supplies all three dependencies through this constructor.
        /// </summary>
        [ImportingConstructor]
        public MergeScreenCommand(IScreenExtractor extractor, IScreenSettings settings, IFileInfoFactory fileInfoFactory)
        {
            screenExtractor = extractor;
            screenSettings = settings;
            this.fileInfoFactory = fileInfoFactory;
        }

        public MergeResult Execute()
        {
            MergeResult result = new MergeResult();

            try
            {
                IEnumerable<ScreenCoreInfo> extensionDirectoryScreenConfigurations;
                IEnumerable<ScreenCoreInfo> templateDirectoryScreenConfigurations;
                IEnumerable<ScreenCoreInfo> folderlessScreenCoreInfo;
                // Only the extension side is categorized here; template screens are taken from the
                // settings as they are.
                screenExtractor.CategorizeScreens(screenSettings.ExtensionDirectory, screenSettings.ExtensionScreensInfo, out templateDirectoryScreenConfigurations, out extensionDirectoryScreenConfigurations, out folderlessScreenCoreInfo);
                IEnumerable<ScreenCoreInfo> fileNameMergeCandidates = ChooseExtensionFileNameMergeCandidates(folderlessScreenCoreInfo, extensionDirectoryScreenConfigurations, result);

                // Example: extension screens A and B against template screen A give an error for A
                // and leave only B as a candidate, and B is then checked again by ScreenId.
                fileNameMergeCandidates = ChooseTemplateFileNameMergeCandidates(screenSettings.TemplateScreensInfo, fileNameMergeCandidates, result);

                // Template files are added before extension files. Each extension screen's files
                // are added before any forced-parent replacement for that screen.
                AddScreenFilesToMergeResultFromSourceDirectory(screenSettings.TemplateDirectory, screenSettings.TemplateScreensInfo, false, result);

                AddScreenFilesToMergeResultFromSourceDirectory(screenSettings.ExtensionDirectory, fileNameMergeCandidates, true, result);
            }
            catch (Exception e)
            {
                string message = string.Format(ProjectMergeTextsIde.MergeXml_GeneralError, e.Message, ProgramName);
                Logger.Value.Error(message);
                // The result keeps every file and status added before the failure.
                result.AddMergeResultStatus(MergeResultStatusSeverity.Error, message);
            }

            return result;
        }

        private IEnumerable<ScreenCoreInfo> ChooseExtensionFileNameMergeCandidates(
            IEnumerable<ScreenCoreInfo> folderlessScreenCoreInfo,
            IEnumerable<ScreenCoreInfo> extensionDirectoryScreenConfigurations,
            MergeResult result)
        {
            // Folderless screens are still merged; each of them only adds a warning.
            folderlessScreenCoreInfo.Each(s => result.AddMergeResultStatus(MergeResultStatusSeverity.Warning, string.Format(ProjectMergeTextsIde.MergeScreen_ExtensionScreenMissingGuid, s.Name)));

            // ToList builds a new list, so AddRange does not change the sequence passed in.
            var candidates = extensionDirectoryScreenConfigurations.ToList();
            candidates.AddRange(folderlessScreenCoreInfo);
            return candidates;
        }

        private IEnumerable<ScreenCoreInfo> ChooseTemplateFileNameMergeCandidates(IEnumerable<ScreenCoreInfo> screensToCheck, IEnumerable<ScreenCoreInfo> screensToCheckAgainst, MergeResult result)
        {
            var noNameConflictsTemplate = FindScreenConflictPredicate(screensToCheck, screensToCheckAgainst, s => s.Name, ProjectMergeTextsIde.MergeScreen_ExtensionScreenConflictsWithTemplate, result, false);
            return FindScreenConflictPredicate(screensToCheck, noNameConflictsTemplate, s => s.ScreenId, ProjectMergeTextsIde.MergeScreen_ScreenIdsConflict, result);
        }

        /// <summary>
        /// Returns the screens from screensToCheckAgainst, in their order, after checking the
        /// selected key against the screensToCheck keys. A match is reported, then dropped as an
        /// Error when warn is false, or kept as a Warning when warn is true. A null key on the
        /// checked screen never matches.
        /// </summary>
        private IEnumerable<ScreenCoreInfo> FindScreenConflictPredicate(
            IEnumerable<ScreenCoreInfo> screensToCheck,
            IEnumerable<ScreenCoreInfo> screensToCheckAgainst,
            Func<ScreenCoreInfo, string> selector,
            string informationMessage,
            MergeResult result,
            bool warn = true)
        {
            var conflictingScreens = new List<ScreenCoreInfo>();
            var uniqueCheckList = new HashSet<string>();
            // Duplicate keys collapse in the set, since only membership is tested.
            screensToCheck.Each(s => uniqueCheckList.Add(selector(s)));

            foreach(var screen in screensToCheckAgainst)
            {
                string elementToCheck = selector(screen);
                if (elementToCheck != null && uniqueCheckList.Contains(elementToCheck))
                {
                    result.AddMergeResultStatus(warn ? MergeResultStatusSeverity.Warning : MergeResultStatusSeverity.Error, string.Format(informationMessage, screen.Name));
                    if (!warn)
                    {
                        continue;
                    }
                }
                conflictingScreens.Add(screen);
            }

            return conflictingScreens;
        }

        private void AddScreenFilesToMergeResultFromSourceDirectory(string directory, IEnumerable<ScreenCoreInfo> screensToAdd, bool extensionDirectory, MergeResult result)
        {
            screensToAdd.Each(s => AddScreenFilesToMergeResult(directory, s.Name, extensionDirectory, result));
        }

        private void AddScreenFilesToMergeResult(string sourceDirectory, string screenName, bool compareWithTemplate, MergeResult result)
        {
            // Each entry pairs a file extension (Item1) with whether that file must exist (Item2).
            foreach (var fileExtensionInfo in FileInfo.ScreenFileExtensionList)
            {
                var fullyQualifiedScreensFilename = screenExtractor.MakeScreenFilePath(sourceDirectory, screenName, fileExtensionInfo.Item1);
                AddScreenFileToMergeResult(fullyQualifiedScreensFilename, fileExtensionInfo.Item2, screenName, compareWithTemplate, fileExtensionInfo.Item1, result);
            }

            if (compareWithTemplate)
            {
                // Only extension screens are checked against the forced parent, and only after
                // their files are already in the result, so the rewritten screen file can take the
                // place of the copy added above.
                CreateParentMergeEntriesForProjectMergeScreensMarkedForForcedParentScreen(sourceDirectory, screenName, result);
            }
        }

        private void AddScreenFileToMergeResult(
            string screensFileName,
            bool isRequired,
            string screenName,
            bool extensionRoot,
            string extension,
            MergeResult result)
        {
            bool fileExists = fileInfoFactory.Exists(screensFileName);

            // A missing optional file is skipped without any status.
            if (!fileExists && !isRequired)
            {
                return;
            }

            if (!fileExists && isRequired)
            {
                result.AddMergeResultStatus(MergeResultStatusSeverity.Error, string.Format(ProjectMergeTextsIde.MergeScreen_RequiredFileMissing, screenName, screensFileName));
                return;
            }

            // Template files fall through to the generic path below, and so do extension files
            // when scripts are permitted.
            if (extensionRoot && !screenSettings.PermitExtensionProjectScreenScripts)
            {
                // An extension screen's script file is left out completely, with a warning.
                if (extension == FileInfo.ScriptFileExtension)
                {
                    result.AddMergeResultStatus(MergeResultStatusSeverity.Warning, string.Format(ProjectMergeTextsIde.MergeScreen_ExtensionScreenScriptingNotPermitted, screenName, screensFileName));
                    return;
                }

                if (extension == ".xaml")
                {
                    // The .xaml file is loaded as XML so that its script event elements can be
                    // stripped before it is queued. Other file kinds go to the generic path below.
                    var fileInfo = fileInfoFactory.CreateFileInfo<XmlFileInfo>(screensFileName);
                    RemoveScriptingBlockInScreensFile(fileInfo);
                    result.AddFileToMerge(fileInfo);
                    return;
                }
            }

            var fileToMerge = fileInfoFactory.CreateFileInfo(screensFileName);
            result.AddFileToMerge(fileToMerge);
        }

        private void RemoveScriptingBlockInScreensFile(XmlFileInfo file)
        {
            // The elements are copied into a list first, because removing XElements while the tree
            // is still being enumerated lazily would disturb that enumeration.
            var events = screenExtractor.GetScriptEventElements(file).ToList();
            events.ForEach(el => el.Remove());
        }

        private void CreateParentMergeEntriesForProjectMergeScreensMarkedForForcedParentScreen(string sourceDirectory, string screenName, MergeResult result)
        {
            ITemplateScreen forcedParentScreen = screenSettings.TemplateProjectForcedParentScreen;
            // With no forced parent configured, the screen is left as it is.
            if (forcedParentScreen == null)
            {
                return;
            }

            // The path is built from the settings' extension directory with the screen file
            // extension. ChangeExtension replaces whatever follows the last dot, so a name such as
            // "Main.v2" loses ".v2".
            var screenLoad = new XmlFileInfo(System.IO.Path.ChangeExtension(System.IO.Path.Combine(screenSettings.ExtensionDirectory, screenName), FileInfo.ScreenFileExtension));
            var theParent = screenExtractor.GetParentScreen(screenLoad);
            // Only a parent that differs from the forced one triggers the rewrite, the change of
            // background and an Information status.
            bool sameScreen = forcedParentScreen.Equals(theParent);
            if (!sameScreen)
            {
                screenExtractor.SetParentScreen(screenLoad, screenSettings.TemplateProjectForcedParentScreen);
                screenExtractor.SetScreenBackgroundToNoFill(screenLoad);
                result.ReplaceFileInMerge(screenLoad);
                result.AddMergeResultStatus(MergeResultStatusSeverity.Information, string.Format(ProjectMergeTextsIde.MergeScreen_ForcedParentScreen, screenName, screenSettings.TemplateProjectForcedParentScreen.Name));
            }
        }
    }
}
