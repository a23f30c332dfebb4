/*
 * A MEF export provider that serves exports from a dictionary mapping a type to its export
 * definition, which subclasses fill. Each matching definition becomes an Export whose value is
 * created through the key type's parameterless constructor, only when the value is requested.
 * Subclasses call NotifyExportsChanged after changing the dictionary, so composition learns of
 * added and removed definitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
    public class CustomExportProvider : ExportProvider
    {
        protected readonly Dictionary<Type, ExportDefinition> m_ExportDefinitions;

        public CustomExportProvider ()
        {
            this.m_ExportDefinitions = new Dictionary<Type, ExportDefinition>();
        }

        protected override IEnumerable<Export> GetExportsCore(
            ImportDefinition importDefinition,
            AtomicComposition atomicComposition)
        {
            IList<Export> exportList = (IList<Export>) new List<Export>();
            // The import's constraint expression is compiled once per query and then tested
            // against each stored definition.
            System.Func<ExportDefinition, bool> isMatch = importDefinition.Constraint.Compile();
            IEnumerable<Export> source = ((IEnumerable<KeyValuePair<Type, ExportDefinition>>) this.m_ExportDefinitions).Where<KeyValuePair<Type, ExportDefinition>>((System.Func<KeyValuePair<Type, ExportDefinition>, bool>) (kvp => isMatch(kvp.Value))).Select<KeyValuePair<Type, ExportDefinition>, Export>((System.Func<KeyValuePair<Type, ExportDefinition>, Export>) (kvp =>
            {
                KeyValuePair<Type, ExportDefinition> keyValuePair = kvp;
                // The factory captures the pair, so a new instance of the key type is built each
                // time this export's value is first requested.
                return new Export(keyValuePair.Value, (System.Func<object>) (() => Activator.CreateInstance(keyValuePair.Key)));
            }));
            // For ExactlyOne or ZeroOrOne, a single match is returned; zero or several matches
            // give an empty list, for example two matching definitions give zero exports.
            if (importDefinition.Cardinality != ImportCardinality.ZeroOrMore)
            {
                if (source.Count<Export>() == 1)
                    exportList.Add(source.First<Export>());
            }
            else
                exportList = (IList<Export>) source.ToList<Export>();
            return (IEnumerable<Export>) exportList;
        }

        protected void NotifyExportsChanged ( IEnumerable<ExportDefinition> addedExports, IEnumerable<ExportDefinition> removedExports )
        {
            using (AtomicComposition atomicComposition = new AtomicComposition())
            {
                // Changing is raised inside an atomic composition that is then completed; Changed
                // follows without one.
                this.OnExportsChanging(new ExportsChangeEventArgs(addedExports, removedExports, atomicComposition));
                atomicComposition.Complete();
            }
            this.OnExportsChanged(new ExportsChangeEventArgs(addedExports, removedExports, (AtomicComposition) null));
        }
    }
}
