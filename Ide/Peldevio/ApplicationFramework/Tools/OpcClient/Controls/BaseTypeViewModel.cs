/*
 * Groups a type's base types under one "Base Types" tree node whose children are structured type
 * view models, built lazily and sorted by name. The constructor checks its inputs and takes a
 * snapshot of the references. The first read of Children builds the collection, and later reads
 * return that same instance.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    internal class BaseTypeViewModel : StructuredTypeViewModelBase
    {
        private readonly System.Lazy<ObservableCollection<StructuredTypeViewModelBase>> m_children;
        public const string BaseType = "BaseTypes";

        public BaseTypeViewModel(IStructuredTypesViewerFacade facade, System.Collections.Generic.IEnumerable<ITypeReference> parents)
        {
            Assert.IsNotNull(facade, "facade cann not be null");
            Assert.IsNotNull(parents, "parents cann not be null");

            // The references are copied into an array once, so the input is enumerated a single
            // time and the lazy factory works on this fixed snapshot.
            var types = parents.ToArray();
            Assert.IsTrue(types.Any(), "There's at least one base type");

            Name = "Base Types";
            m_children = new System.Lazy<ObservableCollection<StructuredTypeViewModelBase>>(
                () => new ObservableCollection<StructuredTypeViewModelBase>(types
                        .Select(x => new StructuredTypeViewModel(x, facade.GetTypeEntityBasedOnReference(x), facade))
                        .OrderBy(vm => vm.Name)));
        }

        public override ObservableCollection<StructuredTypeViewModelBase> Children => m_children.Value;
    }
}
