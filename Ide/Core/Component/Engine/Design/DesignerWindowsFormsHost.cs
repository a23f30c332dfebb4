/*
 * A sealed WindowsFormsHost subclass that adds nothing beyond the base constructor.
 */
using System.Windows.Forms.Integration;

namespace Core.Component.Engine.Design
{
    public sealed class DesignerWindowsFormsHost : WindowsFormsHost
    {
        public DesignerWindowsFormsHost()
        {
        }
    }
}
