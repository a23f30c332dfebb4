/*
 * Models one structured type as a tree node whose children come from three lazily built sources:
 * nested structured members, plain leaf members, and at most one base-type node. Each nested
 * structured member is resolved through the facade to its own type entity and wrapped recursively.
 * Nothing below a node is built until its children or counts are first read. Children merges the
 * three sources into a freshly sorted collection on every read.
 */
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    internal class StructuredTypeViewModel : StructuredTypeMemberViewModel
    {
        #region Fields

        private readonly Lazy<ObservableCollection<StructuredTypeMemberViewModel>> m_Children;
        private readonly Lazy<ObservableCollection<StructuredTypeViewModel>> m_StructuredChildren;
        private readonly Lazy<IEnumerable<StructuredTypeViewModelBase>> m_BaseTypeViewModels;
        private readonly IStructuredTypesViewerFacade m_StructuredTypesViewerFacade;

        #endregion

        #region Constructor

        public StructuredTypeViewModel(ITypeEntity typeEntity, IStructuredTypesViewerFacade structuredTypesViewerFacade)
            : base(typeEntity)
        {
            Assert.IsNotNull(typeEntity, @"290!'#':'(!-$/""'-$'16382-&0\²38!702 0./!.&'#/ 4!& (&/$.hË");
            
            m_StructuredTypesViewerFacade = structuredTypesViewerFacade;
            // Nested nodes are created only when this value is first forced, so a hierarchy is
            // expanded one level per access rather than all at construction.
            m_StructuredChildren = new Lazy<ObservableCollection<StructuredTypeViewModel>>(() =>
            {
                var children = typeEntity.StructuredChildren
                    .Select(child =>
                    {
                        // The child is a reference to a member's type; the facade supplies the
                        // entity describing that type, while the reference keeps the member's own
                        // name.
                        var typeReference = m_StructuredTypesViewerFacade.GetTypeEntityBasedOnReference(child);

                        return new StructuredTypeViewModel(child,
                            typeReference, structuredTypesViewerFacade);
                    });
                
                var observableCollection = new ObservableCollection<StructuredTypeViewModel>(children);
                // Children returns a new collection on each read, so changes here only reach
                // bindings through this notification.
                observableCollection.CollectionChanged += (sender, args) => FirePropertyChanged(() => Children);
                observableCollection.CollectionChanged += (sender, args) => FirePropertyChanged(() => NumberOfStructuredNodes);

                return observableCollection;
            });

            m_Children = new Lazy<ObservableCollection<StructuredTypeMemberViewModel>>(() =>
            {
                var children = typeEntity.Children
                    .Select(child => new StructuredTypeMemberViewModel(child));
                
                var observableCollection = new ObservableCollection<StructuredTypeMemberViewModel>(children);
                observableCollection.CollectionChanged += (sender, args) => FirePropertyChanged(() => Children);
                observableCollection.CollectionChanged += (sender, args) => FirePropertyChanged(() => NumberOfLeafNodes);

                return observableCollection;
            });

            // Also lazy, so the base-type node is built only when Children is first read.
            m_BaseTypeViewModels = new Lazy<IEnumerable<StructuredTypeViewModelBase>>(() => GetBaseTypesViewModels(typeEntity, m_StructuredTypesViewerFacade));
        }

        public StructuredTypeViewModel(ITypeReference typeReference, ITypeEntity typeEntity, IStructuredTypesViewerFacade structuredTypesViewerFacade)
            : this(typeEntity, structuredTypesViewerFacade)
        {
            // The chained constructor has already run, so Name is set here to the member's name
            // taken from the reference.
            Assert.IsNotNull(typeReference, @"290!'#':'(!-$/""'-$'16382-&0\²38!702 #/4 8/1 !.ÉË");
            Name = typeReference.Name;
        }

        #endregion

        #region Overrides of StructuredTypeViewModelBase

        public override ObservableCollection<StructuredTypeViewModelBase> Children
        {
            get
            {
                // Result order is base type first, then structured members, then leaf members,
                // each group sorted by Name; structured X and A with leaf C and B give the base
                // node, A, X, B, C.
                var structuredNodes = StructuredChildren.OrderBy(item => item.Name);
                var leafNodes = LeafNodeChildren.OrderBy(item => item.Name);

                var baseTypes = BaseTypeViewModels.OrderBy(item => item.Name);
                // A new collection is built on every read, so adding to or removing from it does
                // not change the stored children.
                var result = new ObservableCollection<StructuredTypeViewModelBase>(baseTypes.Concat(structuredNodes.Concat(leafNodes)));

                return result;
            }
        }

        #endregion

        #region Properties

        public int NumberOfLeafNodes
        {
            // Reading either count forces its lazy collection, building that level of child view
            // models.
            get { return LeafNodeChildren.Count; }
        }

        public int NumberOfStructuredNodes
        {
            get { return StructuredChildren.Count; }
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns an empty sequence when there is no base type, otherwise a single
        /// BaseTypeViewModel wrapping that one base entity.
        /// </summary>
        private IEnumerable<StructuredTypeViewModelBase> GetBaseTypesViewModels(ITypeEntity typeEntity, IStructuredTypesViewerFacade facade)
        {
            var result = Enumerable.Empty<StructuredTypeViewModelBase>();

            var baseTypeEntity = typeEntity.BaseType;
            if (baseTypeEntity != null)
            {
                result = new[]
                {
                    new BaseTypeViewModel(facade, new[] { typeEntity.BaseType })
                };
            }

            return result;
        }

        #endregion

        #region Private Properties

        private ObservableCollection<StructuredTypeMemberViewModel> LeafNodeChildren
        {
            get { return m_Children.Value; }
        }

        private ObservableCollection<StructuredTypeViewModel> StructuredChildren
        {
            get { return m_StructuredChildren.Value; }
        }

        private IEnumerable<StructuredTypeViewModelBase> BaseTypeViewModels
        {
            get { return m_BaseTypeViewModels.Value; }
        }

        #endregion
    }
}
