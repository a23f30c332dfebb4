/*
 * Contract to create, query and remove adapters around objects; the generic form needs a class
 * type with a parameterless constructor.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{ 
    public interface IAdapterService
    {
        T CreateAdapter<T>(object adaptedObject)
            where T :class, IObjectCFAdapter, new(); 
        bool TryCreateAdapter(object adaptedObject, out IObjectCFAdapter objectAdapter);
        void RemoveAdapter(object adaptedObject);
        bool IsAdapterRequired(object adaptedObject);

    }
}
