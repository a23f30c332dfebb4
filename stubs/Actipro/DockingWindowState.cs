// Stand-in for ActiproSoftware.Windows.Controls.Docking.DockingWindowState (Actipro Docking, not served): where a docking window sits.
namespace ActiproSoftware.Windows.Controls.Docking
{
    public enum DockingWindowState
    {
        Docked,
        Float,
        AutoHide,
        Document
    }
}
