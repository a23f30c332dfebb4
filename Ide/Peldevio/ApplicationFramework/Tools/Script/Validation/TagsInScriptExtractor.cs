using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Script.Validation
{
    /// <summary>
    /// Extracts the tag and script names that the script refers to
    /// </summary>
    public class TagsInScriptExtractor : ITagsInScriptExtractor
    {
        private readonly ISet<string> allTagsFullName;
        private readonly ILazy<INameCreationService> nameCreationService;
        private readonly ILazy<IExpressionsService> expressionService;

        /// <summary>
        /// Constructs the extractor
        /// </summary>
        /// <param name="allTagsFullName">tag and script names in the process</param>
        public TagsInScriptExtractor(ISet<string> allTagsFullName)
            : this(allTagsFullName, ServiceContainerCF.GetServiceLazy<INameCreationService>(), ServiceContainerCF.GetServiceLazy<IExpressionsService>())
        {
        }

        /// <summary>
        /// Constructs the extractor
        /// </summary>
        /// <param name="allTagsFullName">tag and script names in the process</param>
        /// <param name="nameCreationService">the name creation service</param>
        /// <param name="expressionService">the expression service</param>
        public TagsInScriptExtractor(ISet<string> allTagsFullName, ILazy<INameCreationService> nameCreationService, ILazy<IExpressionsService> expressionService)
        {
            this.allTagsFullName = allTagsFullName;
            this.nameCreationService = nameCreationService;
            this.expressionService = expressionService;
        }

        /// <summary>
        /// Extracts the tags referred by the given script
        /// </summary>
        /// <param name="expressionName">Script Name</param>
        /// <returns>List of tags in scripts</returns>
        public IEnumerable<string> ExtractReferencedTags(string expressionName)
        {
            // SingleOrDefault throws if two expressions share the name; a missing name or a null
            // script yields nothing.
            var expression = expressionService.Value.Expressions.SingleOrDefault(e => e.Name.Equals(expressionName));
            if (expression == null || expression.Script == null)
            {
                yield break;
            }

            var script = expression.Script;
            // Text before the first "$tmp$" marker is skipped; each remaining piece starts where a
            // marked name begins.
            var splitText = script.Split(new[] { "$tmp$" }, StringSplitOptions.None).Skip(1);

            foreach (var word in splitText)
            {
                // The scan stops at the first character not valid at its position, or at the last
                // character, whichever comes first.
                for (var j = 0; j < word.Length; j++)
                {
                    var isValidCharacter = nameCreationService.Value.IsValidCharacter(word[j], j);
                    if (isValidCharacter && j != word.Length - 1)
                    {
                        continue;
                    }

                    // If the last character is valid the whole piece is used, otherwise the prefix
                    // before the stopping character. For piece "Tag1+2" with '+' invalid, the candidate
                    // is "__LTag1".
                    var substring = string.Concat("__L", isValidCharacter ? word : word.Substring(0, j));
                    // Only names present in the known set are returned; at most one name per
                    // piece.
                    if (!allTagsFullName.Contains(substring))
                    {
                        break;
                    }

                    yield return substring;
                    break;
                }
            }
        }
    }
}
