/*
 * Base class for the dynamics converters below: it stores an expression name and runs incoming
 * values through the global expression of that name.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Runtime;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	public class ConverterBaseCF
	{
		public ConverterBaseCF()
		{
			ExpressionName = string.Empty;
		}

		public ConverterBaseCF(string expressionName)
		{
			ExpressionName = expressionName;
		}

		[DefaultValue("")]
		public string ExpressionName { get; set; }

		protected Interfaces.VariantValue ApplyExpression(Interfaces.VariantValue value)
		{
			// In the designer, or with no name set, the value is returned untouched, so
			// expressions are only evaluated at run time.
			if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode || string.IsNullOrEmpty(ExpressionName))
				return value;

			return GlobalsBase.Instance.ApplyExpression(ExpressionName, value);
		}
	}
}
