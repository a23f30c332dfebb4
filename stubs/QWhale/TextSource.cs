// Stand-in for QWhale.Editor.TextSource.TextSource (QWhale editor, not served): the text an editor shows, its lines, caret position, lexer and undo/redo history.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using QWhale.Syntax;

namespace QWhale.Editor.TextSource
{
    public class TextSource : Component
    {
        private readonly StringList lines = new StringList { string.Empty };
        private readonly Stack<string> undo = new Stack<string>();
        private readonly Stack<string> redo = new Stack<string>();
        private ILexer lexer;
        private Point storedPosition;

        public TextSource()
        {
        }

        public TextSource(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        public event EventHandler TextChanged;

        public string Text
        {
            get { return lines.Text; }
            set { SetText(value, true); }
        }

        public IStrings Lines
        {
            get { return lines; }
        }

        /// <summary>The lexer that colours and parses the text; a parser is handed the lines.</summary>
        public ILexer Lexer
        {
            get { return lexer; }
            set
            {
                lexer = value;
                if (lexer is IParser parser)
                {
                    parser.Strings = lines;
                }
            }
        }

        /// <summary>The caret: X is the column, Y the line.</summary>
        public Point Position { get; set; }

        public void StorePosition(Point position)
        {
            storedPosition = position;
            Position = position;
        }

        /// <summary>Inserts text at the caret and moves the caret behind it.</summary>
        public void Insert(string text)
        {
            var y = Math.Max(0, Math.Min(Position.Y, lines.Count - 1));
            var line = lines[y];
            var x = Math.Max(0, Math.Min(Position.X, line.Length));
            var before = new List<string>(lines.GetRange(0, y)) { line.Substring(0, x) + text + line.Substring(x) };
            before.AddRange(lines.GetRange(y + 1, lines.Count - y - 1));
            SetText(string.Join(Environment.NewLine, before), true);
            var inserted = text.Replace("\r\n", "\n").Split('\n');
            Position = new Point(inserted.Length == 1 ? x + text.Length : inserted[inserted.Length - 1].Length, y + inserted.Length - 1);
        }

        public void Clear()
        {
            SetText(string.Empty, true);
        }

        public bool CanUndo()
        {
            return undo.Count > 0;
        }

        public bool CanRedo()
        {
            return redo.Count > 0;
        }

        public void Undo()
        {
            if (CanUndo())
            {
                redo.Push(Text);
                SetText(undo.Pop(), false);
            }
        }

        public void Redo()
        {
            if (CanRedo())
            {
                undo.Push(Text);
                SetText(redo.Pop(), false);
            }
        }

        public void ClearUndo()
        {
            undo.Clear();
        }

        public void ClearRedo()
        {
            redo.Clear();
        }

        internal void SetText(string text, bool record)
        {
            var old = Text;
            if (old == (text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine))
            {
                return;
            }

            if (record)
            {
                undo.Push(old);
                redo.Clear();
            }

            lines.Text = text;
            TextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
