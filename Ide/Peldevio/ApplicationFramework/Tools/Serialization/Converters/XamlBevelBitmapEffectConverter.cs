/*
 * Migrates bevel effects in screen XAML from BevelBitmapEffect elements to BevelEffectInfo
 * elements. ConvertXaml first retypes the Controls.Controls Rectangle and Ellipse elements, then
 * collects the grandparent of every BevelBitmapEffect, which is the control that owns the property
 * element holding the effect. Controls whose name is in BevelControlXamlNames get a
 * BevelEffectInfo built from the old effect's BevelType and StyleDepth, placed in a property
 * element renamed to <Control>.EffectInfo. Any other control just loses its BevelBitmapEffect
 * elements. All edits are made in place on the passed document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The Xaml converter to convert old bevel xml to new one.
    /// </summary>
    [XmlConverterVersion("1.20.467")]
    public class XamlBevelBitmapEffectConverter : XamlConverter
    {
        #region Fields

        private const string EllipseTypeName = "Ellipse";
        private const string RectangleTypeName = "Rectangle";
        private const string AnalogNumericFXTypeName = "AnalogNumericFX";
        private const string DigitalClockTypeName = "DigitalClock";
        private const string TextBoxTypeName = "TextBox";
        private const string LabelTypeName = "Label";

        private const string BevelBitmapEffectType = "BevelBitmapEffect";
        private const string ShapeNamespace = "System.Windows.Shapes";

        private const string PresentationFrameworkAssemblyName = "PresentationFramework";
        private const string ControlsCFAssemblyName = "Peldevio.ApplicationFramework.Controls.Controls";
        private const string ControlsAssemblyName = "Peldevio.ApplicationFramework.Controls";
        private const string ControlsNamespacePrefix = "Controls";

        /// <summary>
        /// The Normal* names are the framework shape types built by GetFullXamlTypeName, while
        /// RectangleElementXamlName, EllipseElementXamlName and BevelBitmapEffectElementXamlName
        /// are plain XNames in the Controls.Controls namespace, so they match only elements written
        /// in exactly that XML namespace.
        /// </summary>
        internal static readonly XName NormalRectangleElementXamlName;
        internal static readonly XName NormalEllipseElementXamlName;
        internal static readonly XName RectangleElementXamlName;
        internal static readonly XName EllipseElementXamlName;
        internal static readonly XName BevelBitmapEffectElementXamlName;

        /// <summary>
        /// Controls listed here have their bevel converted; a BevelBitmapEffect under any other
        /// element is dropped without a replacement.
        /// </summary>
        internal static readonly XName[] BevelControlXamlNames;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the type is first used, so every XName field is ready before any
        /// ConvertXaml call.
        /// </summary>
        static XamlBevelBitmapEffectConverter()
        {
            NormalRectangleElementXamlName =
            GetFullXamlTypeName(
                ShapeNamespace,
                PresentationFrameworkAssemblyName,
                RectangleTypeName);

            RectangleElementXamlName =
            XNamespace.Get(ControlsCFAssemblyName) +
            RectangleTypeName;

            NormalEllipseElementXamlName =
            GetFullXamlTypeName(
                ShapeNamespace,
                PresentationFrameworkAssemblyName,
                EllipseTypeName);

            EllipseElementXamlName =
                XNamespace.Get(ControlsCFAssemblyName) +
                EllipseTypeName;

            BevelControlXamlNames = new XName[]
                                     {
                                         NormalRectangleElementXamlName,
                                         NormalEllipseElementXamlName,
                                         GetFullXamlTypeName(
                                             ControlsAssemblyName,
                                             PresentationFrameworkAssemblyName,
                                             AnalogNumericFXTypeName),
                                         GetFullXamlTypeName(
                                             ControlsAssemblyName,
                                             PresentationFrameworkAssemblyName,
                                             DigitalClockTypeName),
                                         GetFullXamlTypeName(
                                             ControlsAssemblyName,
                                             PresentationFrameworkAssemblyName,
                                             TextBoxTypeName),
                                         GetFullXamlTypeName(
                                             ControlsAssemblyName,
                                             PresentationFrameworkAssemblyName,
                                             LabelTypeName)
                                     };

            BevelBitmapEffectElementXamlName =
                XNamespace.Get(ControlsCFAssemblyName) +
                BevelBitmapEffectType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the XAML.
        /// </summary>
        /// <param name="document">The XAML document.</param>
        /// <returns>
        /// If the XAML has been changed.
        /// </returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // The retyping runs before the bevel pass because IsBevelControlType compares element
            // names as they stand after these two calls.
            this.ChangeElementType(RectangleElementXamlName, typeof(Rectangle), document);

            this.ChangeElementType(EllipseElementXamlName, typeof(Ellipse), document);

            // Do not call .Save() or return document, because the Xaml serializing process does not use these.
            this.ChangeBevelBitmapEffectToBevelEffectInfo(document);

            // True is returned even when the document held no Controls.Controls shapes and no
            // bevel effects.
            return true;
        }

        private void ChangeBevelBitmapEffectToBevelEffectInfo(XDocument document)
        {
            // One entry is added per BevelBitmapEffect found, in document order, each being that
            // effect's grandparent.
            IList<XElement> bevelControlElements = this.GetBevelControlElements(document);

            // Remove all BevelBitmapEffect's and add the BevelEffectInfo element.
            foreach (XElement bevelControlElement in bevelControlElements)
            {
                if (IsBevelControlType(bevelControlElement))
                {
                    this.ReplaceBevelBitmapEffect(bevelControlElement);
                }
                else
                {
                    this.RemoveBevelBitmapEffect(bevelControlElement);
                }
            }
        }

        /// <summary>
        /// Matching is by full XName, namespace included, so a Rectangle in another XML namespace
        /// counts as a non-bevel control.
        /// </summary>
        private static bool IsBevelControlType(XElement element)
        {
            return BevelControlXamlNames.Contains(element.Name);
        }

        /// <summary>
        /// Converts only the first BevelBitmapEffect among all descendants of the control, and only
        /// when no BevelEffectInfo exists anywhere below it yet; that effect is removed in both
        /// cases, so a second run adds no second BevelEffectInfo.
        /// </summary>
        private void ReplaceBevelBitmapEffect(XElement bevelControl)
        {
            XName bevelEffectInfoXamlName = GetFullXamlTypeName(typeof(BevelEffectInfo));

            XElement bevelBitmapEffect =
                this.GetBevelBitmapEffectElements(bevelControl).First();

            bool areDescendantsPresent =
                bevelControl.Descendants(bevelEffectInfoXamlName).Any();

            if (!areDescendantsPresent)
            {
                this.Convert(bevelControl, bevelBitmapEffect);
            }

            bevelBitmapEffect.Remove();
        }

        /// <summary>
        /// Builds the BevelEffectInfo from the old effect's attributes and adds it to the property
        /// element that held the effect; the caller removes the old effect afterwards.
        /// </summary>
        private void Convert(XElement bevelControl, XElement bevelBitmapEffectElement)
        {
            XElement bevelEffectInfo = new XElement(GetFullXamlTypeName(typeof(BevelEffectInfo)));
            XAttribute attribute;
            BevelStyle bevelStyle;
            XAttribute styleDepthAttribute;
            double styleDepth;

            attribute = bevelBitmapEffectElement.Attribute("BevelType");
            bevelStyle = BevelStyle.Normal;
            // A missing BevelType keeps Normal; otherwise the interval is open at both ends, so 45
            // gives Normal while 0, 60 and any negative value give Outset.
            if (attribute != null)
            {
                // Parsing uses the invariant culture, so 12.5 reads the same on any machine, and a
                // non-numeric value throws.
                double attributeValue = double.Parse(attribute.Value, CultureInfo.InvariantCulture);

                // if (Depth < 60 && Depth > 0) {BevelStyle.Normal} else {BevelStyle.Outset}
                if (attributeValue > 0.0 && attributeValue < 60.0)
                {
                    bevelStyle = BevelStyle.Normal;
                }
                else
                {
                    bevelStyle = BevelStyle.Outset;
                }
            }

            // The enum is written as its name, for example BevelStyle="Outset".
            bevelEffectInfo.Add(new XAttribute("BevelStyle", bevelStyle));

            styleDepthAttribute = bevelBitmapEffectElement.Attribute("StyleDepth");
            // StyleDepth defaults to 20 when absent; a present value is copied unchanged, so
            // StyleDepth="5" yields Depth="5".
            styleDepth = styleDepthAttribute == null ? 20.0 : double.Parse(styleDepthAttribute.Value, CultureInfo.InvariantCulture);
            bevelEffectInfo.Add(new XAttribute("Depth", styleDepth));

            // This is the parent property element, not the effect itself; renaming it with the
            // control's local name and namespace turns a property element under an Ellipse into
            // Ellipse.EffectInfo.
            XElement bevelBitmapEffect = bevelBitmapEffectElement.Parent;
            bevelBitmapEffect.Name =
                XName.Get(
                    string.Format("{0}.EffectInfo", bevelControl.Name.LocalName),
                    bevelControl.Name.NamespaceName);

            bevelBitmapEffect.Add(bevelEffectInfo);
        }

        private void RemoveBevelBitmapEffect(XElement element)
        {
            // The effects are copied into a list first, so removing each one does not disturb the
            // loop; the emptied property element stays in the document.
            foreach (
                XElement bevelBitmapEffect
                in this.GetBevelBitmapEffectElements(element))
            {
                // Remove the BevelBitmapEffect element.
                bevelBitmapEffect.Remove();
            }
        }

        private IList<XElement> GetBevelControlElements(XDocument document)
        {
            List<XElement> bevelControlElements = new List<XElement>();
            foreach (XElement element in this.GetBevelBitmapEffectElements(document))
            {
                // The parent is the property element holding the effect, and its parent is the
                // control that owns that property.
                bevelControlElements.Add(element.Parent.Parent);
            }

            return bevelControlElements;
        }

        private IList<XElement> GetBevelBitmapEffectElements(XContainer container)
        {
            // Descendants searches the whole subtree, not just direct children, and ToList takes a
            // snapshot so callers can remove found elements while looping.
            return container.Descendants(BevelBitmapEffectElementXamlName).ToList();
        }

        #endregion
    }
}
