/*
 * Declares a text-bearing item with text, wrapping, multi-line mode, font and inherited alignment,
 * each paired with a change event.
 */
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextItem : ITextAlignmentItem
    {
        #region Properties

        bool MultiLine { get; set; }
        string Text { get; set; }
        bool WordWrap { get; set; }
        /// <summary>
        /// Set-only, so callers cannot read the brush back through this interface; Foreground is
        /// the same.
        /// </summary>
        Brush Background { set; }
        Brush Foreground { set; }

        IFontInfo FontInfo { get; set; }

        #endregion

        #region Events

        event System.EventHandler TextChanged;

        event System.EventHandler FontChanged;

        event System.EventHandler AlignChanged;

        event System.EventHandler MultiLineChanged;

        event System.EventHandler WordWrapChanged;

        #endregion
    }
}
