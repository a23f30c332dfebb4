/*
 * Opens screens by a short ID, checks that an ID exists and maps a nullable ID to a tag value.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenIDService
    {
        void OpenScreenByID(short screenId);
        bool ScreenIdExists(short id);
        short ParseScreenIDValueToTagValue(short? value);
    }
}
