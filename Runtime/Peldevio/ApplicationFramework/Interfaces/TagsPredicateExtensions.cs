/*
 * Tests whether every bit of a flag is set in a TagsPredicate value.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public static class TagsPredicateExtensions
    {
        /// <summary>
        /// With subject 6 and flag 2 this returns true, while flag 3 returns false because bit 1 is
        /// missing; a zero flag always returns true.
        /// </summary>
        public static bool IsOfFlag(this TagsPredicate subject, TagsPredicate flag)
        {
            return (subject & flag) == flag;
        }
    }
}
