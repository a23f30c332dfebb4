namespace Peldevio.ApplicationFramework.SignatureInterfaces.Screen
{
    /// <summary>
    /// A screen as the data item proxies know it.
    /// </summary>
    public interface IScreenSignature
    {
    }
}
