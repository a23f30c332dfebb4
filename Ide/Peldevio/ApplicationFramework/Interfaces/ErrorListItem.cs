using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// How bad an error list entry is.
    /// </summary>
    public enum ErrorListSeverity
    {
        Error,
        Warning,
        Information,
    }

    /// <summary>
    /// A line and column in a text file.
    /// </summary>
    public struct TextFilePosition
    {
        public TextFilePosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }
    }

    /// <summary>
    /// Handed to an entry's double-click action; the action clears ContinueWithDefaultAction to stop
    /// the error list from opening the entry's file.
    /// </summary>
    public class DoubleClickActionContext
    {
        public DoubleClickActionContext(ErrorListItem item)
        {
            Item = item;
            ContinueWithDefaultAction = true;
        }

        public ErrorListItem Item { get; }

        public bool ContinueWithDefaultAction { get; set; }
    }

    /// <summary>
    /// An entry of the error list: severity, text, and where it points to.
    /// </summary>
    public class ErrorListItem
    {
        public ErrorListItem(ErrorListSeverity severity, string text, string filePath, TextFilePosition? textFilePosition, string errorNumber, Action<DoubleClickActionContext> doubleClickAction)
        {
            Severity = severity;
            Text = text;
            FilePath = filePath;
            TextFilePosition = textFilePosition;
            ErrorNumber = errorNumber;
            DoubleClickAction = doubleClickAction;
        }

        public ErrorListSeverity Severity { get; }

        public string Text { get; }

        public string FilePath { get; }

        public TextFilePosition? TextFilePosition { get; }

        public string ErrorNumber { get; }

        public Action<DoubleClickActionContext> DoubleClickAction { get; }
    }
}
