using System.ComponentModel;
namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Proxies
{
    /// <summary>
    /// This can be used by structured tag's and structured types to describe how the address of the item being proxied/structured item should be constructed.
    /// </summary>
    public interface IStructuredTagProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// Name built from the proxied item's structured path; implementers raise PropertyChanged
        /// when it changes.
        /// </summary>
        string FullName { get; }
    }
}
