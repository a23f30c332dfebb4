// Stand-in for the native driver property sheet wrapper of the data source's COM interop (Peldevio.ApplicationFramework.Interop.DataSource).
using System;

namespace Peldevio.ApplicationFramework.Interop.DataSource
{
    /// <summary>Called when the sheet asks for its help or about file.</summary>
    public delegate void PropertySheetFileRequest();

    /// <summary>
    /// Shows a loaded driver's own property pages. The native sheet is not here: showing it does nothing.
    /// </summary>
    public sealed class PropertySheetWrapper : IDisposable
    {
        public object Driver { get; set; }
        public string DriverName { get; set; }
        public string HelpDirectory { get; set; }
        public string HelpFileName { get; set; }
        public bool EnableAboutButton { get; set; }
        public bool UseChmFile { get; set; } = true;
        public int ParentWindow { get; set; }

        public event PropertySheetFileRequest OpenHelpFile;
        public event PropertySheetFileRequest OpenAboutFile;

        public void ShowModal()
        {
        }

        public void ShowWithTimeout(int timeoutInMilliseconds)
        {
        }

        public void Dispose()
        {
            OpenHelpFile = null;
            OpenAboutFile = null;
        }
    }
}
