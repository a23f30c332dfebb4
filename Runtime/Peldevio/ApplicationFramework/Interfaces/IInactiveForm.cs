/*
 * Minimal form surface: show, hide, close, width and height, caption text, and its Windows Forms
 * control collection.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IInactiveForm
  {
    void Show();
    void Close();
    void Hide();
    int Width { get; set; }
    int Height { get; set; }
    string Text { get; set; }
    Control.ControlCollection Controls { get; }   
  }
}
