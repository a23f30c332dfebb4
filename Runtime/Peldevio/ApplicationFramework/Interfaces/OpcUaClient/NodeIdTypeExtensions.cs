/*
 * Extension methods on NodeIdType that give the display names of the selectable node id types and
 * of the default type. Neither method reads its argument, so every value gives the same result.
 */
namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    public static class NodeIdTypeExtensions
    {
        private const NodeIdType defaultNodeIdType = NodeIdType.String;

        private static readonly string[] m_PossibleNodeTypesDisplayNames = new string[]
        {
            NodeIdType.String.ToString(),
            NodeIdType.Numeric.ToString()
        };

        /// <summary>
        /// Returns one shared static array, String then Numeric, so a change made by any caller is
        /// seen by all callers.
        /// </summary>
        public static string[] GetPossibleNodeTypesDisplayNames(this NodeIdType type)
        {
            return m_PossibleNodeTypesDisplayNames;
        }

        public static string GetDefaultNodeType(this NodeIdType type)
        {
            return NodeIdType.String.ToString();
        }
    }
}
