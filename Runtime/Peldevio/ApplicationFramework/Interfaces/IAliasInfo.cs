/*
 * Describes an alias: an alias string paired with an address and the data source container that
 * owns it.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAliasInfo
    {
        string Alias
        {
            get;
            set;
        }

        string Address
        {
            get;
            set;
        }

        IDataSourceContainer Controller
        {
            get;
            set;
        }
    }
}
