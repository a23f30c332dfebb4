using System.Windows.Controls;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface represents a message box service
    /// </summary>
    public interface IMessageBoxService : IMessageBoxServiceCF
    {
        /// <summary>
        /// Show a messagebox
        /// </summary>
        /// <param name="content">to show</param>
        PeldevioDialogResult ShowContent(object content, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon);

        /// <summary>
        /// Returns text formatted in the default message style, for use as content.
        /// </summary>
        TextBlock GetDefaultFormattedText(string text);
    }
}
