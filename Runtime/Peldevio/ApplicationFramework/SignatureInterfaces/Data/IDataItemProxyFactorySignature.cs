using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Data
{
    /// <summary>
    /// Hands out the proxy of the named data item for a screen.
    /// </summary>
    public interface IDataItemProxyFactorySignature
    {
        TProxy GetProxy<TProxy>(string name, IScreenSignature screen);
    }
}
