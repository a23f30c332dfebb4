/*
 * Represents a where clause as a binary tree whose nodes are either a leaf comparing a column with
 * a value or a pair of expressions joined by And or Or. Chains start at Where, pass through
 * PartialWhereExpression for each comparison, and And or Or build a new node with the current
 * expression on the left.
 */
using System.ComponentModel;
namespace Storage.Query
{
	public sealed class WhereExpression
	{
		private readonly object leftHand;
		private readonly object rightHand;
		private readonly ComparisonOperation comparisonOperation;
		private readonly ConditionalOperation conditionalOperation;
		/// <summary>
		/// The only mutable field; the tree structure itself is fixed at construction.
		/// </summary>
		private bool isParenthesized;

		public object LeftHand
		{
			get
			{
				return this.leftHand;
			}
		}

		public object RightHand
		{
			get
			{
				return this.rightHand;
			}
		}

		public ComparisonOperation ComparisonOperation
		{
			get
			{
				return this.comparisonOperation;
			}
		}

		public ConditionalOperation ConditionalOperation
		{
			get
			{
				return this.conditionalOperation;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool IsParenthesized
		{
			get
			{
				return this.isParenthesized;
			}
			private set
			{
				this.isParenthesized = value;
			}
		}

		/// <summary>
		/// Leaf node: LeftHand is the column name string and ConditionalOperation stays at its
		/// default, so the type of LeftHand is what tells a leaf from a combining node.
		/// </summary>
		internal WhereExpression(string columnName, ComparisonOperation comparisonOperation, object value)
		{
			this.leftHand = columnName;
			this.rightHand = value;
			this.comparisonOperation = comparisonOperation;
		}

		/// <summary>
		/// Combining node: both sides are WhereExpressions and ComparisonOperation stays at its
		/// default.
		/// </summary>
		internal WhereExpression(WhereExpression whereExpression, ConditionalOperation conditionalOperation, WhereExpression whereExpression2)
		{
			this.leftHand = whereExpression;
			this.conditionalOperation = conditionalOperation;
			this.rightHand = whereExpression2;
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public static PartialWhereExpression Where(string columnName)
		{
			return new PartialWhereExpression(columnName);
		}

		/// <summary>
		/// Grouping comes only from nesting: a.Or(b).And(c) yields a node whose left child is the a
		/// Or b node and whose right child is c.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression And(WhereExpression whereExpression)
		{
			return new WhereExpression(this, ConditionalOperation.And, whereExpression);
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public PartialWhereExpression And(string columnName)
		{
			return new PartialWhereExpression(this, ConditionalOperation.And, columnName);
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression Or(WhereExpression whereExpression)
		{
			return new WhereExpression(this, ConditionalOperation.Or, whereExpression);
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public PartialWhereExpression Or(string columnName)
		{
			return new PartialWhereExpression(this, ConditionalOperation.Or, columnName);
		}
        [EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression AddParenthesis()
		{
			this.IsParenthesized = true;
			return this;
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public WhereExpression RemoveParenthesis()
		{
			this.IsParenthesized = false;
			return this;
		}
	}
}
