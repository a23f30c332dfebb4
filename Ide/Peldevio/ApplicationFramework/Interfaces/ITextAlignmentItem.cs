/*
 * Declares read-write horizontal and vertical WPF alignment for an item's text.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextAlignmentItem
    {
        HorizontalAlignment TextHorizontalAlignment
        {
            get;
            set;
        }

        VerticalAlignment TextVerticalAlignment
        {
            get;
            set;
        }
    }
}
