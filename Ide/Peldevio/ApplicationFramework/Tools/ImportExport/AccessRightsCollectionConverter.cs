using System.ComponentModel;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Converts an imported access right between its name and its value.
    /// </summary>
    public class AccessRightsCollectionConverter : EnumConverter
    {
        public AccessRightsCollectionConverter()
            : base(typeof(AccessRights))
        {
        }
    }
}
