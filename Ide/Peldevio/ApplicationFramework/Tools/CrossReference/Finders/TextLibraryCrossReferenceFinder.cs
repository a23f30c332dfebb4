/*
 * Records which text library groups a framework element's bound properties use. Bindings are read
 * through the WPF property binder that the shared factory supplies for the element. Each binding
 * whose converter is a MessageLibraryDynamicsConverter contributes its property name and message
 * library group name. One cross-reference item is added per such property, under the element's
 * full name.
 */
using System.Collections.Generic;
using System.Windows;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class TextLibraryCrossReferenceFinder : CrossReferenceFinder
    {
        /// <summary>
        /// Resolved lazily on first use and shared by every instance.
        /// </summary>
        private static readonly ILazy<IPropertyBinderFactory> PropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();

        public TextLibraryCrossReferenceFinder()
            : base(CrossReferenceTypes.TextLibraries.ToString())
        {
        }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, System.Action<TTarget, string, TSource> actionToPerform)
        {
            var targetIncludeTextLibrary = target as FrameworkElement;
            if (targetIncludeTextLibrary == null) return;

            var elementName = ElementHelper.GetFullName(targetIncludeTextLibrary);
            var messageLibraryMap = GetMessageGroupNameFromTextOrToolTipBindings(targetIncludeTextLibrary);
            // A null map (no WPF binder, or no bindings) and an empty map (no converter of the
            // matching type) both add nothing.
            if (messageLibraryMap.IsNullOrEmpty()) return;

            foreach (var textLibrary in messageLibraryMap)
            {
                TextLibraryCrossReferenceItem textLibraryCrossReference;
                textLibraryCrossReference = new TextLibraryCrossReferenceItem(elementName, textLibrary.Key, textLibrary.Value);
                storageContainer.AddReference(textLibraryCrossReference);
            }
        }

        private IDictionary<string, string> GetMessageGroupNameFromTextOrToolTipBindings(DependencyObject target)
        {
            var propertyBinder = PropertyBinderFactory.Value.GetPropertyBinder(target) as IPropertyBinderWpf;
            if (propertyBinder == null) return null;
            var bindings = propertyBinder.GetBindings(target);
            if (bindings.IsNullOrEmpty()) return null;

            // Keys are bound property names and values are group names. For example, a Text
            // binding through a converter for group "Alarms" gives Text → Alarms.
            IDictionary<string, string> textLibraryAndPropertyNameLookupTable = new Dictionary<string, string>();
            foreach (var binding in bindings)
            {
                // Bindings with another converter or none are skipped, so the returned map may be
                // empty but is never null once bindings exist.
                var converter = binding.Value.ParentBinding.Converter as MessageLibraryDynamicsConverter;
                if (converter != null)
                    textLibraryAndPropertyNameLookupTable.Add(binding.Key.Name, converter.MessageLibraryGroupName);
            }

            return textLibraryAndPropertyNameLookupTable;
        }
    }
}
