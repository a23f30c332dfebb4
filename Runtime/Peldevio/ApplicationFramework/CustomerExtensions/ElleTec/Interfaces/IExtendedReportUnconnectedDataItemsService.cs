/*
 * Contract for the unconnected data items report service, with Run and Stop calls.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.Interfaces
{
    public interface IExtendedReportUnconnectedDataItemsService
    {
        void Run();
        void Stop();
    }
}
