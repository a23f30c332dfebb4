/*
 * SMS device settings: a URL, a body, a retry count, a time interval and a code page, plus a
 * legacy configuration dialog.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISMSDevice
    {
        string URL { get; set; }
        string Body { get; set; }
        int RetrySending { get; set; }
        int TimeInterval { get; set; }
        int CodePage { get; set; }
        void LegacyShowSMSConfiguration();
    }
}
