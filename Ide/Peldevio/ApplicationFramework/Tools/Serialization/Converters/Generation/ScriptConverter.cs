/*
 * Checks the scripts in a project's directory against sets of script conversion rules and, when a
 * rule set would change any script, offers to apply those changes. Convert passes the directory of
 * the project file to loadScripts. For each entry in scriptDirectories, loadScripts parses the
 * rules, collects the affected scripts keyed by path, builds one display row per changed rule,
 * appends those rows to a change log in the project directory, asks the user in a dialog and saves
 * the converted scripts only on consent. One lazily created encryption strategy is shared by the
 * listing, loading and saving steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Controls.Dialogs.ScriptChanges;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    internal sealed class ScriptConverter : IProjectConverter
    {
        private readonly string scriptChangesFileName;
        private readonly string[] scriptDirectories;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        private readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory;
        private ICSharpSerializationEncryptionStrategy encryptionStrategy;

        /// <summary>
        /// Resolves both services lazily from the service container, so neither is requested until
        /// it is first used.
        /// </summary>
        public ScriptConverter(string[] scriptDirectories, string scriptChangesFileName)
            : this(
            ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), 
            ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(), 
            scriptDirectories, 
            scriptChangesFileName)
        {
        }

        /// <summary>
        /// The change log file's name given as the id of a hidden string.
        /// </summary>
        public ScriptConverter(string[] scriptDirectories, int scriptChangesFileNameId)
            : this(scriptDirectories, StringResolver.GetString(scriptChangesFileNameId))
        {
        }

        /// <summary>
        /// A null directory array becomes empty, so loadScripts does nothing and returns false. A
        /// null, empty or whitespace file name falls back to the default change-log name text.
        /// </summary>
        internal ScriptConverter(
            ILazy<IMessageBoxServiceIde> messageBoxService, 
            ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory, 
            string[] scriptDirectories, 
            string scriptChangesFileName)
        {
            this.messageBoxService = messageBoxService;
            this.encryptionStrategyFactory = encryptionStrategyFactory;
            this.scriptDirectories = scriptDirectories ?? new string [] {};
            this.scriptChangesFileName = string.IsNullOrWhiteSpace(scriptChangesFileName) ? TextsIde.ScriptChangesFilename : scriptChangesFileName;
        }

        #region IConverter members

        /// <inheritdoc />
        public void Convert(ProjectConversionContext context)
        {
            // For example, a file path of C:\proj\app.proj gives C:\proj. The boolean result of
            // loadScripts is discarded.
            this.loadScripts(Path.GetDirectoryName(context.FilePath));
        }
        #endregion

        /// <summary>
        /// Built from the factory with the argument true on first access, then cached in
        /// encryptionStrategy for every later call.
        /// </summary>
        private ICSharpSerializationEncryptionStrategy EncryptionStrategy =>
            this.encryptionStrategy ?? (this.encryptionStrategy = this.encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true));

        /// <summary>
        /// Each rule set is handled on its own: declining the dialog skips only that set's saves.
        /// Scripts are reloaded for every set, so a set sees files already saved by an earlier one.
        /// Returns true if at least one set was saved.
        /// </summary>
        public bool loadScripts(string directory)
        {
            var changes = false;
            foreach (var dir in this.scriptDirectories)
            {
                // Materialized once because the rules are applied again for every script file.
                var scriptRules = ScriptRegexParser.DeserializeRules(dir).ToList();
                var outdatedScripts = this.checkDirectoryForOutdatedScripts(directory, scriptRules);
                if (!outdatedScripts.Any())
                {
                    continue;
                }

                // ToList matters because the rows are enumerated twice, by the log writer and by
                // the dialog; a lazy sequence would rebuild them each time.
                var scriptChangeInfos = this.createScriptChangeInfos(outdatedScripts).ToList();
                
                // The log is written before the question, so it records the changes even when the
                // user declines them.
                this.writeScriptChangesFile(scriptChangeInfos, directory);
                if (!this.displayQuestion(scriptChangeInfos))
                {
                    continue;
                }

                this.saveFile(outdatedScripts);
                changes = true;
            }

            return changes;
        }

        private bool displayQuestion(IEnumerable<ScriptConversionInfo> scriptChanges)
        {
            var dialog = new ScriptChangesDialogView(
                new ScriptChangesDialogViewModel
                {
                    Question = TextsIde.ScriptChangesAutoConvert,
                    InformationDescription = string.Format(TextsIde.ScriptChangesFound, this.scriptChangesFileName),
                    DialogTitle = TextsIde.ConvertingScripts,
                    ScriptChangeInfos = scriptChanges
                });

            // loadScripts treats a true result as consent to save the converted scripts.
            return this.messageBoxService.Value.ShowWpfDialog(dialog, true, true);
        }

        private void writeScriptChangesFile(IEnumerable<ScriptConversionInfo> scriptChange, string filePath)
        {
            // filePath holds the project directory, not a file.
            var scriptChangeFilePath = Path.Combine(filePath, this.scriptChangesFileName);
            // An existing log is appended to, so rows from several rule sets and runs accumulate,
            // one ToString line per row.
            if (File.Exists(scriptChangeFilePath))
            {
                File.AppendAllLines(scriptChangeFilePath, scriptChange.Select(x => x.ToString()));
            }
            else
            {
                File.WriteAllLines(scriptChangeFilePath, scriptChange.Select(x => x.ToString()));
            }
        }

        /// <summary>
        /// Yields one row per changed rule per script, so a script with three changed rules gives
        /// three rows with the same file name. Because this is an iterator, an unknown conversion
        /// type throws only when the rows are enumerated, which happens in loadScripts' ToList.
        /// </summary>
        private IEnumerable<ScriptConversionInfo> createScriptChangeInfos(IDictionary<string, ScriptConversionChange> scriptChanges)
        {
            foreach (var scriptChangeKey in scriptChanges)
            {
                foreach (var rule in scriptChangeKey.Value.ChangedRules)
                {
                    var scriptChangeInfo = new ScriptConversionInfo
                    {
                        Filename = Path.GetFileName(scriptChangeKey.Key)
                    };

                    switch (rule.ConversionType)
                    {
                        case ScriptConversionType.ReplaceExpression:
                            // The cast relies on ConversionType matching the rule's concrete
                            // class; a mismatch throws InvalidCastException.
                            var expressionConversionRule = (ExpressionConversionRule)rule;
                            scriptChangeInfo.Before = expressionConversionRule.NamespaceBefore;
                            scriptChangeInfo.After = expressionConversionRule.NamespaceAfter;
                            scriptChangeInfo.Comment = TextsIde.ScriptChangesTypeNameChanged;
                            break;
                        case ScriptConversionType.ReplaceType:
                            scriptChangeInfo = this.replaceNamespaceConversionInfo((NamespaceConversionRule)rule, scriptChangeInfo);
                            break;
                        case ScriptConversionType.ReplaceObsoleteUsing:
                            var usingConversionRule = (UsingConversionRule)rule;
                            scriptChangeInfo.Before = usingConversionRule.NamespaceBefore;
                            scriptChangeInfo.After = usingConversionRule.NamespaceAfter;
                            scriptChangeInfo.Comment = TextsIde.ScriptChangesNamespaceChanged;
                            break;
                        case ScriptConversionType.HintType:
                            // Hint rules produce no row; continue moves on to the next rule
                            // without reaching the yield.
                            continue;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    yield return scriptChangeInfo;
                }
            }
        }

        private ScriptConversionInfo replaceNamespaceConversionInfo(
            NamespaceConversionRule namespaceConversionRule,
            ScriptConversionInfo scriptChangeInfo)
        {
            scriptChangeInfo.Before = namespaceConversionRule.NamespaceBeforeAsConversionUnit;
            if (namespaceConversionRule.ConversionType == ScriptConversionType.HintType)
            {
                scriptChangeInfo.Comment = TextsIde.ScriptChangesHint;
                scriptChangeInfo.After = namespaceConversionRule.NamespaceAfterAsConversionUnit;
            }
            else
            {
                // Before A.B and after A.C gives the namespace-changed text; equal namespaces give
                // the type-name-changed text.
                scriptChangeInfo.Comment = namespaceConversionRule.NamespaceBefore != namespaceConversionRule.NamespaceAfter
                    ? TextsIde.ScriptChangesNamespaceChanged
                    : TextsIde.ScriptChangesTypeNameChanged;
            }
            return scriptChangeInfo;
        }

        private IDictionary<string, ScriptConversionChange> checkDirectoryForOutdatedScripts(string projectDirectory, IList<IScriptConversionRule> scriptConversionRules)
        {
            var scriptRuleInfos = new Dictionary<string, ScriptConversionChange>();
            foreach (var scriptFile in this.EncryptionStrategy.GetScriptsFromDirectory(projectDirectory))
            {
                // Loads the script through the strategy and applies every rule, keeping the
                // converted text and which rules were used.
                var scriptChange = ScriptRegexParser.ConvertScriptAndKeepModifyInfo(this.EncryptionStrategy.LoadScriptFile(scriptFile), scriptConversionRules);
                // Untouched scripts are left out, so an empty result makes loadScripts skip the
                // whole rule set.
                if (!scriptChange.AnyRuleUsedForRefactoring)
                {
                    continue;
                }

                // Dictionary.Add throws ArgumentException if the same path is listed twice.
                scriptRuleInfos.Add(scriptFile, scriptChange);
            }

            return scriptRuleInfos;
        }

        private void saveFile(IDictionary<string, ScriptConversionChange> scriptChanges)
        {
            foreach (var scriptKey in scriptChanges)
            {
                // Writes the converted text back to the script's original path through the
                // strategy.
                this.EncryptionStrategy.SaveScriptFile(scriptKey.Key, scriptKey.Value.ConvertedScript);
            }
        }
    }
}
