/*
 * Message filter bound to the keyboard form it works with.
 */
using OpenNETCF.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IKeyboardMessageFilter : IMessageFilter
  {
    IKeyboardForm Form { get; set; }
  }
}
