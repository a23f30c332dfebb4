using System.ComponentModel;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Data
{
    /// <summary>
    /// The view of a data item proxy that screens are given.
    /// </summary>
    public interface IDataItemProxySignature : INotifyPropertyChanged
    {
    }
}
