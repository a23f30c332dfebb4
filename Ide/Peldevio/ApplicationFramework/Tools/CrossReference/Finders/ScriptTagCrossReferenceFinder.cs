/*
 * Finds the tag names used in a scriptable designer's script and adds one cross-reference item per
 * tag, keyed by the script header file name. The script path is built from the project folder and
 * the header file name, then loaded through the C# encryption strategy. Scripts whose header name
 * starts with the tags file base are scanned for bracketed quoted names that must also exist as
 * global tags. All other scripts are scanned for TAGS.-prefixed identifiers.
 * GetAllTagNamesFromContent is also reused by the expressions finder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Script;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class ScriptTagCrossReferenceFinder : ScriptTagCrossReferenceFinderBase
    {
        /// <summary>
        /// Group 1 is the start of the text or one non-word character, so "MYTAGS.Pump1" does not
        /// match while "TAGS.Pump1" and " TAGS.Pump1" do. Group 3 needs a letter followed by at
        /// least one more word character or dot.
        /// </summary>
        private static readonly Regex scriptTagRegex = new Regex(@"(^|[^\w])(TAGS)\.([a-zA-Z][\w\.]+)", RegexOptions.Compiled);
        /// <summary>
        /// Captures the text between an opening [" or [' and the next "], non-greedily. For
        /// example, Tags["Pump1"] yields Pump1. A name opened with a single quote must still close
        /// with a double quote.
        /// </summary>
        private static readonly Regex tagNameRegex = new Regex(@"(?:\[[""'])(.+?)(?:""\])", RegexOptions.Compiled);
        private readonly IProjectManager projectManager;
        private readonly IOpcClientServiceIde opcClientService;
        private readonly ICSharpSerializationEncryptionStrategy encryptionStrategy;
        public override string CategoryName { get { return CrossReferenceTypes.Script.ToString(); } }

        public ScriptTagCrossReferenceFinder()
            : this(ServiceContainerCF.GetService<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(),
                ServiceContainerCF.GetService<IOpcClientServiceIde>())
        {
        }

        internal ScriptTagCrossReferenceFinder(IProjectManager projectManager, ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory, IOpcClientServiceIde opcClientService)
        {
            this.projectManager = projectManager;
            // The lazy factory is forced here, so the encryption strategy is resolved once per
            // finder instance.
            encryptionStrategy = encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true);
            this.opcClientService = opcClientService;
        }

        private ICSharpSerializationEncryptionStrategy EncryptionStrategy { get { return this.encryptionStrategy; } }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            if (!IsTargetScriptableDesigner(target)) return;
            var scriptFileHeaderFileName = ScriptFileHelper.GetScriptFileHeaderFileName(target);
            var scriptFilePath = Path.Combine(this.projectManager.Project.FolderPath, scriptFileHeaderFileName);
            // Chooses the scan route: a header name beginning with the tags file base uses the
            // bracket regex with the global-tag filter.
            var useTagFilterRegex = scriptFileHeaderFileName.StartsWith(ScriptFileHelper.TagsFileNameBase);

            // A designer without a saved script produces no references.
            if (!EncryptionStrategy.DoesScriptExist(scriptFilePath)) return;

            var allTagReferences = GetAllTagNamesFromScriptDocument(scriptFilePath, useTagFilterRegex);
            foreach (var tagReferences in allTagReferences)
            {
                AddScriptReferenceToContainer(storageContainer, scriptFileHeaderFileName, tagReferences);
            }
        }

        public IEnumerable<string> GetAllTagNamesFromScriptContentInTagsScript(string scriptContent)
        {
            var allTagNamesMatches = tagNameRegex.Matches(scriptContent).Cast<Match>();
            // The comparison is ordinal, so a name in the script must match a global tag's name
            // case for case.
            var allValidTagNames = new HashSet<string>(allTagNamesMatches.Select(q=> q.Groups[1].Value), StringComparer.Ordinal);
            // Only names that are also global tag names survive, and each comes back with a
            // "TAGS." prefix so both routes yield the same form. The order follows the global tag
            // list, not the script.
            var fromAllDataPointsSetValidMatches = ((IOpcClientServiceCF)opcClientService).GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.All)
                        .Select(x => x.Name).Where(allValidTagNames.Contains).Select(q=>"TAGS."+q);
            return fromAllDataPointsSetValidMatches.ToArray();
        }
        /// <summary>
        /// The "TAGS." prefix is kept in the result. Example: "x = TAGS.Pump1 + TAGS.Pump1;" yields
        /// the single entry "TAGS.Pump1".
        /// </summary>
        public IEnumerable<string> GetAllTagNamesFromContent(string scriptContent)
        {
            var allTagNamesMatches = scriptTagRegex.Matches(scriptContent).Cast<Match>();
            // Duplicates are removed before validation, so each distinct match is checked once.
            // The character before "TAGS." that the first group matches is not part of the name.
            // After "TAGS." is stripped, a dotted path such as "Tank1.Level" is not a single
            // identifier and is dropped.
            return allTagNamesMatches.Select(q => q.Value.Substring(q.Groups[1].Length)).Distinct().ToArray().Where(IsValidIdentifier).ToArray();
        }

        /// <summary>
        /// relatedToTagsScript selects the bracket and global-tag route; otherwise the TAGS.
        /// identifier scan runs over the loaded content.
        /// </summary>
        private IEnumerable<string> GetAllTagNamesFromScriptDocument(string scriptFilePath, bool relatedToTagsScript)
        {
            var scriptContent = encryptionStrategy.LoadScriptFile(scriptFilePath);
            if (!relatedToTagsScript)
                return GetAllTagNamesFromContent(scriptContent);
            else
                return GetAllTagNamesFromScriptContentInTagsScript(scriptContent);
        }
    }
}
