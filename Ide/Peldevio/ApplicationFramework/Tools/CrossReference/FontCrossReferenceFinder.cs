/*
 * Records which font file a WPF element uses, so that references can be listed by font.
 * FindReferences runs the target through a series of filters and returns without adding anything
 * as soon as one fails. The target must be a FrameworkElement but not a group, and it must have a
 * FontInfo property that is not blacklisted, not hidden from designer serialization and not marked
 * non-browsable. When every check passes, one item pairing the element's full name with the font
 * file name is stored. The font and property services are fetched from the service container on
 * first use and then cached.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Markup.Primitives;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    public class FontCrossReferenceFinder : CrossReferenceFinder
    {
        private IFontService fontServiceInstance;
        private IObjectPropertyService objectPropertyServiceInstance;

        public FontCrossReferenceFinder() : base(CrossReferenceTypes.Font.ToString()) { }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target,
            Action<TTarget, string, TSource> actionToPerform)
        {
            string fontFile = null;
            var frameworkElement = target as FrameworkElement;
            if(frameworkElement == null)
                return;

            // Group elements are skipped even when they expose font settings.
            if(frameworkElement is IGroup)
                return;

            // The property is looked up by the name "FontInfo", so elements without it add no
            // reference.
            var propertyDescriptor = PropertyFacade.GetPropertyDescriptor(frameworkElement, "FontInfo");

            if(propertyDescriptor == null)
                return;

            if(ObjectPropertyService.IsBlacklisted(frameworkElement.GetType(), propertyDescriptor))
                return;

            var designerSerializationVisibilityAttribute = propertyDescriptor.Attributes[typeof(DesignerSerializationVisibilityAttribute)] as DesignerSerializationVisibilityAttribute;

            // A Hidden serialization visibility excludes the property. With no attribute, it
            // counts as visible.
            if(designerSerializationVisibilityAttribute != null && designerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Hidden)
                return;

            if(propertyDescriptor.Attributes[typeof(BrowsableAttribute)] is BrowsableAttribute browsableAttribute && !browsableAttribute.Browsable)
                return;

            // The markup object is used only to require that the element can be written as markup.
            var markupObject = MarkupWriter.GetMarkupObjectFor(frameworkElement);

            var fontInfo = FontService.GetFontInfo(frameworkElement);

            if(fontInfo == null || markupObject == null)
                return;

            var fullName = ElementHelper.GetFullName(frameworkElement);
            // Only the file-name part is stored, so a font at "fonts\arial.ttf" is recorded as
            // "arial.ttf".
            fontFile = Path.GetFileName(FontService.GetFontFile(fontInfo));
            storageContainer.AddReference(new CrossReferenceItem(fullName, "FontInfo", fontFile));
        }

        private IFontService FontService => fontServiceInstance ?? (fontServiceInstance = ServiceContainerCF.GetService<IFontService>());

        private IObjectPropertyService ObjectPropertyService => objectPropertyServiceInstance ?? (objectPropertyServiceInstance = ServiceContainerCF.GetService<IObjectPropertyService>());
    }
}
