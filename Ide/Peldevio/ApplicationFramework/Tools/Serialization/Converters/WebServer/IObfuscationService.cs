/*
 * Contract that turns an input string and a byte key into a string.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    internal interface IObfuscationService
    {
        string Obfuscate(string inputString, byte[] key);
    }
}
