using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControlCF
{
    /// <summary>
    /// The runtime control the QR code control maps to: it carries the mapped properties
    /// (colours, size, visibility from Control; the border colour and the QR content).
    /// </summary>
    public class QRCodeControlDummyCF : Control
    {
        public Color BorderColor { get; set; }

        public string QRContent { get; set; }
    }
}
