using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Query
{
    /// <summary>
    /// Represents an expression of searching condition that misses a comparison operation part,
    /// which is used in Where, And, Or method.
    /// </summary>
    public sealed class PartialWhereExpression
    {
        /// <summary>
        /// whereExpr is null only when built through Where; then condOp is never read and the
        /// comparison stands alone.
        /// </summary>
        private readonly WhereExpression whereExpr;
        private readonly ConditionalOperation condOp;
        private readonly string columnName;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialWhereExpression"/> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        internal PartialWhereExpression(string columnName)
        {
            this.columnName = columnName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialWhereExpression"/> class.
        /// </summary>
        /// <param name="whereExpr">The where expr.</param>
        /// <param name="condOp">The cond op.</param>
        /// <param name="columnName">Name of the column.</param>
        internal PartialWhereExpression(WhereExpression whereExpr, ConditionalOperation condOp, string columnName)
            : this(columnName)
        {
            this.whereExpr = whereExpr;
            this.condOp = condOp;
        }

        /// <summary>
        /// Builds the leaf comparison and, when there is a preceding expression, joins it on the
        /// left. For Where("A").IsEqualTo(1).Or("B").IsEqualTo(2), the result is a node whose
        /// LeftHand is the A comparison, whose condition is Or and whose RightHand is the B
        /// comparison.
        /// </summary>
        private WhereExpression CreateExpression(ComparisonOperation compareOp, object value)
        {
            var leafExpr = new WhereExpression(columnName, compareOp, value);

            // Chaining is left-associative: each And or Or wraps everything built so far as the
            // left side. So A And B Or C becomes (A And B) Or C unless AddParenthesis is used on a
            // subexpression passed to And or Or.
            if (whereExpr == null)
                return leafExpr;
            else
                return new WhereExpression(whereExpr, condOp, leafExpr);
        }

        /// <summary>
        /// Build a WhereExpression with EqualTo comparison operation.
        /// </summary>
        /// <param name="value">The value to be compared.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsEqualTo(object value)
        {
            return CreateExpression(ComparisonOperation.EqualTo, value);
        }

        /// <summary>
        /// Build a WhereExpression with NotEqualTo comparison operation.
        /// </summary>
        /// <param name="value">The value to be compared.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsNotEqualTo(object value)
        {
            return CreateExpression(ComparisonOperation.NotEqualTo, value);
        }

        /// <summary>
        /// Build a WhereExpression with GreaterThanOrEqualTo comparison operation.
        /// </summary>
        /// <param name="value">The value to be compared.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsGreaterThanOrEqualTo(object value)
        {
            return CreateExpression(ComparisonOperation.GreaterThanOrEqualTo, value);
        }

        /// <summary>
        /// Build a WhereExpression with GreaterThan comparison operation.
        /// </summary>
        /// <param name="value">The value to be compared.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsGreaterThan(object value)
        {
            return CreateExpression(ComparisonOperation.GreaterThan, value);
        }

        /// <summary>
        /// Build a WhereExpression with LessThan comparison operation.
        /// </summary>
        /// <param name="value">The value to be compared.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsLessThan(object value)
        {
            return CreateExpression(ComparisonOperation.LessThan, value);
        }

        /// <summary>
        /// Build a WhereExpression with LessThanOrEqualTo comparison operation.
        /// </summary>
        /// <param name="value">The value to be compared.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsLessThanOrEqualTo(object value)
        {
            return CreateExpression(ComparisonOperation.LessThanOrEqualTo, value);
        }

        /// <summary>
        /// Build a WhereExpression with Like comparison operation.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsLike(string pattern)
        {
            // The pattern is stored as given; wildcard meaning is left to whatever interprets the
            // expression.
            return CreateExpression(ComparisonOperation.Like, pattern);
        }

        /// <summary>
        /// Build a WhereExpression with NotLike comparison operation.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression IsNotLike(string pattern)
        {
            return CreateExpression(ComparisonOperation.NotLike, pattern);
        }
    }
}
