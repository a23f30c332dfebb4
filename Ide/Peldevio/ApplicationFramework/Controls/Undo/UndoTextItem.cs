using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Undo of editing the text of a text item in place: keeps the text from before.
    /// </summary>
    public class UndoTextItem : UndoUnit
    {
        readonly ITextItem m_TextItem;
        readonly string m_Text;

        public UndoTextItem(string undoDescription, ITextItem textItem)
            : base(undoDescription)
        {
            m_TextItem = textItem;
            m_Text = textItem != null ? textItem.Text : null;
        }

        protected override void DoUndo()
        {
            if (m_TextItem != null)
            {
                m_TextItem.Text = m_Text;
            }
        }

        protected override IUndoUnit CreateRedoUnit()
        {
            return new UndoTextItem(UndoDescription, m_TextItem);
        }
    }
}
