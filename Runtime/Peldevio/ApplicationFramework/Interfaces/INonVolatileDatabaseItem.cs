/*
 * A database row that stores a data item's name, a type name and a value, all as strings.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface INonVolatileDatabaseItem : IDatabaseItem
    {
        string DataItem
        {
            get;
            set;
        }

        string DataTypeName
        {
            get;
            set;
        }

        string Value
        {
            get;
            set;
        }
    }
}
