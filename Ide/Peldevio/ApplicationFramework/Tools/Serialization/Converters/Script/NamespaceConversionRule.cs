/*
 * Describes a type-replacement rule. The base class keeps the old and new namespace, and this
 * class adds an old type name and a target type name. Each namespace is joined to its type name by
 * one space, for example "Old.Ns" and "Foo" give "Old.Ns Foo", to form the text that
 * ScriptRegexParser searches for and writes back. ConversionType always reports ReplaceType, which
 * routes the rule to ReplaceNamespace.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
    internal class NamespaceConversionRule : UsingConversionRule
    {
        private readonly string _conversionName;
        private readonly string _conversionType;

        /// <summary>
        /// The parser calls this with the type name (field 3) second and the new namespace (field
        /// 2) third, so the argument order differs from the serialized field order.
        /// </summary>
        public NamespaceConversionRule(string namespaceBefore, string conversionName, string namespaceAfter, string conversionTargetType)
            : base(namespaceBefore, namespaceAfter)
        {
            _conversionName = conversionName;
            _conversionType = conversionTargetType;
        }

        public string ConversionName
        {
            get { return _conversionName; }
        }

        public string ConversionTargetName
        {
            get { return _conversionType; }
        }

        public string NamespaceBeforeAsConversionUnit
        {
            get { return RegexParserHelper.ConcatSpaceBetween(NamespaceBefore, ConversionName); }
        }

        public string NamespaceAfterAsConversionUnit
        {
            get { return RegexParserHelper.ConcatSpaceBetween(NamespaceAfter, ConversionTargetName); }
        }

        /// <summary>
        /// True when the target type name differs from the original, such as Foo to Bar.
        /// ReplaceNamespace renames a bare type name after "using " or "namespace " only when this
        /// is true.
        /// </summary>
        public bool isOutOfScope
        {
            get
            {
                return object.Equals(ConversionName, ConversionTargetName) == false;
            }
        }

        public override ScriptConversionType ConversionType
        {
            get
            {
                return ScriptConversionType.ReplaceType;
            }
        }
    }
}
