/*
 * Finds font references on screen elements for the Font category and stores each one as a
 * cross-reference item naming the element, the font property and the font source. FindReferences
 * is a chain of early exits. The target must be a non-group FrameworkElement whose font property
 * exists, is not blacklisted, is not hidden from designer serialization and is browsable. A markup
 * object and font info must also both be available. Both services are looked up on first use and
 * then kept in fields.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup.Primitives;
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    [UsedImplicitly]
    public class ScreenFontCrossReferenceFinder : CrossReferenceFinder
    {
        private IFontService fontService;
        private IObjectPropertyService objectPropertyService;

        /// <summary>
        /// Registers under the string form of the Font category.
        /// </summary>
        public ScreenFontCrossReferenceFinder() : base(CrossReferenceTypes.Font.ToString())
        {}

        private IFontService FontService
        {
            // The first read fetches the service; later reads reuse the cached field.
            get { return fontService ?? (fontService = ServiceContainerCF.GetService<IFontService>()); }
        }

        private IObjectPropertyService ObjectPropertyService
        {
            get { return objectPropertyService ?? (objectPropertyService = ServiceContainerCF.GetService<IObjectPropertyService>()); }
        }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            FrameworkElement element = target as FrameworkElement;

            if (element == null)
            {
                return;
            }

            // Group elements are skipped as a whole; only non-group elements produce a font entry
            // here.
            if (element is IGroup)
            {
                return;
            }

            PropertyDescriptor propertyDescriptor = PropertyFacade.GetPropertyDescriptor(element, DynamicPropertyNames.FONT);

            if (propertyDescriptor == null)
            {
                return;
            }

            // This passes the element type to the
            // blacklist check.
            if (ObjectPropertyService.IsBlacklisted(element.GetType(), propertyDescriptor))
            {
                return;
            }
            
            // A property with Hidden serialization visibility is not reported. If the attribute is
            // missing, the property is not excluded.
            DesignerSerializationVisibilityAttribute designerSerializationVisibilityAttribute = propertyDescriptor.Attributes[typeof(DesignerSerializationVisibilityAttribute)] as DesignerSerializationVisibilityAttribute;

            if (designerSerializationVisibilityAttribute != null)
            {
                if (designerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Hidden)
                {
                    return;
                }
            }

            // Likewise, a property marked non-browsable is skipped, and a missing attribute counts
            // as browsable.
            BrowsableAttribute browsableAttribute = propertyDescriptor.Attributes[typeof(BrowsableAttribute)] as BrowsableAttribute;

            if (browsableAttribute != null)
            {
                if (!browsableAttribute.Browsable)
                {
                    return;
                }
            }

            MarkupObject markupObject = MarkupWriter.GetMarkupObjectFor(element);
            IFontInfo fontInfo = FontService.GetFontInfo(element);

            if (fontInfo == null || markupObject == null)
            {
                return;
            }

            string elementFullName = ElementHelper.GetFullName(element);
            // In the stored item, the target is the element's full name, the property is the FONT
            // dynamic name, and the source is the font's Source string.
            storageContainer.AddReference(new CrossReferenceItem(elementFullName, DynamicPropertyNames.FONT, fontInfo.Font.Source));
        }
    }
}
