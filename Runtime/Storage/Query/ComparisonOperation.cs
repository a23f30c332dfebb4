/*
 * Comparison operators for query conditions: equality, ordering, and Like or NotLike matching.
 */
namespace Storage.Query
{
    public enum ComparisonOperation
    {
        EqualTo,
        NotEqualTo,
        GreaterThanOrEqualTo,
        GreaterThan,
        LessThan,
        LessThanOrEqualTo, 
        Like, 
        NotLike
    }
}
