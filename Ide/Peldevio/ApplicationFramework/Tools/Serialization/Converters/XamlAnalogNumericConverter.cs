/*
 * Upgrades AnalogNumericFX controls in XAML to version 1.2.203. For each AnalogNumericFX element,
 * ConvertXamlCore splits the OutOfRangeColorFX attribute into WarningColorLow and
 * WarningColorHigh. It then strips nested foreground, background and OutOfRangeColor property
 * elements. Element names are built by GetFullXamlTypeName from the Controls namespace and
 * assembly constants, and true is reported when anything changed.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// XmlConverter for XamlAnalogNumeric
    /// </summary>
    [XmlConverterVersion(@"1.2.203")]
    public class XamlAnalogNumericConverter : XamlConverter
    {
        /// <summary>
        /// 名前空間
        /// </summary>
        public const string AnalogNumericNamespace = @"Peldevio.ApplicationFramework.Controls";

        /// <summary>
        /// アセンブリ情報
        /// </summary>
        public const string AnalogNumericAssembly = @"Controls";

        /// <summary>
        /// タイプ名
        /// </summary>
        public const string AnalogNumericTypeName = @"AnalogNumericFX";

        /// <summary>
        /// 属性情報
        /// </summary>
        public const string OutOfRangeColorFXPropertyName = @"OutOfRangeColorFX";

        /// <summary>
        /// 要素情報
        /// </summary>
        public const string OutOfRangeColorElementName = @"AnalogNumericFX.OutOfRangeColor";

        /// <summary>
        /// 属性情報
        /// </summary>
        public const string WarningColorLowPropertyName = @"WarningColorLow";

        /// <summary>
        /// 属性情報
        /// </summary>
        public const string WarningColorHighPropertyName = @"WarningColorHigh";

        /// <summary>
        /// 要素情報
        /// </summary>
        public const string WarningColorLowElementName = @"AnalogNumericFX.WarningColorLowCF";

        /// <summary>
        /// 要素情報
        /// </summary>
        public const string WarningColorHighElementName = @"AnalogNumericFX.WarningColorHighCF";

        /// <summary>Convert Xaml</summary>
        /// <param name="document">Xml Document</param>
        /// <returns>The result.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            return ConvertXamlCore(document);
        }

        /// <summary>Convert Xaml Core</summary>
        /// <param name="document">Xml Document</param>
        /// <returns>The result.</returns>
        private bool ConvertXamlCore(XDocument document)
        {
            // The control and its property elements are looked up by the same full-name
            // construction, so the constants must match the names used in the XAML.
            var xamlName = GetFullXamlTypeName(AnalogNumericNamespace, AnalogNumericAssembly, AnalogNumericTypeName);
            var elements = document.Descendants(xamlName).ToList();
            if (elements.Count == 0)
            {
                return false;
            }

            var result = false;

            foreach (var element in elements)
            {
                // All four steps run for every element whatever the others return, and result
                // becomes true as soon as any one of them changes something.
                result |= ConvertXamlElement(element);

                if (ChangePropXamlElement(element, ColorConverter.PropertyNameForeground))
                {
                    result = true;
                }

                if (ChangePropXamlElement(element, ColorConverter.PropertyNameBackground))
                {
                    result = true;
                }

                if (ChangePropXamlElement(element, OutOfRangeColorElementName))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 内部のプロパティを変更する
        /// </summary>
        /// <param name="element">対象要素</param>
        /// <returns>変更できたらtrue</returns>
        private bool ConvertXamlElement(XElement element)
        {
            var oldAttribute = element.Attribute(OutOfRangeColorFXPropertyName);
            if (oldAttribute == null)
            {
                // 対象属性が存在しない場合は何もしない
                return false;
            }

            // 新しい属性を追加する
            var lowAttribute = new XAttribute(WarningColorLowPropertyName, oldAttribute.Value);
            // Both new attributes copy the old value; for example, OutOfRangeColorFX="Red" becomes
            // WarningColorLow="Red" and WarningColorHigh="Red". XElement.Add throws if an
            // attribute with the same name is already present, so neither name may exist on the
            // element beforehand.
            var highAttribute = new XAttribute(WarningColorHighPropertyName, oldAttribute.Value);
            element.Add(lowAttribute);

            // 古いの属性は削除する
            oldAttribute.Remove();
            // High is appended after the old attribute is removed, so it ends up as the element's
            // last attribute.
            element.Add(highAttribute);

            return true;
        }

        /// <summary>
        /// Xaml要素を削除する
        /// </summary>
        /// <param name="element">対象要素</param>
        /// <param name="target">対象ターゲットの名前</param>
        /// <returns>変更できたらtrue</returns>
        private bool ChangePropXamlElement(XElement element, string target)
        {
            // The target is a property-element name such as AnalogNumericFX.OutOfRangeColor,
            // turned into a full name the same way as the control type.
            var propertyName = GetFullXamlTypeName(AnalogNumericNamespace, AnalogNumericAssembly, target);

            // 要素を探し、見つからない場合は何もしない
            var targetElements = element.Descendants(propertyName);
            if (targetElements.Count() == 0)
            {
                return false;
            }

            // Descendants is a lazy query, so each Count and First call searches the current tree
            // again. Removing the first match each time therefore loops until none remain, and
            // removing an element also removes any matches nested inside it.
            while (targetElements.Count() > 0)
            {
                targetElements.First().Remove();
            }

            return true;
        }
    }
}
