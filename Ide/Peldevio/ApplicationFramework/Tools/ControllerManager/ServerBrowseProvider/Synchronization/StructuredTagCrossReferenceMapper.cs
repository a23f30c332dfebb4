/*
 * Keeps formula and text cross-references pointing at the right structured tag after the set of
 * controller tags changes. CreateCrossreferenceLookup is called first. It takes a snapshot of each
 * reference, keyed by its source's address descriptor, its controller name and one segment of its
 * source name. RemapCrossReferences later takes that snapshot and builds an address-to-tag-path
 * mapping from the current global structured tags. It rebinds each reference whose resolved path
 * differs from its stored source name. When an address has no direct mapping,
 * FindAddressDescriptorMatchPathRootExcluded matches on controller name and unique identifier
 * instead, then chooses among the candidates by trailing path and dot depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider.Synchronization
{
    public class StructuredTagCrossReferenceMapper
    {
        /// <summary>
        /// Used only to build the address path mapping; the source names parsed in this class are
        /// split on a hard-coded '.' instead.
        /// </summary>
        private readonly char mSeparatorToken;

        private readonly ICrossReferenceService mCrossReferenceService;
        private readonly IGlobalReferenceService mGlobalReferenceService;
        private readonly IStructuredTagService mStructuredTagService;
        private readonly ICrossReferenceRebinderService mCrossReferenceRebinderService;
        private readonly IStructuredTypeService mStructuredTypeService;

        /// <summary>
        /// Pulls all five services from ServiceContainerCF, so they must be registered before this
        /// constructor runs.
        /// </summary>
        public StructuredTagCrossReferenceMapper(char seperatorToken)
            : this(
                seperatorToken,
                ServiceContainerCF.GetService<ICrossReferenceService>(),
                ServiceContainerCF.GetService<IGlobalReferenceService>(),
                ServiceContainerCF.GetService<IStructuredTagService>(),
                ServiceContainerCF.GetService<ICrossReferenceRebinderService>(),
                ServiceContainerCF.GetService<IStructuredTypeService>())
        {
        }

        /// <summary>
        /// Creates the <see cref="StructuredTagCrossReferenceMapper"/>.
        /// </summary>
        /// <param name="seperatorToken">File path seperator to token to use.</param>
        /// <param name="crossReferenceService">Cross-reference service.</param>
        /// <param name="globalReferenceService">Global reference service.</param>
        /// <param name="structuredTagService">Structured tag service.</param>
        /// <param name="crossReferenceRebinderService">Cross-reference rebinder service.</param>
        /// <param name="structuredTypeService">Structured type service.</param>
        public StructuredTagCrossReferenceMapper(
            char seperatorToken,
            ICrossReferenceService crossReferenceService,
            IGlobalReferenceService globalReferenceService,
            IStructuredTagService structuredTagService,
            ICrossReferenceRebinderService crossReferenceRebinderService,
            IStructuredTypeService structuredTypeService)
        {
            mSeparatorToken = seperatorToken;
            mCrossReferenceService = crossReferenceService;
            mGlobalReferenceService = globalReferenceService;
            mStructuredTagService = structuredTagService;
            mCrossReferenceRebinderService = crossReferenceRebinderService;
            mStructuredTypeService = structuredTypeService;
        }

        public Dictionary<IxAddressDescriptor, ICrossReferenceItem> CreateCrossreferenceLookup()
        {
            Dictionary<IxAddressDescriptor, ICrossReferenceItem> result = new Dictionary<IxAddressDescriptor, ICrossReferenceItem>();

            // Only Formula and Text references are collected, so references of any other type are
            // never remapped.
            IEnumerable<ICrossReferenceItem> crossReferenceItems = mCrossReferenceService.GetReferences<ICrossReferenceItem>
                (CrossReferenceTypes.Formula.ToString(),   // Rebind math formulas
                 CrossReferenceTypes.Text.ToString()); // Rebind any type of text property

            foreach (ICrossReferenceItem referenceItem in crossReferenceItems)
            {
                // A reference is left out of the lookup when its source no longer resolves to an
                // IAddressDescripted object or yields no controller name.
                IAddressDescripted source = mGlobalReferenceService.GetObject<IAddressDescripted>(referenceItem.SourceFullName);

                if (source != null)
                {
                    string controllerName;
                    if (GetControllerName(source, out controllerName))
                    {
                        // The key combines the source's address descriptor, its controller name
                        // and one segment of the source name; for example, "@Tank.Level.Value"
                        // contributes "Level".
                        IxExtendedAddressDescriptor addressDescriptor =
                            new IxExtendedAddressDescriptor(
                                source.AddressDescriptor,
                                controllerName,
                                GetLeafInstanceName(referenceItem.SourceFullName));

                        // When two references produce equal keys, the first one enumerated is kept
                        // and later ones are dropped, so at most one reference per key is
                        // remapped.
                        if (!result.ContainsKey(addressDescriptor))
                        {
                            result.Add(addressDescriptor, referenceItem);
                        }
                    }
                }
            }
            return result;
        }

        private string GetLeafInstanceName(string fullName)
        {
            int partIndex = 0;
            string[] parts = fullName.Split('.'); // Global Application Namespace
            if (fullName.StartsWith("@"))
            {
                partIndex = 1;
            }
            return parts[partIndex];
        }

        public void RemapCrossReferences(Dictionary<IxAddressDescriptor, ICrossReferenceItem> previousCrossreferenceLookup)
        {
            // Short-circuit if no entries to rebind
            if (previousCrossreferenceLookup.Count == 0) return;

            // Candidate tags are read from the global controller when this method is called, so
            // the mapping reflects the current tag set rather than the one present when the lookup
            // was built.
            IEnumerable<IStructuredTagInstance> controllers =
                ServiceContainerCF.GetService<IOpcClientServiceIde>()
                                  .GlobalController
                                  .GlobalStructuredTags
                                  .OfType<IStructuredTagInstance>();

            IAddressToTagInstancePathMapping mapping = mStructuredTagService.GetAddressPathMapping(controllers, mSeparatorToken);

            foreach (var addressCrossReferenceMap in previousCrossreferenceLookup)
            {
                bool rootIncluded = true;
                string tagInstancePath;

                // A direct hit on the full key is used as is. Otherwise the fallback both searches
                // for a path and reports whether one was found, and it leaves tagInstancePath
                // empty when it fails.
                if (mapping.HasMapping(addressCrossReferenceMap.Key))
                {
                    rootIncluded = true;
                    tagInstancePath = mapping.GetTagInstancePath(addressCrossReferenceMap.Key);
                }
                else
                {
                    rootIncluded = FindAddressDescriptorMatchPathRootExcluded(mapping, addressCrossReferenceMap, out tagInstancePath);
                }

                // Prefixing "@" puts the path in the same form as SourceFullName for the
                // comparison below. A failed fallback yields just "@", which the rootIncluded
                // check then skips.
                tagInstancePath = "@" + tagInstancePath;

                if (rootIncluded)
                {
                    // Unchanged paths are skipped, so no rebind happens while the reference
                    // already names the resolved tag path.
                    if (tagInstancePath != addressCrossReferenceMap.Value.SourceFullName)
                    {
                        // The target object is resolved from TargetFullName and handed to the Text
                        // rebinder, which is requested for every entry, including those collected
                        // as Formula references. Both the new path and the old source name are
                        // passed.
                        var item = mGlobalReferenceService.GetObject<object>(addressCrossReferenceMap.Value.TargetFullName);

                        mCrossReferenceRebinderService.GetRebinder(addressCrossReferenceMap.Value, CrossReferenceTypes.Text.ToString())
                                                      .Rebind(item, addressCrossReferenceMap.Value, tagInstancePath, addressCrossReferenceMap.Value.SourceFullName);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the tag path for an address by controller name and unique identifier. Returns
        /// false when nothing matches, or when several paths match and none ends with the source path.
        /// </summary>
        public static bool FindAddressDescriptorMatchPathRootExcluded(
            IAddressToTagInstancePathMapping addressPathMapping,
            KeyValuePair<IxAddressDescriptor, ICrossReferenceItem> addressCrossReferenceMap,
            out string addressPath)
        {
            // Candidates are the mapped paths whose descriptor shares the key's controller name
            // and unique identifier; the rest of the descriptor is ignored.
            string[] matchPaths = addressPathMapping.GetTagInstancePaths(
                addressDescriptor =>
                    (addressDescriptor.ControllerName == addressCrossReferenceMap.Key.ControllerName) &&
                    (addressDescriptor.AddressDescriptor.UniqueIdentifier == addressCrossReferenceMap.Key.AddressDescriptor.UniqueIdentifier)).ToArray();

            addressPath = string.Empty;
            if (matchPaths.Length == 0)
            {
                return false;
            }

            string sourcePath = addressCrossReferenceMap.Value.SourceFullName;
            // Depth is the dot count of the full source name, minus one under the structured tags
            // root. It stays fixed while sourcePath is trimmed below.
            int sourcePathDepth = GetPathDepth(sourcePath, '.'); // Global Application Namespace

            // Determine if there is an exact match down to the leaf
            if (matchPaths.Length == 1)
            {
                // Aggregate on a single element returns that element without calling the selector,
                // so the sole candidate is returned whatever its depth.
                addressPath = matchPaths.Aggregate((a, b) => MatchLongestTrailingPath(a, b, sourcePathDepth, '.'));
                return true;
            }

            // Match the reference path with one of the multiple matched paths
            while (!string.IsNullOrEmpty(sourcePath))
            {
                // Each pass drops the leading segment of sourcePath. For example,
                // "@Tank.Level.Value" is tried as is, then as "Level.Value", then as "Value", so
                // longer and more specific suffixes are tried first.
                string[] exactFitPaths = matchPaths.Where(path => path.EndsWith(sourcePath)).ToArray();

                // The selector passes the newer candidate first, so on equal depth distance the
                // earlier candidate wins. Example with depth 2: candidates "A.B.C" (distance 0)
                // then "X.A.B.C" (distance 1) give "A.B.C".
                if (exactFitPaths.Any())
                {
                    // Matched to multiple paths, return what is believed to be the longest match
                    var result = exactFitPaths.Aggregate((a, b) => MatchLongestTrailingPath(b, a, sourcePathDepth, '.'));
                    addressPath = result;
                    return true;
                }

                int firstDelim = sourcePath.IndexOf('.'); // Global Application Namespace
                if (firstDelim == -1)
                {
                    // Reached once the last segment has no matching candidate, so the method
                    // returns false with addressPath still empty.
                    break;
                }

                sourcePath = sourcePath.Substring(firstDelim + 1);
            }

            return false;
        }

        /// <summary>
        /// Example: a path that starts with the structured tags root and contains three dots has
        /// depth 2.
        /// </summary>
        private static int GetPathDepth(string path, char delimiter)
        {
            int depth;
            depth = path.Count(c => c == delimiter);

            // Correct structured tags
            if (path.StartsWith(SyncConstants.StructuredTagsRoot))
            {
                depth--;
            }

            return depth;
        }

        private static string MatchLongestTrailingPath(string path1, string path2, int sourcePathDepth, char delimiter)
        {
            // Returns whichever path's dot count is closer to sourcePathDepth; on a tie, path2 is
            // returned.
            return MatchClosestPath(path1, sourcePathDepth, delimiter) >= MatchClosestPath(path2, sourcePathDepth, delimiter) ? path2 : path1;
        }

        private static int MatchClosestPath(string path, int sourcePathDepth, char delimiter)
        {
            // Distance is the absolute difference between the path's raw dot count and
            // sourcePathDepth; the root correction from GetPathDepth is not applied to the
            // candidate here.
            return Math.Abs(path.Count(c => c == delimiter) - sourcePathDepth);
        }

        /// <summary>
        /// Returns false when no non-empty controller name is found, which keeps the reference out
        /// of the lookup.
        /// </summary>
        private bool GetControllerName(IAddressDescripted mapping, out string controllerName)
        {
            controllerName = null;

            var globalData = mapping as IGlobalDataItemMapping;
            if (globalData != null)
            {
                // Only the first sub item is consulted, so names on later sub items are ignored
                // even when the first one has none.
                IExtendedBindingList<IGlobalDataSubItem> subItems = globalData.GlobalDataSubItems;
                // Uses the first key of the first sub item's data item names. No name is found if
                // either collection is empty.
                controllerName = subItems.Select(item => item.DataItemNames.Select(name => name.Key).FirstOrDefault()).FirstOrDefault();
            }
            else
            {
                // When the object implements both interfaces, the structured type's controller
                // name from the second check replaces the instance's own.
                var structuredTagInstance = mapping as IStructuredTagInstance;
                if (structuredTagInstance != null)
                {
                    controllerName = structuredTagInstance.ControllerName;
                }

                var structuredTagInstanceMapping = mapping as IStructuredTagInstanceMapping;
                if (structuredTagInstanceMapping != null)
                {
                    controllerName = mStructuredTypeService.GetType(structuredTagInstanceMapping.TypeName).ControllerName;
                }
            }

            return string.IsNullOrEmpty(controllerName) == false;
        }
    }
}
