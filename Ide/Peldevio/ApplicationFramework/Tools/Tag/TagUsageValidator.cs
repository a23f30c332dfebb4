/*
 * Scans the script text of project items for compound assignments such as += applied to the Value
 * of IEC tags, and reports each kind found as a warning in the error list. Validate collects the
 * tag names once from cross-references, walks each category's items and hands every non-empty
 * script to FindTagUsage. FindTagUsage matches each tag with a regex and fills counts and
 * positions that ReportTags then turns into warnings. The _tagFrequency dictionary is shared
 * between those two calls and rebuilt for each script, so they must run in that order for every
 * script.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Api.CrossReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Tag
{
    [Export(typeof(IProjectValidator))]
    internal sealed class TagUsageValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Matches an escaped tag name followed by .Value, optional whitespace and one of +=, -=,
        /// *= or /=, and group 1 captures the operator, so "Pump1.Value\n  += 2" yields "+=".
        /// </summary>
        private const string TagUsageFormat = @"{0}\.Value[ \r\n\t]*(\+=|-=|\*=|\/=)";
        private readonly IProjectManager _projectManager = null;
        private readonly ILazy<ICrossReferenceQueryService> _crossReferenceQueryService = null;
        private readonly ILazy<IErrorListService> _errorListService = null;
        /// <summary>
        /// Holds the match counts for the script currently being scanned and is replaced on each
        /// FindTagUsage call.
        /// </summary>
        private Dictionary<string, int> _tagFrequency = null;

        public TagUsageValidator()
            : this(
                ServiceContainerCF.GetService<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<ICrossReferenceQueryService>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>())
        {
        }

        /// <summary>
        /// The error list service is kept in this class's own field and used by ReportTags to add
        /// warnings.
        /// </summary>
        public TagUsageValidator(IProjectManager projectManager, ILazy<ICrossReferenceQueryService> crossReferenceQueryService, ILazy<IErrorListService> errorListService)
        {
            _projectManager = projectManager;
            _crossReferenceQueryService = crossReferenceQueryService;
            _errorListService = errorListService;
        }

        public override bool Validate()
        {
            var tagBrowseNames = GetIecTagBrowseNames();
            var children = _projectManager.Project.ProjectItems;
            foreach (var category in children)
            {
                var items = category.ProjectItems;
                foreach (var item in items)
                {
                    var sourceItem = item as IScriptOwner;
                    if (sourceItem == null)
                    {
                        continue;
                    }
                    var scriptText = sourceItem.ScriptText;
                    if (string.IsNullOrEmpty(scriptText))
                    {
                        continue;
                    }
                    FindTagUsage(sourceItem.ScriptFile, scriptText, tagBrowseNames);
                }
            }
            // Findings are added only as warnings, so validation passes whatever is found.
            return true;
        }

        private void FindTagUsage(string scriptFile, string sourceText, IEnumerable<string> tagBrowseNames)
        {
            // Keys are the operator text from group 1, and usagePosition gets exactly one entry
            // per new key, holding the index of that key's first match, which keeps the two
            // collections in step for ReportTags.
            _tagFrequency = new Dictionary<string, int>();
            List<int> usagePosition = new List<int>();
            foreach (string tag in tagBrowseNames)
            {
                var regex = new Regex(string.Format(TagUsageFormat, Regex.Escape(tag)));
                foreach (Match m in regex.Matches(sourceText))
                {
                    var tagMatch = m.Groups[1].Value.ToString();
                    if (_tagFrequency.ContainsKey(tagMatch))
                    {
                        _tagFrequency[tagMatch] = _tagFrequency[tagMatch] + 1;
                    }
                    else
                    {
                        _tagFrequency[tagMatch] = 1;
                        usagePosition.Add(m.Index);
                    }
                }
            }
            ReportTags(scriptFile, sourceText, usagePosition);
        }

        private void ReportTags(string scriptFile, string sourceText, List<int> usagePosition)
        {
            // Pairs the i-th dictionary entry with the i-th recorded position, so each warning
            // points at the line where its key was first matched and carries its total count.
            for (int i = 0; i < _tagFrequency.Count; i++)
            {
                var item = _tagFrequency.ElementAt(i);
                _errorListService.Value.Add(new CompilerError()
                {
                    ErrorText = string.Format(TextsIde.UsingMethodIsOboslete, item.Key, "Value", item.Value),
                    FileName = scriptFile,
                    Line = GetLineNumber(sourceText, usagePosition[i]),                    
                    IsWarning = true
                });
            }
        }

        private HashSet<string> GetIecTagBrowseNames()
        {
            const string IoTagPrefix = "IO";
            // Keeps cross-reference sources whose full name starts with IO and removes each
            // occurrence of IO to get the name used in scripts, so "IOPump1" becomes "Pump1"; the
            // set drops duplicate names.
            return new HashSet<string>(_crossReferenceQueryService.Value
                .GetReferences<ICrossReferenceItem>(CrossReferenceTypes.IecTag.ToString())
                .Where(x => !string.IsNullOrEmpty(x.SourceFullName) && x.SourceFullName.StartsWith(IoTagPrefix))
                .Select(x => x.SourceFullName.Replace(IoTagPrefix, string.Empty)));
        }

        private static int GetLineNumber(string sourceText, int index)
        {
            // Counts the newline-separated segments before index to get a 1-based line: index 0
            // gives 1, and index 7 in "a = 1;\nb" gives 2.
            return sourceText.Substring(0, index).Split('\n').Length;
        }
    }
}
