using System.Windows;

namespace Peldevio.ApplicationFramework.Common.HarrisStyleDialog
{
    /// <summary>
    /// Because the HarrisWindow may not be opened by EngineeringStation,
    /// We cannot only set WindowStartupLocation to Auto, because the main window will be null.
    /// So we always assign the owner, and set WindowStartupLocation to CenterOwner.
    /// </summary>
    public class HarrisWindow : Window
    {
        public HarrisWindow()
        {
            // Owner is set to the main window because CenterOwner has no effect without an owner,
            // which happens when this window is opened outside EngineeringStation.
            if (this.Owner == null)
                this.MakeMainWindowOwner();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }
    }
}
