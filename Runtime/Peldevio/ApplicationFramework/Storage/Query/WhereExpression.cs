using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Query
{
    /// <summary>
    /// Build a where expression to be used in searching.
    /// </summary>
    /// <example>A simple comparison : "CustomerName" IsEqualTo "Peldevio"</example>
    /// <example>Comliated searching using multiple searching condition :
    /// <code>
    /// WhereExpression.Where("A").IsEqualTo("PeldevioAF")
    ///     .And("B").IsEqualTo("StorageCF").AddParenthesis();
    /// </code>
    /// </example>
    public sealed class WhereExpression
    {
        /// <summary>
        /// A node is either a leaf, where leftHand is a column name string and rightHand the
        /// compared value, or a compound, where both are WhereExpression instances. Callers tell
        /// the two apart by the type of LeftHand.
        /// </summary>
        private readonly object leftHand;
        private readonly object rightHand;
        /// <summary>
        /// In a compound node comparisonOp keeps its default value, and in a leaf condOp keeps its
        /// default; the remarks on the properties below rely on those defaults being Unknown.
        /// </summary>
        private readonly ComparisonOperation comparisonOp;
        private readonly ConditionalOperation condOp;
        /// <summary>
        /// This is the only mutable state: AddParenthesis and RemoveParenthesis change this
        /// instance in place, so a node reused in several expressions carries the same flag
        /// everywhere.
        /// </summary>
        private bool bold;

        /// <summary>
        /// Initializes a new instance of the <see cref="WhereExpression"/> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="compareOp">The compare op.</param>
        /// <param name="value">The value.</param>
        internal WhereExpression(string columnName, ComparisonOperation compareOp, object value)
        {
            this.leftHand = columnName;
            this.comparisonOp = compareOp;
            this.rightHand = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WhereExpression"/> class.
        /// </summary>
        /// <param name="leftExpression">The left expression.</param>
        /// <param name="condOp">The cond op.</param>
        /// <param name="rightExpression">The right expression.</param>
        internal WhereExpression(WhereExpression leftExpression, ConditionalOperation condOp, WhereExpression rightExpression)
        {
            // Nested expressions are stored by reference, not copied, so later parenthesis changes
            // on a child show up in this tree too.
            this.leftHand = leftExpression;
            this.rightHand = rightExpression;
            this.condOp = condOp;
        }

        /// <summary>
        /// Gets the left hand of the condition. 
        /// </summary>
        /// <value>The left hand of the condition, whitch maybe a column name in DBMS, or a nested WhereExpression.</value>
        public object LeftHand
        {
            get { return leftHand; }
        }

        /// <summary>
        /// Gets the right hand of the condition.
        /// </summary>
        /// <value>The right hand of the condition, whitch maybe a comparison value, or a nested WhereExpression.</value>
        public object RightHand
        {
            get { return rightHand; }
        }

        /// <summary>
        /// Gets the compare operation of this comparison.
        /// </summary>
        /// <remarks>
        /// If left hand is a WhereExpression instance, this property is set to ComparisonOperation.Unknown.
        /// </remarks>
        public ComparisonOperation ComparisonOperation
        {
            get { return comparisonOp; }
        }

        /// <summary>
        /// Gets the conditional operation between left hand and right hand.
        /// </summary>
        /// <remarks>
        /// If left hand is a column name, this property is set to ConditionalOperation.Unknown.
        /// </remarks>
        public ConditionalOperation ConditionalOperation
        {
            get { return condOp; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="WhereExpression"/> is parenthesis.
        /// </summary>
        /// <value><c>true</c> if is parenthesis; otherwise, <c>false</c>.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsParenthesized
        {
            get { return bold; }
            private set { bold = value; }
        }

        /// <summary>
        /// Constructs a partial where expression.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// The first part of where expression.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public static PartialWhereExpression Where(string columnName)
        {
            return new PartialWhereExpression(columnName);
        }

        /// <summary>
        /// Concatenates the two where expressions using And as conditional operation.
        /// </summary>
        /// <param name="whereExpression">The where expression.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression And(WhereExpression whereExpression)
        {
            // Passing null yields a compound node with a null right side; nothing here checks for
            // it.
            return new WhereExpression(this, ConditionalOperation.And, whereExpression);
        }

        /// <summary>
        /// The convenient method concatenates the last expression using the conditional operation with the first
        /// expression of the next expression. For example, the following example builds a where expression that
        /// equals the expression probided in above <see cref="WhereExpression">class description</see>.
        ///
        /// WhereExpression.Where("A").IsEqualTo("PeldevioAF").And("B").IsEqualTo("StorageCF");.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public PartialWhereExpression And(string columnName)
        {
            // Returns a partial expression; the chain is only complete once a comparison method
            // such as IsEqualTo is called on it.
            return new PartialWhereExpression(this, ConditionalOperation.And, columnName);
        }

        /// <summary>
        /// Concatenates the two where expressions using Or as conditional operation.
        /// </summary>
        /// <param name="whereExpression">The where expression.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression Or(WhereExpression whereExpression)
        {
            return new WhereExpression(this, ConditionalOperation.Or, whereExpression);
        }

        /// <summary>
        /// The convenient method concatenates the two expressions using Or as conditional operation.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public PartialWhereExpression Or(string columnName)
        {
            return new PartialWhereExpression(this, ConditionalOperation.Or, columnName);
        }

        /// <summary>
        /// Marks this where expression to add parenthesis.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression AddParenthesis()
        {
            // Returns this same instance rather than a copy, so the call can end a fluent chain.
            IsParenthesized = true;
            return this;
        }

        /// <summary>
        /// Marks this where expression to remove parenthesis.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public WhereExpression RemoveParenthesis()
        {
            IsParenthesized = false;
            return this;
        }
    }
}
