/*
 * Declares a Validate call, its IsValid result and a settable error message.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IValidator
    {
        void Validate();

        bool IsValid { get; }
        string ErrorMessage { get; set; }
    }
}
