// Stand-in for QWhale.Editor.SyntaxEdit (QWhale editor, not served): a Windows Forms text editor over a TextSource, with selection, search, go-to-line, printing and the completion popups' events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using QWhale.Syntax;

namespace QWhale.Editor
{
    [Flags]
    public enum GutterOptions
    {
        None = 0,
        EnableBookmarkKeys = 1,
        EnableBookmarks = 2,
        DisplayLineNumbers = 4
    }

    [Flags]
    public enum SearchOptions
    {
        None = 0,
        CaseSensitive = 1,
        BackwardSearch = 2
    }

    public enum SelectionType
    {
        None,
        Stream,
        Block
    }

    public class ClosingEventArgs : EventArgs
    {
        public bool Accepted { get; set; }
    }

    /// <summary>A completion list or hint shown at the caret; closing it raises ClosePopup.</summary>
    public class CodeCompletionPopup : IDisposable
    {
        public event EventHandler<ClosingEventArgs> ClosePopup;

        public void Close(bool accepted)
        {
            ClosePopup?.Invoke(this, new ClosingEventArgs { Accepted = accepted });
        }

        public void Dispose()
        {
            ClosePopup = null;
        }
    }

    public class Gutter
    {
        public GutterOptions Options { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class Outlining
    {
        public bool AllowOutlining { get; set; }
    }

    public class Printing
    {
        private readonly SyntaxEdit owner;

        internal Printing(SyntaxEdit owner)
        {
            this.owner = owner;
        }

        /// <summary>Asks for a printer and prints the text, line by line, over as many pages as it takes.</summary>
        public void ExecutePrintDialog()
        {
            using (var document = new PrintDocument())
            using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                {
                    return;
                }

                var line = 0;
                document.PrintPage += (s, e) =>
                {
                    var y = (float)e.MarginBounds.Top;
                    var height = owner.Font.GetHeight(e.Graphics);
                    var lines = owner.Source.Lines;
                    while (line < lines.Count && y + height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[line++], owner.Font, Brushes.Black, e.MarginBounds.Left, y);
                        y += height;
                    }

                    e.HasMorePages = line < lines.Count;
                };
                document.Print();
            }
        }
    }

    public class Selection
    {
        private readonly SyntaxEdit owner;

        internal Selection(SyntaxEdit owner)
        {
            this.owner = owner;
        }

        public Color InActiveBackColor { get; set; }
        public Color InActiveForeColor { get; set; }

        /// <summary>Selects from one (column, line) point to another.</summary>
        public void SetSelection(SelectionType selectionType, Point start, Point end)
        {
            var from = owner.IndexOf(start);
            var to = owner.IndexOf(end);
            owner.TextBox.Select(Math.Min(from, to), Math.Abs(to - from));
        }

        public void SelectAll() => owner.TextBox.SelectAll();

        public void DeleteRight()
        {
            var box = owner.TextBox;
            if (box.ReadOnly)
            {
                return;
            }

            if (box.SelectionLength == 0 && box.SelectionStart < box.TextLength)
            {
                box.SelectionLength = 1;
            }

            box.SelectedText = string.Empty;
        }

        public bool CanPaste() => !owner.TextBox.ReadOnly && Clipboard.ContainsText();
        public bool CanCopy() => owner.TextBox.SelectionLength > 0;
        public bool CanCut() => !owner.TextBox.ReadOnly && owner.TextBox.SelectionLength > 0;
        public void Paste() => owner.TextBox.Paste();
        public void Copy() => owner.TextBox.Copy();
        public void Cut() => owner.TextBox.Cut();
    }

    public class SyntaxEdit : UserControl
    {
        private TextSource.TextSource source;
        private bool modified;
        private bool updating;

        public SyntaxEdit()
        {
            TextBox = new TextBox { Multiline = true, AcceptsTab = true, AcceptsReturn = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10F) };
            TextBox.TextChanged += OnTextBoxTextChanged;
            TextBox.KeyDown += (s, e) => OnKeyDown(e);
            Controls.Add(TextBox);
            Selection = new Selection(this);
            Printing = new Printing(this);
            Source = new TextSource.TextSource();
        }

        public SyntaxEdit(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        public event EventHandler ModifiedChanged;

        internal TextBox TextBox { get; }

        public TextSource.TextSource Source
        {
            get { return source; }
            set
            {
                if (source != null)
                {
                    source.TextChanged -= OnSourceTextChanged;
                }

                source = value ?? new TextSource.TextSource();
                source.TextChanged += OnSourceTextChanged;
                OnSourceTextChanged(source, EventArgs.Empty);
            }
        }

        public ILexer Lexer
        {
            get { return source.Lexer; }
            set { source.Lexer = value; }
        }

        public bool Readonly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }

        public bool Modified
        {
            get { return modified; }
            set
            {
                if (modified != value)
                {
                    modified = value;
                    ModifiedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool UseDefaultMenu { get; set; } = true;
        public Gutter Gutter { get; } = new Gutter();
        public Outlining Outlining { get; } = new Outlining();
        public Printing Printing { get; }
        public Selection Selection { get; }
        public CodeCompletionPopup CodeCompletionBox { get; } = new CodeCompletionPopup();
        public CodeCompletionPopup CodeCompletionHint { get; } = new CodeCompletionPopup();

        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; if (TextBox != null) TextBox.BackColor = value; }
        }

        /// <summary>Finds the text from the caret on (or back), selects it and returns whether it was found.</summary>
        public bool Find(string text, SearchOptions options)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            var comparison = (options & SearchOptions.CaseSensitive) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var all = TextBox.Text;
            int index;
            if ((options & SearchOptions.BackwardSearch) != 0)
            {
                index = TextBox.SelectionStart > 0 ? all.LastIndexOf(text, TextBox.SelectionStart - 1, comparison) : -1;
            }
            else
            {
                index = all.IndexOf(text, Math.Min(all.Length, TextBox.SelectionStart + TextBox.SelectionLength), comparison);
            }

            if (index < 0)
            {
                return false;
            }

            TextBox.Select(index, text.Length);
            TextBox.ScrollToCaret();
            return true;
        }

        public void MakeVisible(Point position, bool center)
        {
            TextBox.Select(IndexOf(position), TextBox.SelectionLength);
            TextBox.ScrollToCaret();
        }

        public void MoveFileEnd()
        {
            TextBox.Select(TextBox.TextLength, 0);
            TextBox.ScrollToCaret();
        }

        public void DisplaySearchDialog()
        {
            var text = Prompt("Find", TextBox.SelectedText);
            if (text != null && !Find(text, SearchOptions.None))
            {
                MessageBox.Show(this, text, "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public void DisplayReplaceDialog()
        {
            var find = Prompt("Find", TextBox.SelectedText);
            var replace = find == null ? null : Prompt("Replace with", string.Empty);
            if (replace != null && !Readonly)
            {
                Source.Text = Source.Text.Replace(find, replace);
            }
        }

        public void DisplayGotoLineDialog()
        {
            if (int.TryParse(Prompt("Go to line", (Source.Position.Y + 1).ToString()), out var line))
            {
                MakeVisible(new Point(0, Math.Max(0, Math.Min(line - 1, Source.Lines.Count - 1))), true);
            }
        }

        public void DisplayEditorSettingsDialog()
        {
            var numbers = (Gutter.Options & GutterOptions.DisplayLineNumbers) != 0;
            if (MessageBox.Show(this, numbers ? "Hide line numbers?" : "Show line numbers?", "Editor settings", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Gutter.Options ^= GutterOptions.DisplayLineNumbers;
                Gutter.Visible = (Gutter.Options & GutterOptions.DisplayLineNumbers) != 0;
            }
        }

        internal int IndexOf(Point position)
        {
            var lines = Source.Lines;
            var y = Math.Max(0, Math.Min(position.Y, lines.Count - 1));
            var index = lines.Take(y).Sum(l => l.Length + Environment.NewLine.Length);
            return Math.Min(TextBox.TextLength, index + Math.Max(0, Math.Min(position.X, lines[y].Length)));
        }

        private string Prompt(string caption, string value)
        {
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(320, 60), MinimizeBox = false, MaximizeBox = false })
            {
                var input = new TextBox { Text = value, Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(input);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog(this) == DialogResult.OK ? input.Text : null;
            }
        }

        private void OnSourceTextChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }

            updating = true;
            TextBox.Text = source.Text;
            updating = false;
        }

        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            var line = TextBox.GetLineFromCharIndex(TextBox.SelectionStart);
            var column = TextBox.SelectionStart - TextBox.GetFirstCharIndexFromLine(line);
            if (!updating)
            {
                updating = true;
                source.SetText(TextBox.Text, true);
                updating = false;
                Modified = true;
            }

            source.Position = new Point(column, line);
            OnTextChanged(e);
        }
    }
}
