/*
 * Walks runtime tags to list dotted paths and to flatten structured tags into their plain data
 * items. GetAllPaths splits the tags by IsStructured. Structured roots go through
 * GetStructuredTagPaths, which recurses through nested structures, and plain tags go through the
 * base class's name mapping. The structured paths come first in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Utilities
{
    public class RuntimeTagTraverser : TagTraverserBase
    {
        public override IEnumerable<string> GetAllPaths(ITag[] tags)
        {

            var structured = GetStructuredTagPaths(
                "",
                tags.Where(a => a.IsStructured).Cast<IStructuredTypeRootComponent>());

            var noStructured = GetDataItemFullPath(tags.Where(a => !a.IsStructured).Cast<IGlobalDataItem>());

            return structured.Concat(noStructured);

        }

        public override IEnumerable<IGlobalDataItemBase> GetFlattenedDataItems(IEnumerable<ITag> tags)
        {
            var dataItems = new List<IGlobalDataItemBase>();
            foreach (var guiTag in tags)
            {
                // Plain tags are cast straight to IGlobalDataItemBase, while structured ones
                // recurse into their Members. Nesting of any depth therefore ends up as one flat
                // list in member order.
                if (!guiTag.IsStructured)
                {
                    dataItems.Add((IGlobalDataItemBase)guiTag);
                }
                else
                {
                    var item = (IStructuredTypeRootComponent)guiTag;
                    dataItems.AddRange(GetFlattenedDataItems(item.Members));
                }
            }
            return dataItems;
        }
        #region Privates

        private IEnumerable<string> GetStructuredTagPaths(string refName, IEnumerable<IStructuredTypeRootComponent> tags)
        {

            var paths = Enumerable.Empty<string>();

            foreach (var structure in tags)
            {

                var subpaths = GetStructuredTagPaths(
                    structure.Name.AddPrefix(refName, "."),
                    structure.Members.OfType<IStructuredTypeRootComponent>());

                // Only non-structured members are passed in, so each item returned is a direct
                // member of this structure.
                var noStructured = GetFlattenedDataItems(structure.Members.Where(a => !a.IsStructured))
                    .Select(a => GetStructurePath(refName, structure, a));

                // For each structure, refName itself (the prefix passed in) is emitted ahead of
                // that structure's nested paths and member paths.
                paths = paths.Concat(new[] { refName }).Concat(subpaths.Concat(noStructured));

            }

            return paths;
        }

        private static string GetStructurePath(string refName, IStructuredTypeRootComponent structure, IGlobalDataItemBase tag)
        {
            // Joins refName, the structure name and the item name with the '.' separator through
            // AddPrefix.
            var structurePath = structure.Name.AddPrefix(refName, ".");
            return tag.Name.AddPrefix(structurePath, ".");
        }

        #endregion

    }

}
