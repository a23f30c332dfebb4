using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces.KeyPanel
{
    /// <summary>
    /// Moves the selection between the objects of a form with the panel keys and draws it.
    /// </summary>
    public interface IKeyPanelNavigator
    {
        void OnPaint(PaintEventArgs e);

        void OnMouseClick(IComponent control);

        void SelectFirstObjectOnScreen();

        void ClearSelectedObject();
    }
}
