using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Keeps the values of non-volatile tags across restarts.
    /// </summary>
    public interface INonVolatileService
    {
        void Run();

        void CreateStorage();

        void SaveDataItemValue(string reference, Type valueType, VariantValue variantValue);

        VariantValue LoadDataItemValue(string reference, Type type);

        void DeleteAllValues();

        void ConnectToDataItemEvent();
    }
}
