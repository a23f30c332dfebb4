using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Undo of an appearance change (fill, stroke, font, effects) of one element: keeps a copy of
    /// the appearance info from before, of the named property or, without a name, the default one.
    /// </summary>
    public class UndoAppearanceInfo<T> : UndoUnit where T : class, IAppearanceInfo
    {
        readonly IAppearanceAdapter m_AppearanceAdapter;
        readonly string m_PropertyName;
        readonly T m_Info;

        UndoAppearanceInfo(string undoDescription, IAppearanceAdapter appearanceAdapter, string propertyName)
            : base(undoDescription)
        {
            m_AppearanceAdapter = appearanceAdapter;
            m_PropertyName = propertyName;
            var info = string.IsNullOrEmpty(propertyName) ? appearanceAdapter.GetDefaultInfo<T>() : appearanceAdapter.GetInfo<T>(propertyName);
            // A copy with every property marked changed, so applying it sets them all back.
            m_Info = info != null ? info.Clone(true) as T : null;
        }

        public static UndoAppearanceInfo<T> CreateUndoUnit(string undoDescription, IAppearanceAdapter appearanceAdapter)
        {
            return CreateUndoUnit(undoDescription, appearanceAdapter, null);
        }

        public static UndoAppearanceInfo<T> CreateUndoUnit(string undoDescription, IAppearanceAdapter appearanceAdapter, string propertyName)
        {
            return appearanceAdapter == null ? null : new UndoAppearanceInfo<T>(undoDescription, appearanceAdapter, propertyName);
        }

        protected override void DoUndo()
        {
            if (m_Info == null)
            {
                return;
            }
            var info = m_Info.Clone(true) as T;
            if (string.IsNullOrEmpty(m_PropertyName))
            {
                m_AppearanceAdapter.ApplyDefaultInfo(info);
            }
            else
            {
                m_AppearanceAdapter.ApplyInfo(m_PropertyName, info);
            }
        }

        protected override IUndoUnit CreateRedoUnit()
        {
            return new UndoAppearanceInfo<T>(UndoDescription, m_AppearanceAdapter, m_PropertyName);
        }
    }
}
