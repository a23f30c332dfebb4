/*
 * Holds a column name awaiting a comparison in the fluent where-clause builder, optionally with
 * the expression built so far and the And or Or that will join them. Each comparison method turns
 * the column and value into a leaf WhereExpression and, when an earlier expression exists, wraps
 * both in a combining node.
 */
using System.ComponentModel;
namespace Storage.Query
{
	public sealed class PartialWhereExpression
	{
		private readonly WhereExpression whereExpression;
		private readonly ConditionalOperation conditionalOperation;
		private readonly string columnName;
		/// <summary>
		/// Starts a chain: with no earlier expression, comparisons return the bare leaf.
		/// </summary>
		internal PartialWhereExpression(string columnName)
		{
			this.columnName = columnName;
		}
		internal PartialWhereExpression(WhereExpression whereExpression, ConditionalOperation conditionalOperation, string columnName):this(columnName)
		{
			this.whereExpression = whereExpression;
			this.conditionalOperation = conditionalOperation;
		}
		/// <summary>
		/// For example Where("A").IsEqualTo(1).And("B").IsLessThan(5) arrives here holding the leaf
		/// A = 1 and returns a node joining it by And to the new leaf B &lt; 5; longer chains keep
		/// nesting to the left.
		/// </summary>
		private WhereExpression CreatePartialWhereExpression(ComparisonOperation comparisonOperation, object value)
		{
			var newWhereExpression = new WhereExpression(this.columnName, comparisonOperation, value);
			if (this.whereExpression != null)
			{
				return new WhereExpression(this.whereExpression, this.conditionalOperation, newWhereExpression);
			}
			return newWhereExpression;
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsEqualTo(object value)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsEqualTo, value);
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsNotEqualTo(object value)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsNotEqualTo, value);
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsGreaterThanOrEqualTo(object value)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsGreaterThanOrEqualTo, value);
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsGreaterThan(object value)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsGreaterThan, value);
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsLessThan(object value)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsLessThan, value);
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsLessThanOrEqualTo(object value)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsLessThanOrEqualTo, value);
		}
		/// <summary>
		/// The pattern is stored as the value like any other operand; its syntax is left to
		/// whatever reads the expression.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsLike(string pattern)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsLike, pattern);
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression IsNotLike(string pattern)
		{
			return this.CreatePartialWhereExpression(ComparisonOperation.IsNotLike, pattern);
		}
	}
}
