using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract CabinetHandler implements; the members its callers use.
    /// </summary>
    public interface ICabinetHandler
    {
        Task<bool> UnpackCabinetFileAsync(string cabinetFilePath);
    }
}
