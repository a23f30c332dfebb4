/*
 * Wraps a text box as settable text, plus focus-gained and focus-lost events.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextBoxAdapter
    {
        string Text { get; set; }
        event EventHandler GotFocus;
        event EventHandler LostFocus;
    }
}
