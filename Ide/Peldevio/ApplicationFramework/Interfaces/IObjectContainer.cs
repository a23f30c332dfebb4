using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An object that holds child objects in an observable list, added and removed through
    /// AddObject and RemoveObject.
    /// </summary>
    public interface IObjectContainer : IObject
    {
        /// <summary>
        /// List of object in this container
        /// </summary>
        ObservableCollection<IObject> Items { get; }
        void AddObject(IObject objectNode);
        void RemoveObject(IObject objectNode);

    }
}
