/*
 * Stores editor factories keyed by a target type and returns the ones that apply to a queried type
 * in display order. Both interfaces' RegisterEditor and GetAllEditors methods feed the same
 * private methods and the same dictionary. A lookup collects the descriptions registered on the
 * class itself and on its base classes, then those registered on IRootDesigner. It sorts them by
 * EditorType and then by sort hint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;

using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Designer.Editor.Private
{
    class EditorProvider : IEditorProviderInternal, IEditorProvider
    {
        /// <summary>
        /// Each list keeps registration order and may hold the same factory more than once.
        /// </summary>
        private readonly Dictionary<Type, List<EditorDescription>> editors;

        public EditorProvider()
        {
            this.editors = new Dictionary<Type, List<EditorDescription>>();
        }

        /// <summary>
        /// GetAllEditorDescriptionsFor returns a deferred sequence, and the foreach here
        /// materialises it into a new list. LINQ's OrderBy is stable, so ties keep their collection
        /// order. Example: if EditorType X sorts before Y, descriptions (Y,0), (X,5), (X,2) come
        /// out as (X,2), (X,5), (Y,0).
        /// </summary>
        private IEnumerable<Func<IDesignerHost, IDesignerEditor>> GetEditorsFor(Type type)
        {
            var groupedEditors = GetAllEditorDescriptionsFor(type)
                .GroupBy(editorDescription => editorDescription.PositioningInfo.EditorType)
                .OrderBy(grouping => grouping.Key);

            var orderedEditors = new List<Func<IDesignerHost, IDesignerEditor>>();
            foreach (var group in groupedEditors)
            {
                orderedEditors.AddRange(group
                    .OrderBy(editorDescription => editorDescription.PositioningInfo.SortOrderHint)
                    .Select(editorDescription => editorDescription.DesignerEditor));
            }

            return orderedEditors;
        }

        /// <summary>
        /// For a class, descriptions are concatenated from the most derived type upward; for
        /// example, Derived then Base, then IRootDesigner's. Registrations keyed on object, or on
        /// interfaces other than IRootDesigner, are never returned.
        /// </summary>
        private IEnumerable<EditorDescription> GetAllEditorDescriptionsFor(Type type)
        {
            Assert.IsNotNull(type, "GetAllEditorDescriptionsFor type is null");

            IEnumerable<EditorDescription> editorDescriptions = Enumerable.Empty<EditorDescription>();
            Type currentType = type;
            // Interfaces and value types fail IsClass and skip the base-type walk entirely.
            if (currentType.IsClass)
            {
                while (currentType != typeof(object))
                {
                    // Guards against a null BaseType ending the chain before object is reached.
                    if (currentType == null)
                    {
                        break;
                    }

                    if (editors.ContainsKey(currentType))
                    {
                        var editorDescriptionsForType = editors[currentType];
                        editorDescriptions = editorDescriptions.Concat(editorDescriptionsForType);
                    }
                    currentType = currentType.BaseType;
                }
            }

            // Applies to interface types too, so querying IRootDesigner itself still returns its
            // registrations.
            if (typeof (IRootDesigner).IsAssignableFrom(type))
            {
                if (editors.ContainsKey(typeof(IRootDesigner)))
                {
                    var editorDescriptionsForType = editors[typeof(IRootDesigner)];
                    editorDescriptions = editorDescriptions.Concat(editorDescriptionsForType);
                }
            }
            return editorDescriptions;
        }

        /// <summary>
        /// The list for a target is created on its first registration; later registrations append
        /// to it.
        /// </summary>
        private void RegisterEditorDescription(Type target, PositioningInfo positioning, Func<IDesignerHost, IDesignerEditor> designerEditor)
        {
            Assert.IsNotNull(target, "Given type can't be null");

            if(!editors.ContainsKey(target))
            {
                editors.Add(target, new List<EditorDescription>());
            }

            editors[target].Add(new EditorDescription(positioning, designerEditor));
        }

        [DebuggerStepThrough]
        void IEditorProvider.RegisterEditor<T>(PositioningInfo positioning, Func<IDesignerHost, global::Peldevio.ApplicationFramework.Interfaces.IDesignerEditor> designerEditor)
        {
            RegisterEditorDescription(typeof(T), positioning, designerEditor);
        }

        [DebuggerStepThrough]
        IEnumerable<Func<IDesignerHost, IDesignerEditor>> IEditorProvider.GetAllEditors<T>()
        {
            return GetEditorsFor(typeof(T));
        }

        [DebuggerStepThrough]
        void IEditorProviderInternal.RegisterEditor(Type target, PositioningInfo positioning, Func<IDesignerHost, global::Peldevio.ApplicationFramework.Interfaces.IDesignerEditor> designerEditor)
        {
            RegisterEditorDescription(target, positioning, designerEditor);
        }

        [DebuggerStepThrough]
        IEnumerable<Func<IDesignerHost, IDesignerEditor>> IEditorProviderInternal.GetAllEditors(Type target)
        {
            return GetEditorsFor(target);
        }

        /// <summary>
        /// Immutable pairing of a factory with its position; the factory is only stored here and is
        /// called elsewhere.
        /// </summary>
        private class EditorDescription
        {
            private readonly PositioningInfo positioning;
            private readonly Func<IDesignerHost, IDesignerEditor> designerEditor;

            public EditorDescription(PositioningInfo positioning, Func<IDesignerHost, IDesignerEditor> designerEditor)
            {
                this.positioning = positioning;
                this.designerEditor = designerEditor;
            }

            public PositioningInfo PositioningInfo { get { return positioning; } }

            public Func<IDesignerHost, IDesignerEditor> DesignerEditor { get { return designerEditor; } }
        }
    }
}
