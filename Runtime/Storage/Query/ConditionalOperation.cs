/*
 * Logical connectives, And or Or, used to combine query conditions.
 */
namespace Storage.Query
{
    public enum ConditionalOperation
    {
        And, 
        Or
    }
}
