/*
 * Contract that answers whether a given password string is valid.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    internal interface IPasswordValidator
    {
        bool IsValid(string password);
    }
}
