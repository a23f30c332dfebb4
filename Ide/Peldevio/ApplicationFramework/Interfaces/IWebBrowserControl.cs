/*
 * Declares a browser control's current and home addresses, and settable flags for back, forward,
 * home, go and address availability and address editing.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IWebBrowserControl
    {
        #region Properties

        string Address { get; set; }

        string HomeAddress { get; set; }

        bool IsBackAvailable { get; set; }

        bool IsForwardAvailable { get; set; }

        bool IsHomeAvailable { get; set; }

        bool IsGoAvailable { get; set; }

        bool IsAddressAvailable { get; set; }

        bool IsAddressEditable { get; set; }

        #endregion
    }
}
