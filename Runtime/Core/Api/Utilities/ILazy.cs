/*
 * Declares a value together with whether it has been created yet.
 */
namespace Core.Api.Utilities
{
    public interface ILazy<T>
    {
        T Value { get; }

        bool IsValueCreated { get; }
    }
}
