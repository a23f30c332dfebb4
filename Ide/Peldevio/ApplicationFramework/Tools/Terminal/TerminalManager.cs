/*
 * Builds and caches the lists of terminal definitions the IDE offers by loading every XML file in
 * the Terminals folder under the application resources path. GetTerminalList scans the folder on
 * first use and fills two lists. The full list keeps every terminal that loaded. The filtered list
 * drops deprecated terminals, and also experimental ones unless the experimental panels feature is
 * activated. Later calls return the cached lists, with includeLegacyTerminals choosing between
 * them. GetTerminalCollection copies the chosen list into a new ObservableCollection, and the
 * file-name lookup reads the path from a concrete Terminal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using log4net;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Terminal
{
    /// <summary>
    /// Manages the supported project targets for compiler project.
    /// This class will display the supported targets for the compiler project.
    /// </summary>
    public class TerminalManager : ITerminalManager
    {
        /// <summary>
        /// Read only inside the folder scan, after the cache and folder checks have passed, so the
        /// feature service is not resolved at construction.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> featureServiceLazy;
        /// <summary>
        /// Filtered list returned when includeLegacyTerminals is false; created on first access
        /// through TerminalList and filled only by GetTerminalList.
        /// </summary>
        private Lazy<List<ITerminal>> terminalList;
        /// <summary>
        /// Full list including deprecated and experimental terminals; its Count also serves as the
        /// marker that a scan has already loaded something.
        /// </summary>
        private Lazy<List<ITerminal>> allTerminalList;

        ///<summary>
        /// Lazy list of all available terminals
        ///</summary>
        public Lazy<List<ITerminal>> TerminalList
        {
            // A Lazy<T> built with no factory creates an empty List through its parameterless
            // constructor on first Value access.
            get { return terminalList ?? (terminalList = new Lazy<List<ITerminal>>()); }
        }

        /// <summary>
        /// Lazy list of available terminals, including legacy
        /// </summary>
        public Lazy<List<ITerminal>> AllTerminalList
        {
            get { return allTerminalList ?? (allTerminalList = new Lazy<List<ITerminal>>()); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TerminalManager() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="featureService">FeatureService</param>
        public TerminalManager(ILazy<IFeatureSecurityServiceIde> featureService)
        {
            featureServiceLazy = featureService;
        }

        #region ITerminalManager Members
        /// <summary>
        /// Gets the TerminalList
        /// </summary>
        /// <returns>TerminalList for the compiler project</returns>
        protected IList<ITerminal> GetTerminalList(bool includeLegacyTerminals)
        {
            try
            {
                // Cache check: a non-empty full list means the folder was already scanned. If the
                // folder held no loadable files, both lists stay empty and every call scans again.
                if (AllTerminalList.Value.Count > 0)
                {
                    return includeLegacyTerminals ? AllTerminalList.Value : TerminalList.Value;
                }

                var projectTargetDefinitions = new DirectoryInfo(
                    Path.Combine(PeldevioApplication.ResourcesPath, "Terminals"));
                // A missing folder is not treated as an error; the caller simply gets the empty
                // list.
                if (!projectTargetDefinitions.Exists)
                {
                    return includeLegacyTerminals ? AllTerminalList.Value : TerminalList.Value;
                }

                FileInfo[] fileInfo = projectTargetDefinitions.GetFiles("*.xml");
                // Checked once per scan, so activating the feature later does not change a
                // filtered list that is already cached.
                bool experimentalAvailable = ((IFeatureSecurityService)featureServiceLazy.Value).IsActivated<ExperimentalPanelsFeature>();
                for (int index = 0; index < fileInfo.Length; index++)
                {
                    FileInfo targetFile = fileInfo[index];
                    Terminal terminal = null;
                    // A definition file that throws while loading is logged and skipped, so one
                    // bad file does not stop the others from loading.
                    try
                    {
                        terminal = new Terminal(targetFile.Name);
                    }
                    catch (Exception e)
                    {
                        log.Error("Unable to load terminal: " + targetFile.Name, e);
                    }

                    if (terminal != null)
                    {
                        AllTerminalList.Value.Add(terminal);
                        // Example: an experimental, non-deprecated terminal enters the filtered
                        // list only when the experimental panels feature is activated, and a
                        // deprecated terminal never does; both always land in the full list.
                        if ((experimentalAvailable || !terminal.IsExperimental()) &&
                            terminal.IsDeprecated == false)
                        {
                            TerminalList.Value.Add(terminal);
                        }
                    }
                }
            }
            catch (DirectoryNotFoundException directoryEx)
            {
                // Folder-level failures are logged, and the method then returns whatever the lists
                // hold.
                log.Error("Unable to find terminal directory", directoryEx);
            }
            catch (ArgumentException argEx)
            {
                log.Error("Unable to find terminal directory", argEx);
            }

            return includeLegacyTerminals ? AllTerminalList.Value : TerminalList.Value;
        }

        /// <summary>
        /// Gets the observable terminal list
        /// </summary>
        /// <returns>ObservabkeTerminalList for the compiler project</returns>
        protected ObservableCollection<ITerminal> GetTerminalCollection(bool includeLegacyTerminals)
        {
            var targetList = GetTerminalList(includeLegacyTerminals);

            // A fresh collection is built on each call, so adding or removing items in it leaves
            // the cached lists untouched.
            var terminalCollection = new ObservableCollection<ITerminal>();

            foreach (var terminal in targetList)
            {
                terminalCollection.Add(terminal);
            }

            return terminalCollection;
        }

        /// <summary>
        /// Gets the name of the selected terminal terminal file.
        /// </summary>
        /// <param name="selectedTterminal">Selected terminal</param>
        /// <returns>Terminal file path</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This code is from the previous implementation and needs to be verified.")]
        private string ProjectGetTerminalFileName(ITerminal selectedTterminal)
        {
            var selectedTterminalDesc = selectedTterminal as Terminal;
            // The comparison is a null check on the cast result: null input, or any ITerminal that
            // is not a concrete Terminal, yields an empty string rather than a path.
            return !object.Equals(selectedTterminalDesc, default(ITerminal))
                ? selectedTterminalDesc.FilePath
                : string.Empty;
        }

        #endregion

        #region ITerminalManager Explicit Members

        /// <summary>
        /// The explicit interface members route callers through the protected methods, which
        /// derived classes can also call.
        /// </summary>
        IList<ITerminal> ITerminalManager.GetTerminalList(bool includeLegacyTerminals)
        {
            return GetTerminalList(includeLegacyTerminals);
        }

        ObservableCollection<ITerminal> ITerminalManager.GetTerminalCollection(bool includeLegacyTerminals)
        {
            return GetTerminalCollection(includeLegacyTerminals);
        }

        string ITerminalManager.GetTerminalFileName(ITerminal selectedTerminal)
        {
            return ProjectGetTerminalFileName(selectedTerminal);
        }

        #endregion
        /// <summary>
        /// Shared logger for the load failures reported by GetTerminalList.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(TerminalManager));
    }
}
