/*
 * Holds the colon used as the default node ID separator.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public class CharConstants
    {
        public const char DefaultNodeIdSepratorToken = ':';
    }
}
