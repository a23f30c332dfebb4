namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Validates one value; after Validate the severity and the message describe that value.
    /// </summary>
    public interface IValidator<T>
    {
        bool Validate(T value);

        ValidationSeverity ValidationSeverity { get; }

        string ValidationMessage { get; }
    }
}
