/*
 * Finds global data tags whose read expressions depend on themselves, directly or through other
 * tags, and reports each one as a compiler error. Validate resets all working state, loads the
 * tags from the OPC client, and builds a map from each tag to the tags its expression references.
 * It then searches that map for a path from each tag back to itself. The map is built recursively
 * before the search runs, so that order must be kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.Script.Validation;

namespace Peldevio.ApplicationFramework.Tools.Expressions.Validation
{
    /// <summary>
    /// Report cyclic expressions.
    /// </summary>
    [Export(typeof(Core.Api.ProjectValidation.IProjectValidator))]
    internal sealed partial class CyclicExpressionProjectValidator : ProjectValidatorBase
    {
        private HashSet<string> _products;
        private IGlobalDataItem[] _dataItems;
        /// <summary>
        /// Cache from expression text to its referenced tags, so identical expressions are parsed
        /// once per Validate.
        /// </summary>
        private IDictionary<string, IList<string>> _uniqueReference;
        /// <summary>
        /// Tag name to the distinct tags its read expression directly references; tags with an
        /// empty expression get no entry.
        /// </summary>
        private IDictionary<string, IList<string>> _cyclicReferenceCheck;
        private ITagsInScriptExtractor _trimmingExtractor;
        private readonly ITagsInScriptExtractor _suppliedExtractor;
        private readonly ILazy<IOpcClientServiceIde> _opcClient;

        /// <summary>
        /// Resolves the OPC client lazily from the service container; its value is first read in
        /// Validate.
        /// </summary>
        public CyclicExpressionProjectValidator()
            : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>())
        {
        }

        public CyclicExpressionProjectValidator(ILazy<IOpcClientServiceIde> ua)
        {
            _opcClient = ua;
        }

        public CyclicExpressionProjectValidator(ILazy<IOpcClientServiceIde> ua, ITagsInScriptExtractor te)
        {
            _opcClient = ua;
            _suppliedExtractor = te;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            _uniqueReference = new Dictionary<string, IList<string>>();
            _cyclicReferenceCheck = new Dictionary<string, IList<string>>();
            // Materialized once, because later lookups enumerate these tags repeatedly.
            _dataItems = GetDataExpressionGlobalTags().ToArray();

            _products = new HashSet<string>(_dataItems.Select(x => x.FullName));

            // A supplied extractor is kept as it is; a default one is built on every Validate,
            // from the current tag names.
            _trimmingExtractor = _suppliedExtractor ?? new TagsInScriptExtractor(_products);
            ValidateReadExpression(_dataItems);
            // Returns true only when no cycle was reported.
            return ReportCyclicExpressions() == false;
        }

        private void ValidateReadExpression(IEnumerable<IGlobalDataItem> dataItems)
        {
            // Skipping tags already in the map stops the recursion on cycles such as A→B→A, since
            // each tag is visited once.
            foreach (var dataItem in dataItems.Where(dataItem => !string.IsNullOrEmpty(dataItem.ReadExpression) && !_cyclicReferenceCheck.ContainsKey(dataItem.FullName)))
            {
                // The entry is added before recursing, so a cycle back to this tag finds it and
                // stops.
                _cyclicReferenceCheck.Add(dataItem.FullName, new List<string>());

                if (_uniqueReference.ContainsKey(dataItem.ReadExpression) == false)
                {
                    var referenceTagList = _trimmingExtractor.ExtractReferencedTags(dataItem.ReadExpression).ToList();
                    _uniqueReference.Add(dataItem.ReadExpression, referenceTagList);
                }

                var uniqueReferenceTags = _uniqueReference[dataItem.ReadExpression];
                var nextTagList = _cyclicReferenceCheck[dataItem.FullName];

                // The list was just created empty, so this yields the distinct referenced names.
                var nextLevelDataItems = uniqueReferenceTags.Except(nextTagList).ToArray();

                // Referenced names that are not global data tags produce no item and so are not
                // followed.
                var nextDataItemList = _dataItems.Where(x => nextLevelDataItems.Any(y => y == x.FullName));

                nextTagList.AddRange(nextLevelDataItems);

                // Builds entries for the referenced tags, depth first.
                ValidateReadExpression(nextDataItemList);
            }
        }

        private bool ReportCyclicExpressions()
        {
            bool result = false;
            string currentExpression=null;
            foreach (var dataItem in _cyclicReferenceCheck)
            {
                // Each tag is checked separately, so every tag on a cycle is reported: with A→B
                // and B→A, both A and B get an error.
                if (CyclicExpressionDetected(dataItem.Key, new List<string>(), dataItem.Key))
                {
                    result = true;
                    currentExpression = _dataItems.Single(x => x.FullName == dataItem.Key).ReadExpression ;
                    ErrorListService.AddNewCompilerError(TextsIde.OutputCyclicDependencies_Tag_0_Expression_1.CurrentCultureFormat(dataItem.Key,currentExpression), false);
                }
            }

            return result;
        }

        /// <summary>
        /// Depth-first search for a path from dataItemName back to lastLoop, the tag being checked.
        /// excludeList is shared across the whole search, so each tag is expanded at most once.
        /// </summary>
        private bool CyclicExpressionDetected(string dataItemName, IList<string> excludeList, string lastLoop)
        {
            if (_cyclicReferenceCheck.ContainsKey(dataItemName))
            {
                var linkedList = _cyclicReferenceCheck[dataItemName];
                // Trace for A→B, B→A, starting at A: the list is [B], which does not contain A, so
                // B is excluded and searched; its list [A] contains A, so the method returns true.
                var checkList = linkedList.Where(x => !excludeList.Contains(x)).ToArray();
                if (checkList.Contains(lastLoop)) return true;
                excludeList.AddRange(checkList);

                return checkList.Any(x => CyclicExpressionDetected(x, excludeList, lastLoop));
            }

            // Tags without a map entry, such as those with no read expression, end the path.
            return false;
        }

        private IEnumerable<IGlobalDataItem> GetDataExpressionGlobalTags()
        {
            return _opcClient.Value.GlobalController.GetAllTags<IGlobalDataItem>();
        }
    }
}
