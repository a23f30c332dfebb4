namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
	/// <summary>
	/// A scripting conversion rule for converting expressions, such as from "Bits_1.IntegerFormat" to "(EBits)Bits_1.IntegerFormat"
	/// </summary>
	internal class ExpressionConversionRule : IScriptConversionRule
	{
		/// <summary>
		/// Encapsulates a scripting rule for converting fromExpression to toExpression.
		/// </summary>
		/// <param name="fromExpression">The expression we want to convert from.</param>
		/// <param name="toExpression">The expression we want to convert to.</param>
		public ExpressionConversionRule(string fromExpression, string toExpression)
		{
			// Expressions are kept in the Namespace-named properties so the rule shares the shape
			// of the namespace rules.
			NamespaceBefore = fromExpression;
			NamespaceAfter = toExpression;
		}

		public ScriptConversionType ConversionType => ScriptConversionType.ReplaceExpression;

		/// <summary>
		/// Gets the expression we want to convert from.
		/// </summary>
		public string NamespaceBefore { get; }

		/// <summary>
		/// Gets the expression we want to convert to.
		/// </summary>
		public string NamespaceAfter { get; }
	}
}
