/*
 * Migrates the C# scripts in a project folder by applying rule files of type, namespace, using and
 * expression rewrites. Each rule file is a separate pass: its rules are parsed, every script
 * listed by the encryption strategy is loaded and matched, and the scripts that match are
 * collected by path. The matches are turned into readable before/after rows, added to a log file
 * in the project folder and shown in a dialog. New contents are saved back only when the user
 * accepts. The encryption strategy is resolved once, on first use, and reused for listing, loading
 * and saving.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Controls.Dialogs.ScriptChanges;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script;

using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.38.1800")]
    public class ScriptConverter : XmlConverter
    {
        /// <summary>
        /// Paths of the rule definition files; ConvertTerminal runs one pass per path, in array
        /// order, and reads Length, so the array must not be null.
        /// </summary>
        private readonly string[] _typeChangeFilePaths;
        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;
        private readonly ILazy<IEncryptionStrategyFactory> _encryptionStrategy;
        /// <summary>
        /// Stays null until EncryptionStrategyService is first read.
        /// </summary>
        private ICSharpSerializationEncryptionStrategy _encryptionStrategyService;

        private ICSharpSerializationEncryptionStrategy EncryptionStrategyService
        {
            // Asks the factory for the strategy on first access and caches it, so every later
            // list, load and save call uses the same instance.
            get => _encryptionStrategyService ??
                   (_encryptionStrategyService = _encryptionStrategy.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true));
        }

        /// <summary>
        ///  File for script changes
        /// </summary>
        protected virtual string ScriptChangesFileName => "AutomaticScriptChangesLog.txt";

        /// <summary>
        /// Protected, so only derived converters can build it; the dependencies are stored as given
        /// and resolved later.
        /// </summary>
        protected ScriptConverter(ILazy<IMessageBoxServiceIde> messageBoxService,
                                  ILazy<IEncryptionStrategyFactory> encryptionStrategy, string[] typeChangeFiles)
        {
            _messageBoxService = messageBoxService;
            _typeChangeFilePaths = typeChangeFiles;
            _encryptionStrategy = encryptionStrategy;
        }

        /// <summary>
        ///     Recursively goes down in the directory and parse every CSharp script in the folder
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns>true if folder is migrated successfully</returns>
        protected override bool ConvertTerminal(string folderPath)
        {
            // Stays false unless at least one pass finds changes that the user accepts. For
            // example, with two rule files where the first finds nothing and the second is
            // accepted, the method returns true.
            var successfullyConverted = false;

            for (var i = 0; i < _typeChangeFilePaths.Length; i++)
            {
                // Each pass re-reads its rule file and rescans the whole folder, so a later pass
                // sees scripts that an earlier accepted pass already saved.
                var scriptRules =
                    ScriptRegexParser.ParseScriptChangeDefinitions(_typeChangeFilePaths[i]).ToList();

                var scriptChanges = ParseScriptsInDir(folderPath, scriptRules);
                // No changes found - nothing to apply
                if (scriptChanges.Any() == false)
                {
                    continue;
                }

                // Additionally convert it in a readable format
                var scriptChange = ConvertToScriptConversionInfos(scriptChanges).ToList();

                // creates a file in the project directory with the log information
                WriteScriptChangesToFileAndAppendIfExists(scriptChange, folderPath);

                // Ask user what to do with the changes
                if (!ShowDialogWithScriptChanges(scriptChange))
                {
                    // A declined pass still leaves its rows in the log, because the log is written
                    // before the dialog opens.
                    continue;
                }

                // Apply Script changes
                ApplyScriptChanges(scriptChanges);

                successfullyConverted = true;
            }          

            return successfullyConverted;
        }

        /// <summary>
        ///     Opens up a Dialog with the script Changes
        /// </summary>
        protected virtual bool ShowDialogWithScriptChanges(IEnumerable<ScriptConversionInfo> readableListOfScriptChanges)
        {
            // The description includes the log file name so the user knows where the full list was
            // written.
            var viewModel = new ScriptChangesDialogViewModel
            {
                Question = TextsIde.ScriptChangesAutoConvert,
                InformationDescription = string.Format(TextsIde.ScriptChangesFound, ScriptChangesFileName),
                DialogTitle = TextsIde.ConvertingScripts,
                ScriptChangeInfos = readableListOfScriptChanges
            };
            var view = new ScriptChangesDialogView(viewModel);
            // The dialog result decides whether the changes are applied; the cast requires the
            // view to be a Window.
            return _messageBoxService.Value.ShowWpfDialog((Window)view, true, true);
        }

        private void WriteScriptChangesToFileAndAppendIfExists(IEnumerable<ScriptConversionInfo> listOfScriptChanges, string projectDir)
        {
            // The log sits at the project root, under the name from the overridable
            // ScriptChangesFileName.
            var filepath = Path.Combine(projectDir, ScriptChangesFileName);

            // An existing log is extended rather than replaced, so rows from every pass and from
            // earlier runs build up; each row is one line from ToString.
            if (File.Exists(filepath))
            {
                File.AppendAllLines(filepath, listOfScriptChanges.Select(x => x.ToString()));
            }
            else
            {
                File.WriteAllLines(filepath, listOfScriptChanges.Select(x => x.ToString()));

            }
        }

        /// <summary>
        ///     Converts the internal script representation into a more user readable value
        /// </summary>
        /// <param name="eligibleScriptChanges"></param>
        private IEnumerable<ScriptConversionInfo> ConvertToScriptConversionInfos(IDictionary<string, ScriptConversionChange> eligibleScriptChanges)
        {
            // Lazily yields one row per matched rule in each script, so a script with three
            // matched rules gives three rows with the same Filename.
            foreach (var changes in eligibleScriptChanges)
            {
                ScriptConversionInfo scriptInfo = null;
                foreach (var rules in changes.Value.ScriptRules)
                {
                    var scriptRuleType = rules.ScriptRuleType;
                    // A fresh info object per rule, so the yielded rows share no state.
                    scriptInfo = new ScriptConversionInfo
                    {
                        Filename = Path.GetFileName(changes.Key)
                    };

                    switch (scriptRuleType)
                    {
                        // ReplaceType and HintType both cast to NamespaceConversionRule, and the
                        // cast throws if a rule's object does not match its declared kind.
                        case ScriptConversionType.ReplaceType:
                        {
                            var nsRule = (NamespaceConversionRule)rules;
                            scriptInfo = ConvertNamespaceRuleToReadable(nsRule, scriptInfo);
                        }
                            break;
                        case ScriptConversionType.ReplaceObsoleteUsing:
                        {
                            var usingRule = (UsingConversionRule)rules;
                            scriptInfo.Before = usingRule.UsingBefore;
                            scriptInfo.Comment = TextsIde.ScriptChangesNamespaceChanged;
                            scriptInfo.After = usingRule.UsingAfter;
                        }
                            break;
                        case ScriptConversionType.HintType:
                        {
                            var nsRule = (NamespaceConversionRule)rules;
                            scriptInfo = ConvertNamespaceRuleToReadable(nsRule, scriptInfo);
                        }
                            break;
                        case ScriptConversionType.ReplaceExpression:
                        {
                            var expressionRule = (ExpressionConversionRule)rules;
                            scriptInfo.Comment = TextsIde.ScriptChangesTypeNameChanged;
                            scriptInfo.Before = expressionRule.ConversionBefore;
                            scriptInfo.After = expressionRule.ConversionAfter;
                        }
                            break;
                        default:
                            // This exception should normally never be thrown, as any errors concerning false types should be caught before 
                            throw new System.ArgumentOutOfRangeException();
                    }
                    // Because rows are yielded lazily, a cast failure or the
                    // ArgumentOutOfRangeException surfaces only when ToList in ConvertTerminal
                    // enumerates them.
                    yield return scriptInfo;
                }
            }
        }

        /// <summary>
        /// Fills in and returns the same instance that was passed in; no new object is made.
        /// </summary>
        private ScriptConversionInfo ConvertNamespaceRuleToReadable(NamespaceConversionRule scriptRule, ScriptConversionInfo scriptChanges)
        {
            scriptChanges.Before = scriptRule.NamespaceMatch;
            // Hint rules always get the hint text; otherwise the comment is type-name-changed when
            // the type names differ and namespace-changed when they are equal. For example,
            // TypeNameBefore "Foo" and TypeNameAfter "Bar" give type-name-changed.
            scriptChanges.Comment = scriptRule.ScriptRuleType == ScriptConversionType.HintType
                ? TextsIde.ScriptChangesHint
                : scriptRule.TypeNameBefore != scriptRule.TypeNameAfter
                    ? TextsIde.ScriptChangesTypeNameChanged
                    : TextsIde.ScriptChangesNamespaceChanged;
            scriptChanges.After = scriptRule.NamespaceReplacement;
            return scriptChanges;
        }

        /// <summary>
        ///     Parses all scripts in project folder and returns the changes needed
        /// </summary>
        /// <param name="folderPath">Root Folder Path of the project</param>
        /// <param name="typeChangeRuleSet">The rule which will parse for changes</param>
        /// <returns>A List of Changes of scripts</returns>
        private IDictionary<string, ScriptConversionChange> ParseScriptsInDir(string folderPath, IList<IScriptConversionRule> typeChangeRuleSet)
        {
            // Keyed by the script path from GetScriptsFromDirectory; Add throws if the same path
            // is listed twice.
            var scriptChanges = new Dictionary<string, ScriptConversionChange>();
            foreach (var script in EncryptionStrategyService.GetScriptsFromDirectory(folderPath))
            {
                // The content is loaded through the strategy before it is matched, so the parser
                // works on the text that LoadScriptFile returns.
                var scriptChange = ScriptRegexParser.ParseTypeScript(EncryptionStrategyService.LoadScriptFile(script), typeChangeRuleSet);
                // Scripts without matches are left out, so an empty dictionary tells
                // ConvertTerminal there is nothing to do in this pass.
                if (scriptChange.HasScriptChanges == false)
                {
                    continue;
                }
                scriptChanges.Add(script, scriptChange);
            }
            return scriptChanges;
        }

        /// <summary>
        ///     The actual change operation
        /// </summary>
        /// <param name="scriptChanges"></param>
        private void ApplyScriptChanges(IDictionary<string, ScriptConversionChange> scriptChanges)
        {
            foreach (var scriptChange in scriptChanges)
            {
                // Saves the whole new content computed during the scan; files are not re-read, so
                // any edits made after the scan would be overwritten.
                EncryptionStrategyService.SaveScriptFile(scriptChange.Key, scriptChange.Value
                    .NewScriptContents); 
            }
        }
    }
}
