namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Hands out the implementation registered for an adapter field of a generated screen.
    /// </summary>
    public interface IScreenAdapterIoc
    {
        T GetIoCImplementation<T>(object instance);
    }

    /// <summary>
    /// Base of generated screen adapters; generated adapter properties read through <see cref="GenericInstance"/>.
    /// </summary>
    public abstract class ScreenAdapterBase
    {
        public IScreenAdapterIoc GenericInstance { get; protected set; }
    }

    /// <summary>
    /// Names the generated screen code uses.
    /// </summary>
    public static class Ioc
    {
        public const string ThisClassInstanceName = "ThisClassInstanceName";
    }
}
